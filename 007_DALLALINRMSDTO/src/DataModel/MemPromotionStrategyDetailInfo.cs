using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model MemPromotionStrategyDetailInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="mem_promotion_strategy_detail")]
	public class MemPromotionStrategyDetailInfo:Model
	{
		#region Model
		/// <summary>
		/// 优惠策略详情ID
		/// </summary>
		[TableMapping(FieldName="promotion_strategy_id",PrimaryKey=true)]
		public int PromotionStrategyId {get;set;}
		/// <summary>
		/// 限定优惠策略ID
		/// </summary>
		[TableMapping(FieldName="promotion_id")]
		public int PromotionId {get;set;}
		/// <summary>
		/// 菜品ID
		/// </summary>
		[TableMapping(FieldName="dish_id")]
		public int DishId {get;set;}
		/// <summary>
		/// 菜品单位
		/// </summary>
		[TableMapping(FieldName="dish_unit")]
		public int DishUnit {get;set;}
		/// <summary>
		/// 购买数量，为0时表示不受菜品数量设置约束，大于0时表示菜品需要购买该数量才能赠送，达到该数量就代赠送
		/// </summary>
		[TableMapping(FieldName="buy_qty")]
		public decimal BuyQty {get;set;}
		/// <summary>
		/// 赠送菜品名称
		/// </summary>
		[TableMapping(FieldName="give_dish")]
		public string GiveDish {get;set;}
		/// <summary>
		/// 赠送数量
		/// </summary>
		[TableMapping(FieldName="give_qty")]
		public decimal GiveQty {get;set;}
		/// <summary>
		/// 赠送类型
		/// </summary>
		[TableMapping(FieldName="give_type")]
		public int GiveType {get;set;}
		/// <summary>
		/// 赠送菜品ID
		/// </summary>
		[TableMapping(FieldName="give_dish_id")]
		public int GiveDishId {get;set;}
		/// <summary>
		/// 赠送菜品单位
		/// </summary>
		[TableMapping(FieldName="give_dish_unit")]
		public int GiveDishUnit {get;set;}
		/// <summary>
		/// 赠送折扣
		/// </summary>
		[TableMapping(FieldName="dish_discount")]
		public int DishDiscount {get;set;}
		/// <summary>
		/// 每n购买额
		/// </summary>
		[TableMapping(FieldName="per_give_qty")]
		public decimal PerGiveQty {get;set;}
		/// <summary>
		/// 创建人
		/// </summary>
		[TableMapping(FieldName="created_by")]
		public int CreatedBy {get;set;}
		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName="created_on")]
		public DateTime CreatedOn {get;set;}
		/// <summary>
		/// 创建单位
		/// </summary>
		[TableMapping(FieldName="created_org")]
		public int CreatedOrg {get;set;}
		/// <summary>
		/// 修改人
		/// </summary>
		[TableMapping(FieldName="modified_by")]
		public int ModifiedBy {get;set;}
		/// <summary>
		/// 修改时间
		/// </summary>
		[TableMapping(FieldName="modified_on")]
		public DateTime ModifiedOn {get;set;}
		/// <summary>
		/// 状态码
		/// </summary>
		[TableMapping(FieldName="status_code")]
		public int StatusCode {get;set;}
		/// <summary>
		/// 同步状态
		/// </summary>
		[TableMapping(FieldName="sync_status")]
		public int SyncStatus {get;set;}
		#endregion Model

	}
}
