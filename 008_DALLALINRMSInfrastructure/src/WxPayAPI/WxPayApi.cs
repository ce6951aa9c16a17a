namespace DALLALIN.RMS.Infrastructure.WxPayAPI
{
    /// <summary>
    /// Plain stand-in for the WeChat Pay gateway: no payment service is reachable here, so every
    /// call answers return_code FAIL and nothing is charged.
    /// </summary>
    public class WxPayApi
    {
        private const string UNAVAILABLE = "微信支付服务不可用";

        private static WxPayData Unavailable(WxPayData request, string api)
        {
            LogUtil.Warn(string.Format("微信支付{0}未调用：{1}，商户订单：{2}", api, UNAVAILABLE, request.GetValue("out_trade_no")));
            WxPayData result = new WxPayData();
            result.SetValue("return_code", "FAIL");
            result.SetValue("return_msg", UNAVAILABLE);
            return result;
        }

        /// <summary>
        /// 刷卡支付
        /// </summary>
        public static WxPayData Micropay(WxPayData data, WxPayAccount account, int timeOut)
        {
            return Unavailable(data, "刷卡支付");
        }

        /// <summary>
        /// 查询订单
        /// </summary>
        public static WxPayData OrderQuery(WxPayData data, WxPayAccount account, int timeOut)
        {
            return Unavailable(data, "查询订单");
        }

        /// <summary>
        /// 查询退款
        /// </summary>
        public static WxPayData RefundQuery(WxPayData data, WxPayAccount account, int timeOut)
        {
            return Unavailable(data, "查询退款");
        }

        /// <summary>
        /// 授权码查询 openid
        /// </summary>
        public static WxPayData QueryAuthCodeToOpenId(WxPayData data, WxPayAccount account, int timeOut)
        {
            return Unavailable(data, "授权码查询openid");
        }
    }
}
