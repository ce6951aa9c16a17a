#region 命名空间

using System;

using Evt.Framework.Common;
using Evt.Framework.DataAccess;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// POS全场满赠优惠明细
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "bi_preferential_gift")]
	public class PreferentialGiftModel : Model
	{
		#region 属性

		/// <summary>
		/// 优惠明细Id
		/// </summary>
		[TableMapping(FieldName = "gift_id", PrimaryKey = true)]
		public int GiftId { get; set; }

		/// <summary>
		/// 优惠活动Id
		/// </summary>
		[TableMapping(FieldName = "preferential_id")]
		public int PreferentialId { get; set; }

		/// <summary>
		/// 门槛金额
		/// </summary>
		[TableMapping(FieldName = "threshold")]
		public decimal Threshold { get; set; }

		/// <summary>
		/// 菜品
		/// </summary>
		[TableMapping(FieldName = "dish_id")]
		public int DishId { get; set; }

		/// <summary>
		/// 单位Id
		/// </summary>
		[TableMapping(FieldName = "unit_id")]
		public int UnitId { get; set; }

		/// <summary>
		/// 赠送数量
		/// </summary>
		[TableMapping(FieldName = "num")]
		public decimal Num { get; set; }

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
		public PreferentialGiftModel()
		{
			// A new gift rule starts unsynchronised, SyncStatus 0. Num is decimal, so a gift
			// quantity may be fractional, such as 0.5 of the dish in the given UnitId. Threshold,
			// DishId, UnitId and Num all default to 0 until set, and nothing here rejects a zero
			// or negative quantity.
			this.SyncStatus = 0;
		}

		#endregion

	}
}
