/*
 * Maps one row of the consumption_online_pay table, recording a single online payment made against
 * a consumption and its whole-bill record. Each property binds to its column by name,
 * consumption_online_pay_id is the long primary key, and RMS_MAIN_TABLE repeats the table name as
 * a constant. Money is held as decimal, while the payment platform, pay status and reconciliation
 * state are int codes. The row also carries the trade serial and order numbers, the seller id, the
 * terminal, the trade time, an error message and three jhf strings.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// DataModel:ConsumptionOlinePayInfo，消费线上支付信息
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_online_pay")]
    public class ConsumptionOnlinePayInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "consumption_online_pay";
 
        /// <summary>
        /// 消费线上支付ID
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "consumption_online_pay_id")]
        public long ConsumptionOnlinePayId { get; set; }
        /// <summary>
        /// 整单账单ID
        /// </summary>
        [TableMapping(FieldName = "order_whole_bill_id")]
        public long OrderWholeBillId { get; set; }
        /// <summary>
        /// 消费ID
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }
        /// <summary>
        /// 支付ID
        /// </summary>
        [TableMapping(FieldName = "payment_id")]
        public long PaymentId { get; set; }
        /// <summary>
        /// 主单ID
        /// </summary>
        [TableMapping(FieldName = "main_table_id")]
        public int MainTableId { get; set; }
        /// <summary>
        /// 交易金额
        /// </summary>
        [TableMapping(FieldName = "trade_money")]
        public decimal TradeMoney { get; set; }
        /// <summary>
        /// 支付流水号
        /// </summary>
        [TableMapping(FieldName = "pay_serial_num")]
        public string PaySerialNum { get; set; }
        /// <summary>
        /// 支付交易的订单号
        /// </summary>
        [TableMapping(FieldName = "trade_order_no")]
        public string TradeOrderNo { get; set; }
        /// <summary>
        /// 卖家支付宝用户号
        /// </summary>
        [TableMapping(FieldName = "seller_id")]
        public string SellerId { get; set; }
        /// <summary>
        /// 支付状态
        /// </summary>
        [TableMapping(FieldName = "pay_status")]
        public int PayStatus { get; set; }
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
        /// CreatedOn records when the row was written and is stored independently of TradeTime
        /// below, so the two can hold different values for the same payment.
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public System.DateTime CreatedOn { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        [TableMapping(FieldName = "trade_time")]
        public System.DateTime TradeTime { get; set; }
        /// <summary>
        /// 扫码支付平台:1微信2支付宝3钱包
        /// </summary>
        [TableMapping(FieldName = "pay_platform")]
        public int PayPlatform { get; set; }
        /// <summary>
        /// 收款情况:0未对账1已对账
        /// </summary>
        [TableMapping(FieldName = "check_status")]
        public int CheckStatus { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        [TableMapping(FieldName = "err_msg")]
        public string ErrMsg { get; set; }
        /// <summary>
        /// JhfMerchantCode, JhfAesKey and JhfPrivateKey are plain strings bound to their columns.
        /// The class applies no check, encoding or masking to them, so anything that serializes or
        /// logs the whole object carries them along.
        /// </summary>
        [TableMapping(FieldName = "jhf_merchant_code")]
        public string JhfMerchantCode { get; set; }
        [TableMapping(FieldName = "jhf_aes_key")]
        public string JhfAesKey { get; set; }
        [TableMapping(FieldName = "jhf_private_key")]
        public string JhfPrivateKey { get; set; }
    }
}
