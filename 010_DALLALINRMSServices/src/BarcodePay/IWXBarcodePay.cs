using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure.WxPayAPI;

namespace DALLALIN.RMS.Services.BarcodePay
{
    /// <summary>
    /// 微信支付
    /// </summary>
    public interface IWXBarcodePay
    {
        /// <summary>
        /// 条码支付
        /// </summary>
        /// <returns></returns>
        OnlinePayResult BarCodePay(BarCodePayModel model);

        /// <summary>
        /// 轮询查询
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        OnlinePayResult LoopQuery(string outTradeNo);

        /// <summary>
        /// 退款
        /// </summary>
        /// <returns></returns>
        OnlinePayResult BarCodePayRefund(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount);

        /// <summary>
        /// 退款查询
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="outRefundNo"></param>
        /// <returns></returns>
        OnlinePayResult RefundPayQuery(string outTradeNo, string outRefundNo);

        /// <summary>
        /// 扫描授权码 返回openId
        /// </summary>
        /// <param name="barCode"></param>
        /// <returns></returns>
        OnlinePayResult QueryAuthCodeToOpenId(string barCode,WxPayAccount account);

        /// <summary>
        /// Picks which app id applies for this channel, either the sub app id or the main app id.
        /// </summary>
        string GetAppId(string subAppId, string appId);

        /// <summary>
        /// Cancels an unfinished or failed barcode payment by our trade number.
        /// </summary>
        OnlinePayResult Cancel(string outTradeNo);
    }
}
