#region 命名空间

using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// POS活动
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "bi_preferential")]
	public class PreferentialModel : Model
	{
		#region 属性

		/// <summary>
		/// 优惠活动Id
		/// </summary>
		[TableMapping(FieldName = "preferential_id", PrimaryKey = true)]
		public int PreferentialId { get; set; }

		/// <summary>
		/// 尊享满减
		/// </summary>
		[TableMapping(FieldName = "is_deduction")]
		public int IsDeduction { get; set; }

		/// <summary>
		/// 满赠
		/// </summary>
		[TableMapping(FieldName = "is_gift")]
		public int IsGift { get; set; }

		/// <summary>
		/// 适用会员
		/// </summary>
		[TableMapping(FieldName = "all_card")]
		public int AllCard { get; set; }

		/// <summary>
		/// 活动使用门店
		/// </summary>
		[TableMapping(FieldName = "all_shop")]
		public int AllShop { get; set; }

		/// <summary>
		/// 使用订单点菜
		/// </summary>
		[TableMapping(FieldName = "order_dish_use")]
		public int OrderDishUse { get; set; }

		/// <summary>
		/// 使用外卖
		/// </summary>
		[TableMapping(FieldName = "takeout_use")]
		public int TakeoutUse { get; set; }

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
		public PreferentialModel()
		{
			// A new POS promotion starts with SyncStatus 0, meaning not yet synchronised per the
			// field's own comment. The flag fields IsDeduction, IsGift, AllCard, AllShop,
			// OrderDishUse and TakeoutUse are left at the int default of 0 here, so every option
			// starts off unless the caller sets it; CreatedOn and ModifiedOn stay at
			// DateTime.MinValue until assigned.
			this.SyncStatus = 0;
		}

		#endregion
	}
}
