/*
 * Maps one refund row of the mem_recharge_online_pay_refund table, linked to its payment by
 * MemRechargeOnlinePayId, with refund and trade numbers, status ints, terminal, creator and times.
 * RMS_MAIN_TABLE repeats the table name from the class attribute as a constant, so the two strings
 * must be changed together.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 会员充值线上支付退款 数据对象模型
	/// </summary>
	[Serializable]
    [TableMapping(TableName = "mem_recharge_online_pay_refund")]
	public class MemRechargeOnlinePayRefundInfo:Model
    {
		/// <summary>
		/// 本地库表名
		/// </summary>
		public const string RMS_MAIN_TABLE = "mem_recharge_online_pay_refund";


        #region Public Properties

        [TableMapping(FieldName = "refund_id",PrimaryKey = true)]
        public long RefundId { get; set; }

        [TableMapping(FieldName = "mem_recharge_online_pay_id")]
        public long MemRechargeOnlinePayId { get; set; }

        /// <summary>
        /// RefundMoney is decimal with no sign or limit check here.
        /// </summary>
        [TableMapping(FieldName = "refund_money")]
        public decimal RefundMoney { get; set; }

        [TableMapping(FieldName = "refund_trade_no")]
        public string RefundTradeNo { get; set; }

        [TableMapping(FieldName = "trade_no")]
        public string TradeNo { get; set; }

        [TableMapping(FieldName = "refund_status")]
        public int RefundStatus { get; set; }

        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        [TableMapping(FieldName = "terminal_id")]
        public int TerminalId { get; set; }

        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// TradeTime is a plain DateTime and reads as DateTime.MinValue until set, unlike the
        /// nullable times in other models.
        /// </summary>
        [TableMapping(FieldName = "trade_time")]
        public DateTime TradeTime { get; set; }

        [TableMapping(FieldName = "err_msg")]
        public string ErrMsg { get; set; }


        #endregion

    }
}
