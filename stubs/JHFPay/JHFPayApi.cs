// Stand-in for the JHFPay payment gateway SDK: no gateway is reached from this system, so every call answers
// that the payment is not made (status Failed, BusinessSuccessful false). Only a test may set another answer
// through Answer.
namespace JHFPay
{
    /// <summary>
    /// Every call builds its result locally from the static Answer and reaches no gateway. With the
    /// default Failed, the order or refund number is empty and the codes report failure. Otherwise
    /// that number is "JHF" plus the caller's number. The constructor keeps only the app id and
    /// ignores the keys and the test flag.
    /// </summary>
    public class JHFPayApi
    {
        private const string NotMadeCode = "1";
        private const string NotMadeMessage = "支付失败";
        private const string NoGatewayMessage = "本机未接入支付网关";

        private static Action<string> _logger;
        private readonly string _appId;

        /// <summary>
        /// The status every call answers with; Failed unless a test sets another.
        /// </summary>
        public static OrderStaus Answer { get; set; } = OrderStaus.Failed;

        private static string _userAgent;

        public static void SetLogger(Action<string> logger)
        {
            _logger = logger;
        }

        public static void SetUserAgent(string userAgent)
        {
            _userAgent = userAgent;
        }

        public JHFPayApi(string appId, string rsaPrivateKey, string aesKey, bool isTest)
        {
            _appId = appId;
        }

        public BarcodePayOrderResult BarcodePay(string outTradeNo, PayWay payWay, int totalAmount, string attach, string body, string authCode)
        {
            return Fill(new BarcodePayOrderResult { order_no = OrderNo(outTradeNo) }, nameof(BarcodePay), outTradeNo);
        }

        public QueryOrderResult QueryOrder(string outTradeNo)
        {
            return Fill(new QueryOrderResult { order_no = OrderNo(outTradeNo) }, nameof(QueryOrder), outTradeNo);
        }

        public CloseOrderResult CloseOrder(string outTradeNo)
        {
            return Fill(new CloseOrderResult { order_no = OrderNo(outTradeNo) }, nameof(CloseOrder), outTradeNo);
        }

        public RefundResult Refund(string outTradeNo, string outRefundNo, int refundAmount)
        {
            return Fill(new RefundResult { refund_no = OrderNo(outRefundNo) }, nameof(Refund), outRefundNo);
        }

        public QueryRefundOrderResult QueryRefundOrder(string outRefundNo)
        {
            return Fill(new QueryRefundOrderResult { refund_no = OrderNo(outRefundNo) }, nameof(QueryRefundOrder), outRefundNo);
        }

        public QueryOpenidResult QueryOpenid(string appId, string authCode)
        {
            return Fill(new QueryOpenidResult(), nameof(QueryOpenid), authCode);
        }

        private static string OrderNo(string outNo)
        {
            return Answer == OrderStaus.Failed ? string.Empty : "JHF" + outNo;
        }

        private T Fill<T>(T result, string call, string no) where T : JHFPayResult<T>
        {
            var answer = Answer;
            result.status = answer;
            result.BusinessSuccessful = answer != OrderStaus.Failed;
            result.resp_code = result.BusinessSuccessful ? "0" : NotMadeCode;
            result.resp_msg = result.BusinessSuccessful ? string.Empty : NotMadeMessage;
            result.result_msg = result.BusinessSuccessful ? string.Empty : NoGatewayMessage;
            _logger?.Invoke($"JHFPay {call} {_appId} {no}: {answer} ({_userAgent})");
            return result;
        }
    }
}
