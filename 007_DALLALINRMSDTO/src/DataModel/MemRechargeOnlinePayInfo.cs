using System;using System.Collections;using System.Collections.Generic;using System.Data;using System.Text;using Evt.Framework.Common;using Evt.Framework.DataAccess;





namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// Model MemRechargeOnlinePayInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	[TableMapping(TableName="mem_recharge_online_pay")]
	public class MemRechargeOnlinePayInfo:Model
	{
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "mem_recharge_online_pay";

		#region Model
		/// <summary>
		/// 线上充值交易ID
		/// </summary>
		[TableMapping(FieldName="mem_recharge_online_pay_id",PrimaryKey=true)]
		public long MemRechargeOnlinePayId {get;set;}
		/// <summary>
		/// 充值记录ID
		/// </summary>
		[TableMapping(FieldName="mem_recharge_record_id")]
		public int MemRechargeRecordId {get;set;}
		/// <summary>
		/// 交易支付类型ID
		/// </summary>
		[TableMapping(FieldName="payment_pattern_id")]
		public int PaymentPatternId {get;set;}
		/// <summary>
		/// 交易金额
		/// </summary>
		[TableMapping(FieldName="trade_money")]
		public decimal TradeMoney {get;set;}
		/// <summary>
		/// 网上支付外部系统的交易编号
		/// </summary>
		[TableMapping(FieldName="pay_serial_num")]
		public string PaySerialNum {get;set;}
		/// <summary>
		/// 金火凤交易订单号
		/// </summary>
		[TableMapping(FieldName="trade_order_no")]
		public string TradeOrderNo {get;set;}
		/// <summary>
		/// 撤销交易时对应的支付订单号
		/// </summary>
		[TableMapping(FieldName="cancel_trade_order_no")]
		public string CancelTradeOrderNo {get;set;}
		/// <summary>
		/// 第三方OAUTH登录时的授权id
		/// </summary>
		[TableMapping(FieldName="seller_id")]
		public string SellerId {get;set;}
		/// <summary>
		/// 支付状态
		/// </summary>
		[TableMapping(FieldName="pay_status")]
		public int PayStatus {get;set;}
		/// <summary>
		/// 取消交易失败原因
		/// </summary>
		[TableMapping(FieldName="err_msg")]
		public string ErrMsg {get;set;}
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
		/// 终端ID
		/// </summary>
		[TableMapping(FieldName="terminal_id")]
		public int TerminalId {get;set;}
		/// <summary>
		/// 交易时间
		/// </summary>
		[TableMapping(FieldName="trade_time")]
		public DateTime TradeTime {get;set;}
		/// <summary>
		/// 充值支付平台
		/// </summary>
		[TableMapping(FieldName="pay_platform")]
		public int PayPlatform {get;set;}
		/// <summary>
		/// 使用的支付方式
		/// </summary>
		[TableMapping(FieldName="used_payment_type")]
		public int UsedPaymentType {get;set;}
		/// <summary>
		/// 状态标识
		/// </summary>
		[TableMapping(FieldName="status_code")]
		public int StatusCode {get;set;}
		/// <summary>
		/// 备注
		/// </summary>
		[TableMapping(FieldName="remark")]
		public string Remark {get;set;}
		/// <summary>
		/// 0 初始 1已经同步成功 2失败 
		/// </summary>
		[TableMapping(FieldName="sync_status")]
		public int SyncStatus {get;set;}
		/// <summary>
		/// 金火凤代码
		/// </summary>
		[TableMapping(FieldName="jhf_merchant_code")]
		public string JhfMerchantCode {get;set;}
		/// <summary>
		/// AES加密时所需的密钥
		/// </summary>
		[TableMapping(FieldName="jhf_aes_key")]
		public string JhfAesKey {get;set;}
		/// <summary>
		/// RSA公钥加密时所需要的秘钥
		/// </summary>
		[TableMapping(FieldName="jhf_private_key")]
		public string JhfPrivateKey {get;set;}
		#endregion Model

	}
}
