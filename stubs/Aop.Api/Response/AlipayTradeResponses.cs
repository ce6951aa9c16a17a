// Stand-in for the Aop.Api trade responses (see DefaultAopClient): a successful answer carries the trade
// number made from the request's out_trade_no; a failed one carries none.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Aop.Api.Response
{
    public class AlipayTradePayResponse : AopResponse
    {
        [JsonProperty("trade_no")]
        public string TradeNo { get; set; }

        [JsonProperty("receipt_amount")]
        public string ReceiptAmount { get; set; }

        internal override void Answer(JObject bizContent, bool successful, string appId)
        {
            TradeNo = successful ? TradeNoOf(bizContent, appId) : null;
            ReceiptAmount = successful ? (string)bizContent["total_amount"] : null;
        }

        internal static string TradeNoOf(JObject bizContent, string appId)
        {
            // The SDK reads trade_no from the gateway's reply, but this stub makes it up: the
            // biz_content trade_no if present, else the app id joined to out_trade_no.
            return (string)bizContent["trade_no"] ?? appId + (string)bizContent["out_trade_no"];
        }
    }

    public class AlipayTradeQueryResponse : AopResponse
    {
        [JsonProperty("trade_no")]
        public string TradeNo { get; set; }

        [JsonProperty("trade_status")]
        public string TradeStatus { get; set; }

        internal override void Answer(JObject bizContent, bool successful, string appId)
        {
            TradeNo = successful ? AlipayTradePayResponse.TradeNoOf(bizContent, appId) : null;
            TradeStatus = successful ? "TRADE_SUCCESS" : null;
        }
    }

    public class AlipayTradeCancelResponse : AopResponse
    {
        [JsonProperty("retry_flag")]
        public string RetryFlag { get; set; }

        internal override void Answer(JObject bizContent, bool successful, string appId)
        {
            RetryFlag = "N";
        }
    }

    public class AlipayTradeRefundResponse : AopResponse
    {
        // Refund amounts granted so far, by out_request_no, for the refund query.
        internal static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> Refunded =
            new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

        [JsonProperty("trade_no")]
        public string TradeNo { get; set; }

        internal override void Answer(JObject bizContent, bool successful, string appId)
        {
            TradeNo = successful ? AlipayTradePayResponse.TradeNoOf(bizContent, appId) : null;
            if (successful && bizContent["out_request_no"] != null)
            {
                Refunded[(string)bizContent["out_request_no"]] = (string)bizContent["refund_amount"];
            }
        }
    }

    public class AlipayTradeFastpayRefundQueryResponse : AopResponse
    {
        [JsonProperty("trade_no")]
        public string TradeNo { get; set; }

        [JsonProperty("refund_amount")]
        public string RefundAmount { get; set; }

        internal override void Answer(JObject bizContent, bool successful, string appId)
        {
            TradeNo = successful ? AlipayTradePayResponse.TradeNoOf(bizContent, appId) : null;
            // Unlike the SDK, the refund amount comes from this process's Refunded map, so only
            // refunds granted here since start-up are found.
            RefundAmount = successful && AlipayTradeRefundResponse.Refunded.TryGetValue((string)bizContent["out_request_no"] ?? string.Empty, out string amount) ? amount : null;
        }
    }
}
