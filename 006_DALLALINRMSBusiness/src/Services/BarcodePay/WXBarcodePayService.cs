/*
 * Takes WeChat barcode payments, checks their status, refunds them and looks up a customer's
 * openId, all through the JHFPay client in Api, built from the merchant code, AES key, private key
 * and query app id given to the constructor. Each SDK response becomes an OnlinePayResult whose
 * status tells the caller what to do next: 支付已成功, 明确失败, 未知异常 or 请开始轮询. BarCodePay starts a sale.
 * When it answers 请开始轮询, the same serial number can be passed to LoopQuery until a final status
 * appears. RefundPay sends one refund and, if that call throws, retries through RefundPayQuery.
 */
using JHFPay;
using DALLALIN.RMS.Business.Common;
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.BarcodePay
{
    /// <summary>
    /// 嘉联微信支付服务
    /// </summary>
    public class WXBarcodePayService : AbstractBarCodePay, IPayService
    {
        /// <summary>
        /// 商家APPID
        /// </summary>
        public string JHFMerchantCode => AppId;

        /// <summary>
        /// 商家MD5(AppId+AppAes+AppRsa)，用于数据库特定标记 比如：库存流水编号
        /// </summary>
        public string JHFMerchantCodeMd5 => DALLALIN.RMS.Common.SecurityUtil.ConvertToMD5(AppId + AppAes + AppRsa);

        /// <summary>
        /// Takes the three merchant credentials and the app id used only by the openId lookup.
        /// </summary>
        public WXBarcodePayService(
            string jhfMerchantCode,
            string jhfAesKey,
            string jhfPrivateKey,
            string queryAppId
            )
        {
            // All four values are stored before BuildApi runs, so it is called only once
            // everything it might read is in place.
            AppId = jhfMerchantCode;
            AppAes = jhfAesKey;
            AppRsa = jhfPrivateKey;
            QueryAppId = queryAppId;
            // Api, which every network call below goes through, is prepared here once per
            // instance.
            BuildApi();
        }

        /// <summary>
        /// 使用 主扫 刷付款码付款
        /// </summary>
        public async Task<OnlinePayResult> BarCodePay(BarCodePayModel model)
        {
            // dev-portal.xinquanfu.com 要求上传付款码开头为12 或 13 等如下：
            // 支付宝 - 25，26_28   
            // 微信 - 10_15    
            // 云闪付：62
            LogUtil.Debug($"开始进行微信支付，条码号：{model.BarCode}");
            // The catch block always returns, so after the try this holds the response of a call
            // that did not throw.
            BarcodePayOrderResult result = null;
            try
            {
                // https://code.jinhuafu.net/product/smartPay/?document#/barcodePay/api/barcodePay/request/body
                result = await Api.BarcodePay(model.SerialNum,
                                            PayWay.WECHAT,
                                            (int)(model.PayAmount * 100),
                                            string.Empty,
                                            $"在 {GetFormatShopName()} 消费扫码付款",
                                            model.BarCode);
            }
            catch (Exception ex)
            {
                // Exceptions are split in two: a JHFPayException means the payment service
                // rejected the request and is reported as 明确失败, while any other exception is
                // reported as 未知异常, because the outcome of the payment is then unknown.
                LogUtil.Error($"微信支付error，条码号：{model.BarCode}", ex);
                if (ex is not JHFPayException)
                {
                    // 直接抛出代码异常提示用户未知异常
                    return CreateResult(OnlinePayResultStatus.未知异常, string.Empty, ex.Message);
                }
                return CreateResult(OnlinePayResultStatus.明确失败, string.Empty, ex.Message);
            }

            // 直接返回
            if (result.BusinessSuccessful && result.status == OrderStaus.SUCCESS)
            {
                // Only this branch carries the platform order number, and only when the business
                // call succeeded and the status is SUCCESS.
                return CreateResult(OnlinePayResultStatus.支付已成功, result.order_no, string.Empty);
            }
            // 支付失败
            else if (!result.BusinessSuccessful
                || result.status == OrderStaus.FAIL
                || result.status == OrderStaus.CANCEL)
            {
                // The message joins both response texts with a bar, e.g. "msg|detail"; an empty
                // part still leaves its bar.
                return CreateResult(OnlinePayResultStatus.明确失败, string.Empty, $"{result.resp_msg}|{result.result_msg}");
            }
            // 需要轮询查询
            else if (result.status == OrderStaus.WAIT_FOR_PAY)
            {
                // WAIT_FOR_PAY is only reached with a successful business call, since any
                // unsuccessful one has already been caught by the branch above.
                return CreateResult(OnlinePayResultStatus.请开始轮询, string.Empty, string.Empty);
            }
            // 其他异常情况
            return CreateResult(OnlinePayResultStatus.明确失败, string.Empty, $"{result.resp_msg}|{result.result_msg}");
        }

        /// <summary>
        /// 循环轮询查询未明确结果的主扫订单 兼容微信、支付宝
        /// </summary>
        public async Task<OnlinePayResult> LoopQuery(string outTradeNo)
        {
            // Maps a query response in a fixed order: success first, then resp_code "2" and any
            // non-"0" code, and only then the order status.
            QueryOrderResult result = null;
            // 直接调用SDK封装的接口，接口参数可查看文档
            try
            {
                // https://code.jinhuafu.net/product/smartPay/?document#/barcodePay/api/queryOrder/request/body
                result = await Api.QueryOrder(outTradeNo);
            }
            catch (Exception ex)
            {
                // Exceptions are classified the same way as in BarCodePay. The extra log of the
                // full exception text only happens for the non-JHFPayException case.
                LogUtil.Error($"微信支付查询error，outTradeNo：{outTradeNo}", ex);
                if (ex is not JHFPayException)
                {
                    LogUtil.Error($"支付错误,可能是配置错误:{ex.ToString()}");
                    // 直接抛出代码异常提示用户未知异常
                    return OnlinePayResult.Get(OnlinePayResultStatus.未知异常, string.Empty, ex.Message);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.明确失败, string.Empty, ex.Message);
            }
            // 直接返回
            if (result.BusinessSuccessful && result.status == OrderStaus.SUCCESS)
            {
                // Success with a successful business call returns the order number, as in
                // BarCodePay.
                return OnlinePayResult.Get(OnlinePayResultStatus.支付已成功, result.order_no);
            }
            // 处理中，继续轮询
            else if (result.resp_code == "2")
            {
                // resp_code "2" is checked before the status, so it means keep polling whatever
                // status comes with it.
                return OnlinePayResult.Get(OnlinePayResultStatus.请开始轮询, string.Empty);
            }
            // 支付失败
            else if (result.resp_code != "0")
            {
                // Any code other than "0" or "2" ends polling as 明确失败.
                return OnlinePayResult.Get(OnlinePayResultStatus.明确失败, string.Empty, $"{result.resp_msg}|{result.result_msg}");
            }

            // From here resp_code is "0". A SUCCESS status reaching this line came with an
            // unsuccessful business flag, so it is reported as paid but without an order number.
            if (result.status == OrderStaus.SUCCESS)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.支付已成功, string.Empty);
            }
            else if (result.status == OrderStaus.FAIL || result.status == OrderStaus.CANCEL)
            {
                // When both response messages are blank, a fixed text replaces the bare "|" that
                // joining them would give.
                return OnlinePayResult.Get(OnlinePayResultStatus.明确失败, string.Empty, (result.resp_msg.IsNullOrWhiteSpace() && result.result_msg.IsNullOrWhiteSpace()) ? "支付失败或用户已取消支付" : $"{result.resp_msg}|{result.result_msg}");
            }
            else if (result.status == OrderStaus.WAIT_FOR_PAY)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.请开始轮询, string.Empty);
            }
            // 其他异常情况
            return OnlinePayResult.Get(OnlinePayResultStatus.明确失败, string.Empty, $"{result.resp_msg}|{result.result_msg}");
        }

        /// <summary>
        /// 退款接口 出错后改为查询退款结果重试，最多重试20次
        /// </summary>
        public async Task<OnlinePayResult> RefundPay(
            string outTradeNo,
            string outRefundNo,
            decimal refundAmount,
            decimal totalAmount)
        {
            // Starts as 明确失败 so that, if the first refund call throws on every attempt, something
            // is still returned.
            OnlinePayResult result = OnlinePayResult.Get(OnlinePayResultStatus.明确失败, string.Empty, string.Empty);
            // Once set, it never resets: after the first exception, every later attempt is a
            // RefundPayQuery, never a second refund request.
            bool 异常了 = false;
            int 重试记数器 = 0;
            while (true)
            {
                try
                {
                    // Only the first attempt sends a refund. A refund that returns without
                    // throwing, even as 明确失败, ends the loop at once with no retry.
                    if (!异常了)
                    {
                        result = await InternalRefundPay(outTradeNo, outRefundNo, refundAmount, totalAmount);
                    }
                    else
                    {
                        result = await RefundPayQuery(outTradeNo, outRefundNo);
                        // Turning these statuses into an exception sends them through the same
                        // retry path as a network error.
                        if (result.Status == OnlinePayResultStatus.未知异常 || result.Status == OnlinePayResultStatus.请继续轮询)
                        {
                            throw new Exception($"可能网络错误，尝试重试");
                        }
                    }
                    break;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("退款错误", ex);
                    异常了 = true;
                    重试记数器++;
                    // The first failure waits 2 s and later ones 1 s. The wait happens before the
                    // limit check, so a run that gives up has waited 2 + 20 × 1 = 22 s over 21
                    // failures.
                    if (重试记数器 == 1) await Task.Delay(2000);
                    else await Task.Delay(1000);
                    // Failures 1 to 20 retry. The 21st stops, so at most one refund call plus 20
                    // queries are made.
                    if (重试记数器 <= 20)
                    {
                        continue;
                    }
                    // result keeps the last value assigned, or the initial 明确失败 if nothing was
                    // assigned; only its message is replaced here.
                    result.ErrMsg = "可能网络错误，尝试重试";
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 一次退款请调用
        /// </summary>
        public async Task<OnlinePayResult> InternalRefundPay(
            string outTradeNo,
            string outRefundNo,
            decimal refundAmount,
            decimal totalAmount)
        {
            // The amount is converted to an integer in cents, truncating any fraction below a
            // cent, e.g. 12.345 becomes 1234. Exceptions from Api are not caught here; RefundPay
            // relies on them to trigger its retries.
            RefundResult result = await Api.Refund(outTradeNo, outRefundNo, (int)(refundAmount * 100));

            // 直接返回
            if (result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.支付已成功, result.refund_no);
            }

            // 其他异常情况
            return OnlinePayResult.Get(OnlinePayResultStatus.明确失败, string.Empty, $"{result.resp_msg}|{result.result_msg}");
        }

        /// <summary>
        /// 查询退款结果
        /// </summary>
        public async Task<OnlinePayResult> RefundPayQuery(string outTradeNo, string outRefundNo)
        {
            // https://code.jinhuafu.net/product/smartPay/?document#/barcodePay/api/wx-queryRefund/request/body
            QueryRefundOrderResult result = await Api.QueryRefundOrder(outRefundNo);
            // 直接返回
            if (!result.BusinessSuccessful)
            {
                // A failed business call reports only result_msg, unlike the other failure
                // branches, which join both messages.
                return OnlinePayResult.Get(OnlinePayResultStatus.明确失败, string.Empty, $"{result.result_msg}");
            }

            // SUCCESS and REFUND both count as a completed refund and return the refund number.
            if (result.status == OrderStaus.SUCCESS || result.status == OrderStaus.REFUND)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.支付已成功, result.refund_no);
            }
            else if (result.status == OrderStaus.REFUNDFAIL)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.明确失败, string.Empty, $"{result.resp_msg}|{result.result_msg}");
            }
            else if (result.status == OrderStaus.REFUNDING)
            {
                // A refund still in progress asks the caller to poll again.
                return OnlinePayResult.Get(OnlinePayResultStatus.请开始轮询, string.Empty);
            }
            // 其他异常情况
            return OnlinePayResult.Get(OnlinePayResultStatus.明确失败, string.Empty, $"{result.resp_msg}|{result.result_msg}");
        }

        /// <summary>
        /// 微信小程序-商家-扫callerCode场景码获取consumerCode对应的openId
        /// </summary>
        public async Task<OnlinePayResult> QueryAuthCodeToOpenId(string barCode)
        {
            // Passes straight through; every outcome, including failure, comes back with the 支付已成功
            // status.
            return await InternalQueryAuthCodeToOpenId(barCode);
        }

        /// <summary>
        /// 微信小程序-商家-扫callerCode场景码获取consumerCode对应的openId
        /// </summary>
        public async Task<OnlinePayResult> InternalQueryAuthCodeToOpenId(string barCode)
        {
            // With no query app id configured, the lookup is skipped and an empty openId is
            // returned.
            if (string.IsNullOrWhiteSpace(QueryAppId))
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.支付已成功, string.Empty, string.Empty);
            }
            try
            {
                var orderResult = await Api.QueryOpenid(QueryAppId, barCode);
                // A business failure still uses status 支付已成功 but carries result_msg, so failure
                // shows only as an empty openId plus a message.
                if (!orderResult.BusinessSuccessful)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.支付已成功, string.Empty, orderResult.result_msg);
                }
                string openId = orderResult.openid;
                // A non-blank sub_openid takes precedence over openid.
                if (!string.IsNullOrWhiteSpace(orderResult.sub_openid))
                {
                    openId = orderResult.sub_openid;
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.支付已成功, string.Empty, string.Empty, openId);
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, giving the same empty result as an
                // unconfigured app id.
                LogUtil.Error("查询openid错误", ex);
                return OnlinePayResult.Get(OnlinePayResultStatus.支付已成功, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Only BarCodePay uses this. It copies the merchant code and both keys onto the result,
        /// which the results built directly with OnlinePayResult.Get elsewhere in this class do not
        /// carry.
        /// </summary>
        private OnlinePayResult CreateResult(OnlinePayResultStatus status, string jhfOrderNo, string errMsg, string openid = "", decimal receiptAmount = 0)
        {
            var ret = OnlinePayResult.Get(status, jhfOrderNo, errMsg, openid, receiptAmount);
            ret.JHFMerchantCode = AppId;
            ret.JHFAesKey = AppAes;
            ret.JHFPrivateKey = AppRsa;
            return ret;
        }
    }
}
