/*
 * Records one online payment trade in online_pay_trade_log. A row holds the shop and order it
 * belongs to, the payment platform's trade number, time, amount and pay type. It also holds a
 * refund flag with the refund trade number, plus sync and status columns. Unlike most models here,
 * the properties use the snake_case column names directly, so property and column names are
 * identical.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 在线支付记录
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "online_pay_trade_log")]
	public class OnlinePayTradeLogInfo : Model
	{
		/// <summary>
		/// Empty constructor; trade_amount starts at 0 and the string numbers at null.
		/// </summary>
		public OnlinePayTradeLogInfo ()
		{
		}
		
		/// <summary>
		/// trade_log_id is an int primary key, so its values are limited to the int range.
		/// </summary>
		[TableMapping(FieldName = "trade_log_id", PrimaryKey = true)]
		public int trade_log_id { get; set; }
		
		/// <summary>
		/// 门店Code
		/// </summary>
		[TableMapping(FieldName = "shop_code")]
		public string shop_code { get; set; }
		
		/// <summary>
		/// 订单号
		/// </summary>
		[TableMapping(FieldName = "order_no")]
		public string order_no { get; set; }
		
		/// <summary>
		/// 支付平台单号
		/// </summary>
		[TableMapping(FieldName = "pay_trade_no")]
		public string pay_trade_no { get; set; }
		
		/// <summary>
		/// 交易时间
		/// </summary>
		[TableMapping(FieldName = "trade_time")]
		public DateTime trade_time { get; set; }
		
		/// <summary>
		/// 支付方式，与dining_payment中的channel_code一致
		/// </summary>
		[TableMapping(FieldName = "pay_type")]
		public int pay_type { get; set; }
		
		/// <summary>
		/// created_by has no summary and is a plain int set by whoever fills the object.
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int created_by { get; set; }
		
		/// <summary>
		/// 交易金额
		/// </summary>
		[TableMapping(FieldName = "trade_amount")]
		public decimal trade_amount { get; set; }
		
		/// <summary>
		/// 支付平台
		/// </summary>
		[TableMapping(FieldName = "pay_platform")]
		public int pay_platform { get; set; }
		
		/// <summary>
		/// 是否退款
		/// </summary>
		[TableMapping(FieldName = "is_refund")]
		public int is_refund { get; set; }
		
		/// <summary>
		/// 退款支付平台单号
		/// </summary>
		[TableMapping(FieldName = "refund_pay_trade_no")]
		public string refund_pay_trade_no { get; set; }
		
		/// <summary>
		/// 同步状态
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public int sync_status { get; set; }
		
		/// <summary>
		/// created_on is not set by the class; unassigned it stays DateTime.MinValue.
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime created_on { get; set; }
		
		/// <summary>
		/// 状态
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int status_code { get; set; }
		
	}
}
