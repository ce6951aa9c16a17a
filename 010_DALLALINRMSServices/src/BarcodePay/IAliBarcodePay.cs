/*
 * Contract for barcode payment through an Ali channel, keyed by merchant order numbers. Every
 * operation returns an OnlinePayResult: pay, cancel, polling query, refund and refund query. The
 * refund query takes three identifiers.
 */
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public interface IAliBarcodePay
    {
        /// <summary>
        /// 条码支付
        /// </summary>
        /// <param name="model">支付信息</param>
        /// <returns></returns>
        OnlinePayResult BarCodePay(BarCodePayModel model);

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        OnlinePayResult Cancel(string outTradeNo);

        OnlinePayResult LoopQuery(string outTradeNo);

        OnlinePayResult RefundPay(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount);

        /// <summary>
        /// Unlike the refund call, this takes the channel trade number as well as the merchant
        /// order and request numbers.
        /// </summary>
        OnlinePayResult RefundPayQuery(string tradeNo, string outTradeNo, string outRequestNo);
    }
}
