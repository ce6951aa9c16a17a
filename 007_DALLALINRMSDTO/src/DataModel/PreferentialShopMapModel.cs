#region 命名空间

using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 优惠活动门店
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "bi_preferential_shop_map")]
	public class PreferentialShopMapModel : Model
	{
		#region 属性

		/// <summary>
		/// 优惠活动门店Id
		/// </summary>
		[TableMapping(FieldName = "preferential_shop_map_id", PrimaryKey = true)]
		public int PreferentialShopMapId { get; set; }

		/// <summary>
		/// 优惠活动Id
		/// </summary>
		[TableMapping(FieldName = "preferential_id")]
		public int PreferentialId { get; set; }

		/// <summary>
		/// 门店Id
		/// </summary>
		[TableMapping(FieldName = "organization_id")]
		public int OrganizationId { get; set; }

		/// <summary>
		/// 创建组织
		/// </summary>
		[TableMapping(FieldName = "created_org")]
		public int CreatedOrg { get; set; }

		/// <summary>
		/// 创建人
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }

		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }

		/// <summary>
		/// 修改人
		/// </summary>
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy { get; set; }

		/// <summary>
		/// 修改时间
		/// </summary>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }

		/// <summary>
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }

		/// <summary>
		/// 同步标记,0未同步,1已同步
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public int SyncStatus { get; set; }

		#endregion

		#region 构造方法

		/// <summary>
		/// 初始
		/// </summary>
		public PreferentialShopMapModel()
		{
			// A new shop mapping starts unsynchronised, SyncStatus 0. Each row ties one
			// PreferentialId to one OrganizationId; nothing here prevents duplicate pairs, and
			// both ids default to 0 until the caller sets them.
			this.SyncStatus = 0;
		}

		#endregion
	}
}
