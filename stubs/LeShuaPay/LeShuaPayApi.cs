// Stand-in for the LeShua payment gateway SDK: no gateway is reached from this system, so every call answers
// that the payment is not made (BusinessSuccessful false, status PAYFAIL). Only a test may set another answer
// through Answer.
namespace LeShuaPay
{
    public class LeShuaPayApi
    {
        private const string NoGatewayMessage = "支付失败：本机未接入支付网关";

        private static Action<string> _logger;
        private readonly string _appId;

        /// <summary>
        /// The status every call answers with; PAYFAIL unless a test sets another.
        /// </summary>
        public static PayStatus Answer { get; set; } = PayStatus.PAYFAIL;

        public static void SetLogger(Action<string> logger)
        {
            _logger = logger;
        }

        public LeShuaPayApi(string appId, string appKey, bool isTest)
        {
            _appId = appId;
        }

        public BarcodePayResult BarcodePay(PayWay payWay, string thirdOrderId, int amount, string body, string authCode, string clientIp)
        {
            return Fill(new BarcodePayResult { leshua_order_id = LeShuaNo(thirdOrderId) }, nameof(BarcodePay), thirdOrderId);
        }

        public QueryStatusResult QueryStatus(string thirdOrderId)
        {
            return Fill(new QueryStatusResult { leshua_order_id = LeShuaNo(thirdOrderId) }, nameof(QueryStatus), thirdOrderId);
        }

        public CloseOrderResult CloseOrder(string thirdOrderId)
        {
            return Fill(new CloseOrderResult { leshua_order_id = LeShuaNo(thirdOrderId) }, nameof(CloseOrder), thirdOrderId);
        }

        public RefundResult Refund(string thirdOrderId, string merchantRefundId, int refundAmount)
        {
            return Fill(new RefundResult { leshua_refund_id = LeShuaNo(merchantRefundId) }, nameof(Refund), merchantRefundId);
        }

        public QueryRefundResult QueryRefund(string thirdOrderId, string merchantRefundId)
        {
            return Fill(new QueryRefundResult { leshua_refund_id = LeShuaNo(merchantRefundId) }, nameof(QueryRefund), merchantRefundId);
        }

        private static string LeShuaNo(string no)
        {
            return Answer == PayStatus.PAYFAIL ? string.Empty : "LS" + no;
        }

        private T Fill<T>(T result, string call, string no) where T : LeShuaResult
        {
            var answer = Answer;
            result.status = answer;
            result.BusinessSuccessful = answer != PayStatus.PAYFAIL;
            result.error_msg = result.BusinessSuccessful ? string.Empty : NoGatewayMessage;
            _logger?.Invoke($"LeShuaPay {call} {_appId} {no}: {answer}");
            return result;
        }
    }
}
