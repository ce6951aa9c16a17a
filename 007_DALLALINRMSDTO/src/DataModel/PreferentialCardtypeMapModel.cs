#region 命名空间

using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 优惠活动会员卡类型
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "bi_preferential_cardtype_map")]
	public class PreferentialCardtypeMapModel : Model
	{
		#region 属性

		/// <summary>
		/// 优惠活动会员卡类型Id
		/// </summary>
		[TableMapping(FieldName = "preferential_cardtype_map_id", PrimaryKey = true)]
		public int PreferentialCardtypeMapId { get; set; }

		/// <summary>
		/// 优惠活动Id
		/// </summary>
		[TableMapping(FieldName = "preferential_id")]
		public int PreferentialId { get; set; }

		/// <summary>
		/// 会员卡类型Id
		/// </summary>
		[TableMapping(FieldName = "card_type_id")]
		public int CardTypeId { get; set; }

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
		public PreferentialCardtypeMapModel()
		{
			// A new card type mapping starts unsynchronised, SyncStatus 0. Each row links one
			// PreferentialId to one CardTypeId; nothing here stops the same pair from being added
			// twice, and PreferentialId defaults to 0 until the caller links it to a real
			// promotion.
			this.SyncStatus = 0;
		}

		#endregion
	}
}
