using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// A tea-seat fee rule. It selects the dish and portion to charge when its table type and business
/// time span match. FeeNum is the quantity charged. IsDefault marks the fallback rule within its
/// TeaFeeGroupId. StatusCode is 1 for live and 101 for deleted, and CreatedOrg records which store
/// owns the rule.
/// </summary>
[Serializable]
[TableMapping(TableName = "tea_fee")]
 public class TeaFeeInfo : Model
{
		///<Comment>
		///茶位费编号
		///</Comment>
		[TableMapping(FieldName = "tea_fee_id", PrimaryKey = true)]
		public int TeaFeeId { get; set; }
		///<Comment>
		///茶位费组编号
		///</Comment>
		[TableMapping(FieldName = "tea_fee_group_id")]
		public int TeaFeeGroupId { get; set; }
		///<Comment>
		///营业时段编号
		///</Comment>
		[TableMapping(FieldName = "business_timespan_id")]
		public int BusinessTimespanId { get; set; }
		///<Comment>
		///餐桌类型编号
		///</Comment>
		[TableMapping(FieldName = "table_type_id")]
		public int TableTypeId { get; set; }
		///<Comment>
		///菜品编号
		///</Comment>
		[TableMapping(FieldName = "dish_id")]
		public int DishId { get; set; }
		///<Comment>
		///菜品规格编号
		///</Comment>
		[TableMapping(FieldName = "dish_portions_id")]
		public int DishPortionsId { get; set; }
		///<Comment>
		///是否默认
		///</Comment>
		[TableMapping(FieldName = "is_default")]
		public int IsDefault { get; set; }
		///<Comment>
		///茶位费类型
		///</Comment>
		[TableMapping(FieldName = "tea_fee_type")]
		public int TeaFeeType { get; set; }
		///<Comment>
		///数量
		///</Comment>
		[TableMapping(FieldName = "fee_num")]
		public int FeeNum { get; set; }
		///<Comment>
		///创建人编号
		///</Comment>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }
		///<Comment>
		///创建时间
		///</Comment>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		///<Comment>
		///修改人编号
		///</Comment>
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy { get; set; }
		///<Comment>
		///修改时间
		///</Comment>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn { get; set; }
		///<Comment>
		///状态码:1为新增，修改，101为删除
		///</Comment>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		///<Comment>
		///创建机构
		///</Comment>
		[TableMapping(FieldName = "created_org")]
		public int CreatedOrg { get; set; }

}
}
