/*
 * Keeps one refund made against a stored-value online payment, mapped to the
 * mem_credit_online_pay_refund table through TableMapping attributes and marked Serializable. Each
 * refund points back to its payment through MemCreditOnlinePayId, the same name as the primary key
 * of MemCreditOnlinePayInfo. It carries both its own refund trade number and the original trade
 * number. RefundStatus uses 1 for success and 2 for failure, with ErrMsg holding the error text,
 * and RMS_MAIN_TABLE repeats the table name as a string constant.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Xml.Serialization;
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 储值余额支付退款记录表
    /// </summary>
    [TableMapping(TableName = "mem_credit_online_pay_refund")]
    [Serializable]
    public class MemCreditOnlinePayRefundInfo : Evt.Framework.DataAccess.Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "mem_credit_online_pay_refund";

        /// <summary>
        /// Primary key of the refund row, an int like the payment key it refers to.
        /// </summary>
        [TableMapping(FieldName = "refund_id", PrimaryKey = true)]
        public int RefundId { get; set; }
        /// <summary>
        /// Payment this refund belongs to; several refund rows may hold the same value, since
        /// nothing here makes it unique.
        /// </summary>
        [TableMapping(FieldName = "mem_credit_online_pay_id")]
        public int MemCreditOnlinePayId { get; set; }
        /// <summary>
        /// Amount returned, held as decimal so that partial refunds such as 10.10 plus 5.05 add up
        /// to exactly 15.15.
        /// </summary>
        [TableMapping(FieldName = "refund_money")]
        public decimal RefundMoney { get; set; }
        /// <summary>
        /// 退款交易编号
        /// </summary>
        [TableMapping(FieldName = "refund_trade_no")]
        public string RefundTradeNo { get; set; }
        /// <summary>
        /// 退款对应原交易编号
        /// </summary>
        [TableMapping(FieldName = "trade_no")]
        public string TradeNo { get; set; }
        /// <summary>
        /// 退款状态 1成功,2失败
        /// </summary>
        [TableMapping(FieldName = "refund_status")]
        public int RefundStatus { get; set; }
        /// <summary>
        /// 信息状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        /// <summary>
        /// 终端ID
        /// </summary>
        [TableMapping(FieldName = "terminal_id")]
        public int TerminalId { get; set; }
        /// <summary>
        /// 创建人Id
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        [TableMapping(FieldName = "trade_time")]
        public DateTime TradeTime { get; set; }
        /// <summary>
        /// 错误提示
        /// </summary>
        [TableMapping(FieldName = "err_msg")]
        public string ErrMsg { get; set; }
    }
}
