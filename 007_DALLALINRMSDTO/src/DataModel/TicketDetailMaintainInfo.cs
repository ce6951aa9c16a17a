using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// One issued voucher, a single serial from a batch of the template in TicketInfo. TicketStatus
/// runs 0 new, 1 unclaimed, 2 unused, 3 used, and 101 void. The name, denomination, control
/// category and validity fields are copied onto each row, so a later change to the template does
/// not alter vouchers already issued. The Use fields record the redemption: the operator, the date,
/// the amount actually deducted, and the bill and payment ids. For example, a 50.00 voucher used
/// against a 30.00 bill could record UseDeductionAmount as 30.00 while DeductionAmount stays at
/// 50.00. TicketOwnerProperty tells whether TicketOwnerId is a customer or a staff id. All DateTime
/// fields are non-nullable, so an unused voucher still carries some date value in UseDate.
/// </summary>
[Serializable]
[TableMapping(TableName = "ticket_detail_maintain")]
 public class TicketDetailMaintainInfo : Model
{
		///<Comment>
		///代金卷明细编号
		///</Comment>
		[TableMapping(FieldName = "ticket_detail_id", PrimaryKey = true)]
		public int TicketDetailId { get; set; }
		///<Comment>
		///代金券序列号
		///</Comment>
		[TableMapping(FieldName = "ticket_detail_serial")]
		public string TicketDetailSerial { get; set; }
		///<Comment>
		///代金券编号 关联代金券表编号
		///</Comment>
		[TableMapping(FieldName = "ticket_id")]
		public int TicketId { get; set; }
		///<Comment>
		///代金券名称
		///</Comment>
		[TableMapping(FieldName = "ticket_name")]
		public string TicketName { get; set; }
		///<Comment>
		///管控类别
		///</Comment>
		[TableMapping(FieldName = "control_category")]
		public int ControlCategory { get; set; }
		///<Comment>
		///代金卷发行批次
		///</Comment>
		[TableMapping(FieldName = "ticket_create_batch_id")]
		public int TicketCreateBatchId { get; set; }
		///<Comment>
		///代金券面额
		///</Comment>
		[TableMapping(FieldName = "ticket_denomination")]
		public decimal TicketDenomination { get; set; }
		///<Comment>
		///代金券状态-0:新建, 1:未领取, 2:未使用, 3:已使用, 101: 已作废
		///</Comment>
		[TableMapping(FieldName = "ticket_status")]
		public int TicketStatus { get; set; }
		///<Comment>
		///代金券类型
		///</Comment>
		[TableMapping(FieldName = "ticket_type")]
		public int TicketType { get; set; }
		///<Comment>
		///持有人 (用户名称,员工名称)
		///</Comment>
		[TableMapping(FieldName = "ticket_owner")]
		public string TicketOwner { get; set; }
		///<Comment>
		///持有人Id（用户标识,员工编号）
		///</Comment>
		[TableMapping(FieldName = "ticket_owner_id")]
		public int TicketOwnerId { get; set; }
		///<Comment>
		///持有人类型
		///</Comment>
		[TableMapping(FieldName = "ticket_owner_property")]
		public int TicketOwnerProperty { get; set; }
		///<Comment>
		///是否自动领取
		///</Comment>
		[TableMapping(FieldName = "is_auto_issue")]
		public int IsAutoIssue { get; set; }
		///<Comment>
		///抵扣金额
		///</Comment>
		[TableMapping(FieldName = "deduction_amount")]
		public decimal DeductionAmount { get; set; }
		///<Comment>
		///代金券发行方案
		///</Comment>
		[TableMapping(FieldName = "issue_scheme_id")]
		public int IssueSchemeId { get; set; }
		///<Comment>
		///发行方案备注
		///</Comment>
		[TableMapping(FieldName = "issue_remark")]
		public string IssueRemark { get; set; }
		///<Comment>
		///领取操作员
		///</Comment>
		[TableMapping(FieldName = "issue_operator")]
		public int IssueOperator { get; set; }
		///<Comment>
		///领取日期
		///</Comment>
		[TableMapping(FieldName = "issue_date")]
		public DateTime IssueDate { get; set; }
		///<Comment>
		///使用操作员
		///</Comment>
		[TableMapping(FieldName = "use_operator")]
		public int UseOperator { get; set; }
		///<Comment>
		///使用日期
		///</Comment>
		[TableMapping(FieldName = "use_date")]
		public DateTime UseDate { get; set; }
		///<Comment>
		///使用抵扣金额
		///</Comment>
		[TableMapping(FieldName = "use_deduction_amount")]
		public decimal UseDeductionAmount { get; set; }
		///<Comment>
		///消费账单
		///</Comment>
		[TableMapping(FieldName = "use_bill_id")]
		public int UseBillId { get; set; }
		///<Comment>
		///支付单号
		///</Comment>
		[TableMapping(FieldName = "use_payment_id")]
		public int UsePaymentId { get; set; }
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
		///营业日期
		///</Comment>
		[TableMapping(FieldName = "business_date")]
		public DateTime BusinessDate { get; set; }
		///<Comment>
		///线上单号
		///</Comment>
		[TableMapping(FieldName = "online_order_id")]
		public int OnlineOrderId { get; set; }
		///<Comment>
		///状态码:1为新增，修改，101为删除
		///</Comment>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }
		///<Comment>
		///创建时间
		///</Comment>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }

}
}
