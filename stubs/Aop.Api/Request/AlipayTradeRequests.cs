// Stand-in for the Aop.Api trade requests the barcode payment sends (see DefaultAopClient).
using Aop.Api.Response;

namespace Aop.Api.Request
{
    /// <summary>
    /// Unlike the SDK class, this holds only BizContent and the API name, with no notify URL or
    /// version.
    /// </summary>
    public class AlipayTradePayRequest : AopRequest<AlipayTradePayResponse>
    {
        public override string GetApiName() => "alipay.trade.pay";
    }

    public class AlipayTradeQueryRequest : AopRequest<AlipayTradeQueryResponse>
    {
        public override string GetApiName() => "alipay.trade.query";
    }

    public class AlipayTradeCancelRequest : AopRequest<AlipayTradeCancelResponse>
    {
        public override string GetApiName() => "alipay.trade.cancel";
    }

    public class AlipayTradeRefundRequest : AopRequest<AlipayTradeRefundResponse>
    {
        public override string GetApiName() => "alipay.trade.refund";
    }

    public class AlipayTradeFastpayRefundQueryRequest : AopRequest<AlipayTradeFastpayRefundQueryResponse>
    {
        public override string GetApiName() => "alipay.trade.fastpay.refund.query";
    }
}
