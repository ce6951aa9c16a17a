using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// Voucher template. ValidityWeekdays is a "|"-separated list where 0 is Sunday, for example "0|6"
/// means weekends only, and an empty value means no restriction. PaymentPatternList follows the
/// same format for payment method ids. PerTicketMoney caps the deduction per order and MaxTicketNum
/// caps how many vouchers fit on one order. IsLimitMemberUsed allows one use per member.
/// IsDiscountUse permits the voucher on top of an existing discount. ValidityCategory decides
/// whether BeginDate and EndDate or ValidityLength sets expiry. The targeting fields table type,
/// time span, customer type and card level narrow where the voucher applies.
/// </summary>
[Serializable]
[TableMapping(TableName = "ticket")]
 public class TicketInfo : Model
{
		///<Comment>
		///代金券编号
		///</Comment>
		[TableMapping(FieldName = "ticket_id", PrimaryKey = true)]
		public int TicketId { get; set; }
		///<Comment>
		///代金券代码
		///</Comment>
		[TableMapping(FieldName = "ticket_serial")]
		public string TicketSerial { get; set; }
		///<Comment>
		///代金券名称
		///</Comment>
		[TableMapping(FieldName = "ticket_name")]
		public string TicketName { get; set; }
		///<Comment>
		///代金券面额
		///</Comment>
		[TableMapping(FieldName = "ticket_denomination")]
		public decimal TicketDenomination { get; set; }
		///<Comment>
		///管控类别
		///</Comment>
		[TableMapping(FieldName = "control_category")]
		public int ControlCategory { get; set; }
		///<Comment>
		///是否启用
		///</Comment>
		[TableMapping(FieldName = "is_enable")]
		public int IsEnable { get; set; }
		///<Comment>
		///有效期类型
		///</Comment>
		[TableMapping(FieldName = "validity_category")]
		public int ValidityCategory { get; set; }
		///<Comment>
		///开始日期
		///</Comment>
		[TableMapping(FieldName = "begin_date")]
		public DateTime BeginDate { get; set; }
		///<Comment>
		///结束日期
		///</Comment>
		[TableMapping(FieldName = "end_date")]
		public DateTime EndDate { get; set; }
		///<Comment>
		///有效期长度
		///</Comment>
		[TableMapping(FieldName = "validity_length")]
		public int ValidityLength { get; set; }
		///<Comment>
		///餐桌类型编号
		///</Comment>
		[TableMapping(FieldName = "dining_table_type_id")]
		public int DiningTableTypeId { get; set; }
		///<Comment>
		///营业时段编号
		///</Comment>
		[TableMapping(FieldName = "business_timespan_id")]
		public int BusinessTimespanId { get; set; }
		///<Comment>
		///客户类型
		///</Comment>
		[TableMapping(FieldName = "customer_type")]
		public int CustomerType { get; set; }
		///<Comment>
		///会员卡等级编号
		///</Comment>
		[TableMapping(FieldName = "card_level_id")]
		public int CardLevelId { get; set; }
		///<Comment>
		///是否限制会员使用一次
		///</Comment>
		[TableMapping(FieldName = "is_limit_member_used")]
		public int IsLimitMemberUsed { get; set; }
		///<Comment>
		///有效星期 格式：0|1|2|3,以｜分隔,0代表周日,1代表周一以此类推；为空代表不限制
		///</Comment>
		[TableMapping(FieldName = "validity_weekdays")]
		public string ValidityWeekdays { get; set; }
		///<Comment>
		///是否节假日可用
		///</Comment>
		[TableMapping(FieldName = "is_holiday_enable")]
		public int IsHolidayEnable { get; set; }
		///<Comment>
		///是否折上折
		///</Comment>
		[TableMapping(FieldName = "is_discount_use")]
		public int IsDiscountUse { get; set; }
		///<Comment>
		///是否单项使用
		///</Comment>
		[TableMapping(FieldName = "is_single")]
		public int IsSingle { get; set; }
		///<Comment>
		///每单抵扣金额限制
		///</Comment>
		[TableMapping(FieldName = "per_ticket_money")]
		public decimal PerTicketMoney { get; set; }
		///<Comment>
		///每单可用最大数量
		///</Comment>
		[TableMapping(FieldName = "max_ticket_num")]
		public int MaxTicketNum { get; set; }
		///<Comment>
		///支付方式编号 格式：1|2|3,以｜分隔 空就是不限制
		///</Comment>
		[TableMapping(FieldName = "payment_pattern_list")]
		public string PaymentPatternList { get; set; }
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

}
}
