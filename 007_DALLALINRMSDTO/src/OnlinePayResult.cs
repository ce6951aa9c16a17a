/*
 * Carries the result of an online pay, refund or query call. It holds a status, the platform
 * transaction ID, an error text, the payer's OpenId and the received amount. The static Get
 * overloads build results from a status plus optional details. The JHF merchant and key fields are
 * never set by those factories and are only filled when assigned directly.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 线上支付（扫码付、退款、查询）的结果
    /// </summary>
    public class OnlinePayResult
    {
        /// <summary>
        /// 支付结果状态
        /// </summary>
        public OnlinePayResultStatus Status { get; set; }

        /// <summary>
        /// 支付平台的交易号
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg { get; set; }

        /// <summary>
        /// 付款人的OpenId
        /// </summary>
        public string OpenId { get; set; }

        /// <summary>
        /// 实收金额（0表示未返回）
        /// </summary>
        public decimal ReceiptAmount { get; set; }

        /// <summary>
        /// 聚禾付商户号
        /// </summary>
        public string JHFMerchantCode { get; set; }

        /// <summary>
        /// 聚禾付AES密钥
        /// </summary>
        public string JHFAesKey { get; set; }

        /// <summary>
        /// 聚禾付私钥
        /// </summary>
        public string JHFPrivateKey { get; set; }

        /// <summary>
        /// 只有状态、没有交易号和错误信息的结果
        /// </summary>
        public static OnlinePayResult Get(OnlinePayResultStatus status)
        {
            // Passes empty strings, not null, so TransactionId and ErrMsg are non-null. OpenId and
            // ReceiptAmount take their defaults of "" and 0.
            return Get(status, string.Empty, string.Empty);
        }

        /// <summary>
        /// Full factory: builds the result from the status and the given values. OpenId defaults to
        /// "" and ReceiptAmount defaults to 0, which means the amount was not returned.
        /// </summary>
        public static OnlinePayResult Get(OnlinePayResultStatus status, string transactionId, string errMsg, string openId = "", decimal receiptAmount = 0)
        {
            return new OnlinePayResult
            {
                Status = status,
                TransactionId = transactionId,
                ErrMsg = errMsg,
                OpenId = openId,
                ReceiptAmount = receiptAmount
            };
        }
    }
}
