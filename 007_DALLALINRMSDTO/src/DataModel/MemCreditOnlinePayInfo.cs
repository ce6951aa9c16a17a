using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Xml.Serialization;
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 储值余额支付记录表
    /// </summary>
    [TableMapping(TableName = "mem_credit_online_pay")]
    [Serializable]
    public class MemCreditOnlinePayInfo : Evt.Framework.DataAccess.Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "mem_credit_online_pay";

        /// <summary>
        /// Maps one row of mem_credit_online_pay, one stored-balance online payment. It is keyed by
        /// an int ID that refund rows point to. PayStatus is 1 for success and 2 for failure.
        /// PayPlatform runs from 0 to 6, with 2 to 6 being aggregated channels. UsedPaymentType
        /// steps in tens, from 10 to 60. Remark tells what the row stands for: a stored value that
        /// was paid for, a refund, a top-up with no money paid, or a deduction with no money
        /// refunded. This row uses UpdateBy and UpdateTime where the kds tables use ModifiedBy and
        /// ModifiedOn. The three jhf_* string columns carry the aggregated merchant's payment
        /// settings on each payment row. The class is Serializable.
        /// </summary>
        [TableMapping(FieldName = "mem_credit_online_pay_id", PrimaryKey = true)]
        public int MemCreditOnlinePayId { get; set; }
        /// <summary>
        /// 记录id
        /// </summary>
        [TableMapping(FieldName = "record_id")]
        public int RecordId { get; set; }
        /// <summary>
        /// 支付方式table pay_type_id
        /// </summary>
        [TableMapping(FieldName = "payment_id")]
        public int PaymentId { get; set; }
        /// <summary>
        /// 使用的支付渠道ID table pay_type_pattern_id
        /// </summary>
        [TableMapping(FieldName = "payment_pattern_id")]
        public int PaymentPatternId { get; set; }
        /// <summary>
        /// 发生金额
        /// </summary>
        [TableMapping(FieldName = "trade_money")]
        public decimal TradeMoney { get; set; }
        /// <summary>
        /// 结算流水号
        /// </summary>
        [TableMapping(FieldName = "pay_serial_num")]
        public string PaySerialNum { get; set; }
        /// <summary>
        /// 支付宝交易号、微信交易号
        /// </summary>
        [TableMapping(FieldName = "trade_order_no")]
        public string TradeOrderNo { get; set; }
        /// <summary>
        /// 取消支付订单交易号
        /// </summary>
        [TableMapping(FieldName = "cancel_trade_order_no")]
        public string CancelTradeOrderNo { get; set; }
        /// <summary>
        /// 商家支付宝账号、微信给定的账号
        /// </summary>
        [TableMapping(FieldName = "seller_id")]
        public string SellerId { get; set; }
        /// <summary>
        /// 支付状态 1成功,2失败
        /// </summary>
        [TableMapping(FieldName = "pay_status")]
        public int PayStatus { get; set; }
        /// <summary>
        /// 错误提示
        /// </summary>
        [TableMapping(FieldName = "err_msg")]
        public string ErrMsg { get; set; }
        /// <summary>
        /// 修改人ID
        /// </summary>
        [TableMapping(FieldName = "update_by")]
        public int UpdateBy { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "update_time")]
        public DateTime UpdateTime { get; set; }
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
        /// 终端ID
        /// </summary>
        [TableMapping(FieldName = "terminal_id")]
        public int TerminalId { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        [TableMapping(FieldName = "trade_time")]
        public DateTime TradeTime { get; set; }
        /// <summary>
        /// 支付平台 0支付宝 1微信 2聚合支付宝 3聚合微信 4聚合企业微信 5聚合商汇 6 聚合工行
        /// </summary>
        [TableMapping(FieldName = "pay_platform")]
        public int PayPlatform { get; set; }
        /// <summary>
        /// 第三方支付类型 10刷卡 20扫码 30动态码 40app支付 50公众号支付 60h5支付
        /// </summary>
        [TableMapping(FieldName = "used_payment_type")]
        public int UsedPaymentType { get; set; }
        /// <summary>
        /// 信息状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        /// <summary>
        /// 储值余额记录 支付成功代表的是储值成功并且支付了金额，退款成功代表的是扣除了储值次数并且退款了金额，
        /// 充值成功代表的是储值没有支付金额,扣减成功代表的是只扣除了储值次数没有退款金额
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }
        /// <summary>
        /// 数据同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
        /// <summary>
        /// 聚合商户支付参数配置表
        /// </summary>
        [TableMapping(FieldName = "jhf_merchant_code")]
        public string JhfMerchantCode { get; set; }
        /// <summary>
        /// 聚合商户支付参数配置表
        /// </summary>
        [TableMapping(FieldName = "jhf_aes_key")]
        public string JhfAesKey { get; set; }
        /// <summary>
        /// 聚合商户支付参数配置表
        /// </summary>
        [TableMapping(FieldName = "jhf_private_key")]
        public string JhfPrivateKey { get; set; }
    }
}
