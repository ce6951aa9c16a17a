#region

using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 在线支付退款表
	/// </summary>
	[Serializable]
	[TableMapping(TableName = "consumption_online_pay_refund")]
	public class ConsumptionOnlinePayRefundInfo : Model
	{
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "consumption_online_pay_refund";

		#region 属性

		/// <summary>
		/// 退款ID
		/// </summary>
		[TableMapping(FieldName = "refund_id", PrimaryKey = true)]
		public long RefundId { get; set; }

		/// <summary>
		/// 在线支付ID
		/// </summary>
		[TableMapping(FieldName = "consumption_online_pay_id")]
		public long ConsumptionOnlinePayId { get; set; }

		/// <summary>
		/// 消费单ID
		/// </summary>
		[TableMapping(FieldName = "consumption_id")]
		public long ConsumptionId { get; set; }

		/// <summary>
		/// 消费支付ID
		/// </summary>
		[TableMapping(FieldName = "payment_id")]
		public long PaymentId { get; set; }

		/// <summary>
		/// 主表ID
		/// </summary>
		[TableMapping(FieldName = "main_table_id")]
		public int MainTableId { get; set; }

		/// <summary>
		/// 退款金额
		/// </summary>
		[TableMapping(FieldName = "refund_money")]
		public decimal RefundMoney { get; set; }

		/// <summary>
		/// 退款交易号
		/// </summary>
		[TableMapping(FieldName = "refund_trade_no")]
		public string RefundTradeNo { get; set; }

		/// <summary>
		/// 交易号
		/// </summary>
		[TableMapping(FieldName = "trade_no")]
		public string TradeNo { get; set; }

		/// <summary>
		/// 退款状态 0失败 1成功
		/// </summary>
		[TableMapping(FieldName = "refund_status")]
		public int RefundStatus { get; set; }

		/// <summary>
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode { get; set; }

		/// <summary>
		/// 终端ID
		/// </summary>
		[TableMapping(FieldName = "terminal_id")]
		public int TerminalId { get; set; }

		/// <summary>
		/// 创建用户
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy { get; set; }

		/// <summary>
		/// 创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }

		/// <summary>
		/// 交易时间
		/// </summary>
		[TableMapping(FieldName = "trade_time")]
		public DateTime TradeTime { get; set; }

		/// <summary>
		/// 失败原因
		/// </summary>
		[TableMapping(FieldName = "err_msg")]
		public string ErrMsg { get; set; }

		#endregion
	}
}
