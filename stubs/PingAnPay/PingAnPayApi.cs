// Stand-in for the PingAn bank payment gateway SDK: no gateway is reached from this system, so every call answers
// that the payment is not made (Successful false, status PayFail). Only a test may set another answer through Answer.
namespace PingAnPay
{
    public class PingAnPayApi
    {
        private const string NoGatewayMessage = "支付失败：本机未接入支付网关";

        private readonly string _openId;

        /// <summary>
        /// The status every call answers with; PayFail unless a test sets another.
        /// </summary>
        public static PayStatus Answer { get; set; } = PayStatus.PayFail;

        public PingAnPayApi(string openId, string openKey)
        {
            _openId = openId;
        }

        public ApiResponse<PayOrderResult> PayOrderMerchantScan(string outNo, string pmtTag, int tradeAmount, string authCode, string ordName, int originalAmount, string remark, string tmlToken)
        {
            return Answered(new PayOrderResult { status = Answer, trade_no = TradeNo(outNo), trade_result = "{}" });
        }

        public ApiResponse<PayStatusResult> PayStatusByOutNo(string outNo)
        {
            return Answered(new PayStatusResult { status = Answer, trade_no = TradeNo(outNo), trade_result = "{}" });
        }

        public ApiResponse<PayCancelResult> PayCancelByOutNo(string outNo, string secret)
        {
            return Answered(new PayCancelResult { ord_status = Answer, ord_no = TradeNo(outNo) });
        }

        public ApiResponse<PayRefundResult> PayRefund(PayRefundParam param, string secret)
        {
            return Answered(new PayRefundResult { ord_no = TradeNo(param.refund_out_no), trade_result = "{}" });
        }

        public ApiResponse<AuthToOpenIdResult> AuthToOpenId(string pmtTag, string authCode)
        {
            return Answered(new AuthToOpenIdResult { openid = string.Empty });
        }

        private string TradeNo(string outNo)
        {
            return Answer == PayStatus.PayFail ? string.Empty : "PA" + _openId + outNo;
        }

        private static ApiResponse<T> Answered<T>(T data)
        {
            var successful = Answer != PayStatus.PayFail;
            return new ApiResponse<T>
            {
                Successful = successful,
                msg = successful ? string.Empty : NoGatewayMessage,
                BusinessData = successful ? data : default(T)
            };
        }
    }
}
