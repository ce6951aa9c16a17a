/*
 * Maps one row of the repayment_consumption_pay table to a serializable entity: the TableMapping
 * attribute on each property names its column, and RepaymentId is the primary key. The
 * RMS_MAIN_TABLE constant repeats the table name so callers can refer to it as plain text. The
 * class has no logic, only fields holding the amount paid, the payment type and the member or
 * creditor ids tied to the repaid consumption.
 */
using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model RepaymentConsumptionPayInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="repayment_consumption_pay")]
	public class RepaymentConsumptionPayInfo:Model
	{
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "repayment_consumption_pay";

		#region Model
		/// <summary>
		/// 自动ID
		/// </summary>
		[TableMapping(FieldName="repayment_id",PrimaryKey=true)]
		public long RepaymentId {get;set;}
		/// <summary>
		/// 本次欠款消费的编号
		/// </summary>
		[TableMapping(FieldName="repayment_consumption_id")]
		public long RepaymentConsumptionId {get;set;}
		/// <summary>
		/// 本次支付金额
		/// </summary>
		[TableMapping(FieldName="payment_money")]
		public decimal PaymentMoney {get;set;}
		/// <summary>
		/// 本次还款的标记
		/// </summary>
		[TableMapping(FieldName="repayment_flag")]
		public int RepaymentFlag {get;set;}
		/// <summary>
		/// 还欠款的支付方式ID
		/// </summary>
		[TableMapping(FieldName="payment_type_id")]
		public int PaymentTypeId {get;set;}
		/// <summary>
		/// 会员卡ID
		/// </summary>
		[TableMapping(FieldName="member_card_id")]
		public int MemberCardId {get;set;}
		/// <summary>
		/// 会员ID
		/// </summary>
		[TableMapping(FieldName="member_id")]
		public int MemberId {get;set;}
		/// <summary>
		/// 挂账用户ID
		/// </summary>
		[TableMapping(FieldName="creditor_id")]
		public int CreditorId {get;set;}
		/// <summary>
		/// 是否是会员欠款
		/// </summary>
		[TableMapping(FieldName="is_member_credit")]
		public int IsMemberCredit {get;set;}
		/// <summary>
		/// 创建日期
		/// </summary>
		[TableMapping(FieldName="created_on")]
		public DateTime CreatedOn {get;set;}
		/// <summary>
		/// Maps status_code; its values are not interpreted within this class.
		/// </summary>
		[TableMapping(FieldName="status_code")]
		public int StatusCode {get;set;}
		/// <summary>
		/// Maps ticket_id, stored as int alongside TicketPattern.
		/// </summary>
		[TableMapping(FieldName="ticket_id")]
		public int TicketId {get;set;}
		[TableMapping(FieldName="ticket_pattern")]
		public int TicketPattern {get;set;}
		/// <summary>
		/// The credit user and customer names are stored as text next to CreditorId, so they can be
		/// read without a lookup.
		/// </summary>
		[TableMapping(FieldName="credit_user_name")]
		public string CreditUserName {get;set;}
		[TableMapping(FieldName="credit_customer_name")]
		public string CreditCustomerName {get;set;}
		/// <summary>
		/// Maps credit_detail_id.
		/// </summary>
		[TableMapping(FieldName="credit_detail_id")]
		public int CreditDetailId {get;set;}
		#endregion Model

	}
}
