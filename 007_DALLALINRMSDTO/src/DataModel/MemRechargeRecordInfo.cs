using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model MemRechargeRecordInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="mem_recharge_record")]
	public class MemRechargeRecordInfo:Model
	{
		#region Model
		/// <summary>
		/// 充值记录ID
		/// </summary>
		[TableMapping(FieldName="mem_recharge_record_id",PrimaryKey=true)]
		public int MemRechargeRecordId {get;set;}
		/// <summary>
		/// 交易流水号
		/// </summary>
		[TableMapping(FieldName="serial_number")]
		public string SerialNumber {get;set;}
		/// <summary>
		/// 充值金额
		/// </summary>
		[TableMapping(FieldName="amount")]
		public decimal Amount {get;set;}
		/// <summary>
		/// 赠送金额
		/// </summary>
		[TableMapping(FieldName="present_amount")]
		public decimal PresentAmount {get;set;}
		/// <summary>
		/// 赠送方式
		/// </summary>
		[TableMapping(FieldName="present_type")]
		public int PresentType {get;set;}
		/// <summary>
		/// 赠送卡券的类型
		/// </summary>
		[TableMapping(FieldName="present_ticket_type_id")]
		public int PresentTicketTypeId {get;set;}
		/// <summary>
		/// 充值优惠策略ID
		/// </summary>
		[TableMapping(FieldName="ticket_strategy_id")]
		public int TicketStrategyId {get;set;}
		/// <summary>
		/// 充值优惠策略ID
		/// </summary>
		[TableMapping(FieldName="recharge_strategy_id")]
		public int RechargeStrategyId {get;set;}
		/// <summary>
		/// 赠送卡券数量
		/// </summary>
		[TableMapping(FieldName="present_ticket_num")]
		public int PresentTicketNum {get;set;}
		/// <summary>
		/// 充值总金额
		/// </summary>
		[TableMapping(FieldName="total_amount")]
		public decimal TotalAmount {get;set;}
		/// <summary>
		/// 发票金额
		/// </summary>
		[TableMapping(FieldName="invoice_amount")]
		public decimal InvoiceAmount {get;set;}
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
		/// 会员名称
		/// </summary>
		[TableMapping(FieldName="member_name")]
		public string MemberName {get;set;}
		/// <summary>
		/// 会员手机号
		/// </summary>
		[TableMapping(FieldName="member_mobile")]
		public string MemberMobile {get;set;}
		/// <summary>
		/// 会员卡号
		/// </summary>
		[TableMapping(FieldName="card_number")]
		public string CardNumber {get;set;}
		/// <summary>
		/// 充值支付方式
		/// </summary>
		[TableMapping(FieldName="payment_pattern_id")]
		public int PaymentPatternId {get;set;}
		/// <summary>
		/// 支付总计金额
		/// </summary>
		[TableMapping(FieldName="payment_amount")]
		public decimal PaymentAmount {get;set;}
		/// <summary>
		/// 充值状态
		/// </summary>
		[TableMapping(FieldName="recharge_status")]
		public int RechargeStatus {get;set;}
		/// <summary>
		/// 充值失败原因
		/// </summary>
		[TableMapping(FieldName="fail_reason")]
		public string FailReason {get;set;}
		/// <summary>
		/// 修改人
		/// </summary>
		[TableMapping(FieldName="update_by")]
		public int UpdateBy {get;set;}
		/// <summary>
		/// 修改时间
		/// </summary>
		[TableMapping(FieldName="update_time")]
		public DateTime UpdateTime {get;set;}
		/// <summary>
		/// 终端ID
		/// </summary>
		[TableMapping(FieldName="terminal_id")]
		public int TerminalId {get;set;}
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
		/// 状态码
		/// </summary>
		[TableMapping(FieldName="status_code")]
		public int StatusCode {get;set;}
		/// <summary>
		/// 是否已存入
		/// </summary>
		[TableMapping(FieldName="is_stored")]
		public int IsStored {get;set;}
		/// <summary>
		/// 消费Id
		/// </summary>
		[TableMapping(FieldName="consumption_id")]
		public long ConsumptionId {get;set;}
		/// <summary>
		/// Maps column fans_id. Like the other int ids in this record it is a non-nullable value,
		/// so a record built in code and never given a value holds 0 here rather than null. The
		/// neighbouring fields differ in width, so each must be read and written with its own type.
		/// ConsumptionId is a long. RechargeRewardActivityId just below is a uint, so it cannot
		/// hold a negative value. FansId and TicketPackageId are plain int. Any code that copies
		/// ids between these fields, or between this record and other tables, must convert with
		/// these widths in mind. A long does not fit an int, and a negative int does not fit a uint
		/// without a checked cast.
		/// </summary>
		[TableMapping(FieldName="fans_id")]
		public int FansId {get;set;}
		/// <summary>
		/// 卡券包ID
		/// </summary>
		[TableMapping(FieldName="ticket_package_id")]
		public int TicketPackageId {get;set;}
		/// <summary>
		/// 优惠活动ID
		/// </summary>
		[TableMapping(FieldName="recharge_reward_activity_id")]
		public uint RechargeRewardActivityId {get;set;}
		/// <summary>
		/// 备注
		/// </summary>
		[TableMapping(FieldName="remark")]
		public string Remark {get;set;}
		/// <summary>
		/// 充值人ID
		/// </summary>
		[TableMapping(FieldName="saler_id")]
		public int SalerId {get;set;}
		#endregion Model

	}
}
