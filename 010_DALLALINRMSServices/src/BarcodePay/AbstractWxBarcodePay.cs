/*
 * Base for WeChat barcode-pay providers: the five payment operations (order, refund, cancel, poll
 * and refund query) are abstract and left to subclasses, while three helpers are shared.
 * GetFormatShopName cleans the configured shop name, and GetAppId chooses between a sub-app id and
 * an app id. QueryAuthCodeToOpenId sends a scanned code to WxPayApi and folds the reply into an
 * OnlinePayResult. The last two helpers are virtual, so a provider can replace them.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Infrastructure.WxPayAPI;
using System;
using System.Data;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public abstract class AbstractWxBarcodePay : IWXBarcodePay
    {
        /// <summary>
        /// 扫码下单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public abstract OnlinePayResult BarCodePay(BarCodePayModel model);

        /// <summary>
        /// 支付方式退款
        /// </summary>
        /// <param name="outTradeNo">支付时流水号，就是订单号</param>
        /// <param name="outRefundNo">退单的时候，退款单所用的退款序号,第一次退款和整单退款序号一致，第二次退款序号是冲账回来的支付流水号+整单退款序号</param>
        /// <param name="refundAmount">退款</param>
        /// <returns></returns>
        public abstract OnlinePayResult BarCodePayRefund(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount);

        /// <summary>
        /// 取消扫码付款
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        public abstract OnlinePayResult Cancel(string outTradeNo);

        /// <summary>
        /// 扫码付款轮询
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        public abstract OnlinePayResult LoopQuery(string outTradeNo);

        /// <summary>
        /// 申请退款查询
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="outRefundNo"></param>
        /// <returns></returns>
        public abstract OnlinePayResult RefundPayQuery(string outTradeNo, string outRefundNo);

        /// <summary>
        /// Strips &amp;, ', backslash, period and plus from ShopConfig.Instance.ShopName, one
        /// Replace at a time; for example "A&amp;B's.Cafe+" becomes "ABsCafe".
        /// </summary>
        protected string GetFormatShopName()
        {
            return ShopConfig.Instance.ShopName.Replace("&", "").Replace("'", "").Replace("\\", "").Replace(".", "").Replace("+", "");
        }

        public virtual string GetAppId(string subAppId, string appId)
        {
            // The sub-app id wins whenever it has non-whitespace text; otherwise appId is returned
            // as passed. For example ("", "wx1") gives "wx1", while (" ", " ") gives an empty
            // string.
            if (string.IsNullOrWhiteSpace(appId) && string.IsNullOrWhiteSpace(subAppId))
            {
                return string.Empty;
            }
            else if (!string.IsNullOrWhiteSpace(subAppId))
            {
                return subAppId;
            }
            else
            {
                return appId;
            }
        }
        /// <summary>
        /// 获取会员卡识别码
        /// </summary>
        /// <param name="barCode"></param>
        /// <returns></returns>
        public virtual OnlinePayResult QueryAuthCodeToOpenId(string barCode, WxPayAccount account)
        {
            WxPayData data = new WxPayData();
            // The scanned payment code is sent as the auth_code field, and no other field is set
            // here.
            data.SetValue("auth_code", barCode);
            try
            {
                WxPayData result = WxPayApi.QueryAuthCodeToOpenId(data, account, 6);
                // A null reply is reported as NetError, the same status used for exceptions below,
                // rather than Fail.
                if (result != null)
                {
                    LogUtil.Info("收到查询OPEID结果：" + result.ToXml());
                    // return_code describes the call itself and result_code the business outcome;
                    // a non-SUCCESS at either level yields Fail with that level's own message.
                    if (result.GetValue("return_code").ToString() == "SUCCESS")
                    {
                        if (result.GetValue("result_code").ToString() == "SUCCESS")
                        {
                            string openId = "";
                            try
                            {
                                // sub_openid is preferred when it is present and non-blank,
                                // otherwise openid is used; a failure while reading these is only
                                // logged, so Success can be returned with an empty id.
                                string subopenid = result.GetValue("sub_openid") == null ? string.Empty : result.GetValue("sub_openid").ToString();
                                string openid = result.GetValue("openid").ToString();
                                openId = subopenid;
                                if (string.IsNullOrWhiteSpace(subopenid))
                                {
                                    openId = openid;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("通过openid获取会员卡ID错误", ex);
                            }

                            // The id travels in the fourth argument of OnlinePayResult.Get, with
                            // an empty transaction id and message.
                            return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, string.Empty, openId);
                        }
                        else
                        {
                            // The error text has the form "code:description", built from err_code
                            // and err_code_des.
                            string errMsg = result.GetValue("err_code").ToString() + ":" + result.GetValue("err_code_des").ToString();
                            return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, errMsg);
                        }
                    }
                    else
                    {
                        return OnlinePayResult.Get(OnlinePayResultStatus.Fail, "", result.GetValue("return_msg").ToString());
                    }

                }
                else
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NetError, "", "服务器与微信通信错误");
                }
            }
            catch (Exception ex)
            {
                // Any exception in the outer try block is logged and becomes NetError carrying the
                // exception message.
                LogUtil.Error("微信扫码获取会员错误", ex);
                return OnlinePayResult.Get(OnlinePayResultStatus.NetError, "", ex.Message);
            }

        }
    }
}
