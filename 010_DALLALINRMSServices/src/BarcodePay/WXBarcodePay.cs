/*
 * Takes WeChat micropay barcode payments by calling WxPayApi directly with the WxPayAccount given
 * to the constructor, and maps WeChat's return_code, result_code, err_code and trade_state fields
 * to OnlinePayResult statuses. BarCodePay sends the charge. When WeChat reports that the user is
 * still paying or a system error, it hands off to LoopQuery for one order query on the same
 * out_trade_no. Both methods read the payer's openid and prefer sub_openid over openid. Refunds
 * and cancellation are not sent from here but passed to ROMOnlineBarPayProxy.Instance, and
 * BarCodePayRefund retries when the proxy throws. RefundPayQuery queries WeChat itself by refund
 * number.
 */
using System;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure.WxPayAPI;
using System.Threading;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using System.Web;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public class WXBarcodePay : AbstractWxBarcodePay
    {
        /// <summary>
        /// Account settings passed to every WxPayApi call. BarCodePay also uses its KEY to verify
        /// the response signature.
        /// </summary>
        private WxPayAccount _config;

        public WXBarcodePay(WxPayAccount config)
        {
            _config = config;
        }

        public override OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            try
            {
                // Request keys are the WeChat micropay field names; body is the shop name from
                // ShopConfig.
                var data = new WxPayData();
                data.SetValue("auth_code", model.BarCode);//授权码 
                data.SetValue("body", ShopConfig.Instance.ShopName);//商品或支付单简要描述 
                // Yuan are converted to fen by truncation, so 12.345 becomes 1234.
                data.SetValue("total_fee", (int)(model.PayAmount * 100));//总金额 
                data.SetValue("out_trade_no",model.SerialNum);//商户订单号 
   
                LogUtil.Info(string.Format("微信刷卡开始支付请求-->授权码：{0},金额：{1} 商户订单：{2}", model.BarCode, model.PayAmount, model.SerialNum));

                //开始支付
                var result = WxPayApi.Micropay(data, _config, 15);
                // A missing or FAIL return_code becomes a WxPayException, and the outer catch
                // reports it as Failed because it is not an HttpException.
                if (!result.IsSet("return_code") || result.GetValue("return_code").ToString() == "FAIL")
                {
                    var strMsg = result.IsSet("return_msg") ? result.GetValue("return_msg").ToString() : "";
                    LogUtil.Info("微信接口调用失败 : " + result.ToXml());
                    throw new WxPayException("微信接口调用失败 : " + strMsg);
                }
                // The signature is checked with the account KEY before any result field is read.
                // If the check throws, the outer catch handles it.
                result.CheckSign(this._config.KEY);
                LogUtil.Info("微信刷卡开始签名验证通过...");
                // Both return_code and result_code must be SUCCESS for a paid result.
                if (result.GetValue("return_code").ToString() == "SUCCESS"
                    && result.GetValue("result_code").ToString() == "SUCCESS")
                {
                    string transaction_id = result.GetValue("transaction_id").ToString();
                    LogUtil.Info("微信刷卡支付成功, transaction_id : " + transaction_id);
                    //支持返回会员卡的id
                    string openId = "";
                    try
                    {
                        // sub_openid may be absent, so it is null-checked. If openid is null,
                        // ToString throws; the error is logged and openId stays empty without
                        // failing the payment.
                        var sunOpenId = result.GetValue("sub_openid") == null ? string.Empty : result.GetValue("sub_openid").ToString();
                        var userOpenId = result.GetValue("openid").ToString();
                        openId = sunOpenId;      
                        //微信会员卡的会员卡号取openid
                        if (string.IsNullOrWhiteSpace(sunOpenId))
                        {
                            openId = userOpenId;
                        }
                    }
                    catch(Exception ex)
                    {
                        LogUtil.Error("通过openid获取会员卡ID错误",ex);
                    }
                  
                    return OnlinePayResult.Get(OnlinePayResultStatus.Success, transaction_id, string.Empty, openId);
                }
                else
                {
                    //可能是 1、用户正在输入密码 2、支付失败 3、系统繁忙
                    if (result.GetValue("err_code").ToString() != "USERPAYING"
                        && result.GetValue("err_code").ToString() != "SYSTEMERROR")
                    {
                        // Any err_code other than USERPAYING or SYSTEMERROR is a final failure.
                        // The message keeps this default text when err_code_des cannot be read.
                        string errorMsg = "支付失败";
                        try
                        {
                            errorMsg = result.GetValue("err_code_des").ToString();
                        }
                        catch (Exception){}
                        LogUtil.Info("微信支付失败, result : " + result.ToXml());
                        return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, errorMsg);
                    }
                }

                // USERPAYING and SYSTEMERROR fall through to here, and the outcome is left to one
                // order query. The caller therefore gets MaybeSuccess if the user is still paying.
                var saveOrderId = data.GetValue("out_trade_no").ToString();
                return this.LoopQuery(saveOrderId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("微信刷卡付款错误：", ex);
                // Only HttpException is reported as Exception. Every other error, including the
                // WxPayException thrown above, is Failed.
                if (ex is HttpException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Exception, string.Empty, ex.Message, string.Empty);
                }
                else
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, ex.Message, string.Empty);
                }
            }
        }

        public override OnlinePayResult BarCodePayRefund(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            var tryCount = 0;
            // This default is returned only if all eight attempts throw.
            OnlinePayResult result = new OnlinePayResult {ErrMsg = "退款超出处理次数，退款失败，请核实是否真的已退款！", Status = OnlinePayResultStatus.Failed };
            while (true)
            {
                try
                {
                    // Each exception adds one to tryCount and waits 100 ms, and the eighth
                    // exception stops the loop, so there are at most eight attempts. A returned
                    // result ends the loop at once.
                    result = ROMOnlineBarPayProxy.Instance.BarCodePayRefund(outTradeNo, BarcodePayType.WxBarcodePay, outRefundNo, refundAmount, totalAmount);
                    // Any status other than Failed is returned as it is.
                    if (result.Status == OnlinePayResultStatus.Exception || result.Status == OnlinePayResultStatus.Unknown || result.Status != OnlinePayResultStatus.Failed) break;
                    //默认视为支付失败，特意兼容重复提交的情况
                    if (result.ErrMsg.Contains("累计退款金额大于支付金额") || result.ErrMsg.Contains("已全额退款")) { result.Status = OnlinePayResultStatus.Success; result.ErrMsg = string.Empty; }
                    // A Failed result whose message says the total refunded exceeds the payment,
                    // or that the order is already fully refunded, has been turned into Success
                    // with an empty message just above.
                    break;
                }
                catch
                { tryCount = tryCount + 1; if (tryCount >= 8) { break; } Thread.Sleep(100); continue; }
            }
            return result;
        }

        public override OnlinePayResult LoopQuery(string outTradeNo)
        {
            string transactionId = string.Empty;
            string errMsg = string.Empty;
            // The query uses the merchant order number only.
            WxPayData data = new WxPayData();
            data.SetValue("out_trade_no", outTradeNo);
            LogUtil.Info("微信刷卡查询支付请求 out_trade_no：" + outTradeNo);
            try
            {
                WxPayData wxThresult = WxPayApi.OrderQuery(data, _config, 6);
                

                // A null response is reported as Unknown rather than Failed.
                if (wxThresult != null)
                {
                    LogUtil.Info("微信刷卡查询支付返回" + wxThresult.ToXml());
                    string return_code = wxThresult.GetValue("return_code").ToString();
                    string return_msg = wxThresult.GetValue("return_msg").ToString();
                    string result_code = wxThresult.GetValue("result_code").ToString();
                    var value = wxThresult.GetValue("transaction_id");
                    // transaction_id is read for every response but returned only on success.
                    transactionId = value == null ? "" : value.ToString();
                    if (return_code == "SUCCESS" && result_code == "SUCCESS")
                    {
                        // A successful query gives Success only when trade_state is SUCCESS. The
                        // openid is chosen the same way as in BarCodePay.
                        if (wxThresult.GetValue("trade_state").ToString() == "SUCCESS")
                        {
                            //支持返回会员卡的id
                            string openId = "";
                            try
                            {
                                var sunOpenId = wxThresult.GetValue("sub_openid") == null ? string.Empty : wxThresult.GetValue("sub_openid").ToString();
                                var userOpenId = wxThresult.GetValue("openid").ToString();
                                openId = sunOpenId;   
                                if (string.IsNullOrWhiteSpace(sunOpenId))
                                {
                                    openId = userOpenId;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("通过openid获取会员卡ID错误",ex);
                            }

                            return OnlinePayResult.Get(OnlinePayResultStatus.Success, transactionId, string.Empty,openId);
                        }
                        else
                        {
                            //用户付款中轮询查询微信支付
                            if (wxThresult.GetValue("trade_state_desc") != null)
                            {
                                // When trade_state_desc is present, it becomes the message for
                                // every non-success state below.
                                errMsg = wxThresult.GetValue("trade_state_desc").ToString();
                            }

                            if (wxThresult.GetValue("trade_state").ToString() == "USERPAYING")
                            {
                                LogUtil.Info("微信刷卡查询支付返回 支付中！");
                                // USERPAYING gives MaybeSuccess, so the caller may query again.
                                return OnlinePayResult.Get(OnlinePayResultStatus.MaybeSuccess, string.Empty, errMsg);
                            }
                            else if (wxThresult.GetValue("trade_state").ToString() == "REVOKED")
                            {
                                LogUtil.Info("微信刷卡查询支付返回 已撤销（刷卡支付） ！");
                                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, errMsg);
                            }
                            else if (wxThresult.GetValue("trade_state").ToString() == "PAYERROR")
                            {
                                LogUtil.Info("微信刷卡查询支付返回 支付失败！");
                                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, errMsg);
                            }
                            else
                            {
                                // Any other trade_state gives Failed.
                                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, errMsg);
                            }
                        }
                    }
                    else
                    {
                        // Convert.ToString returns an empty string for a missing err_code, where
                        // the ToString calls above would throw.
                        if (Convert.ToString(wxThresult.GetValue("err_code")) == "ORDERNOTEXIST")
                        {
                            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, "此交易订单号不存在");
                        }

                        //返回状态码错误
                        else
                        {
                            // Errors other than ORDERNOTEXIST report return_msg.
                            errMsg = return_msg;
                            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, errMsg);
                        }
                    }
                }
                else
                {
                    //网络异常错误
                    return OnlinePayResult.Get(OnlinePayResultStatus.Unknown, string.Empty, "服务器与微信通信错误");
                }
            }
            catch (Exception ex)
            {
                //不能断定失败
                LogUtil.Error("微信扫码支付错误", ex);
                // The same rule as BarCodePay applies: HttpException gives Exception, and anything
                // else gives Failed.
                if (ex is HttpException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Exception, string.Empty, ex.Message, string.Empty);
                }
                else
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, ex.Message, string.Empty);
                }
            }
        }

        public override OnlinePayResult RefundPayQuery(string outTradeNo,string outRefundNo)
        {
            string errMsg = string.Empty;
            if (string.IsNullOrEmpty(outRefundNo))
            {
                // This check sits outside the try, so the MessageException reaches the caller
                // instead of becoming a result.
                throw new MessageException("退款单号不能为空！");
            }

            WxPayData data = new WxPayData();
            data.SetValue("out_refund_no", outRefundNo);
            try
            {
                // The query uses the refund number only; outTradeNo is not sent.
                WxPayData wxRefundPayQueryResult = WxPayApi.RefundQuery(data,_config, 6);
                if (wxRefundPayQueryResult != null)
                {
                    if (wxRefundPayQueryResult.GetValue("return_code").ToString() == "SUCCESS")
                    {
                        // A successful result_code is treated as refund success only when the
                        // refund status field also says SUCCESS.
                        if (wxRefundPayQueryResult.GetValue("result_code").ToString() == "SUCCESS")
                        {
                            // Reads the status of the first refund record, at index 0.
                            // Convert.ToString gives an empty string when the field is absent, and
                            // that ends as Failed.
                            var refundStatus = Convert.ToString(wxRefundPayQueryResult.GetValue("refund_status_0"));
                            if (refundStatus == "SUCCESS")
                            {
                                return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, string.Empty);
                            }
                            if (refundStatus == "PROCESSING")
                            {
                                // PROCESSING is reported as Unknown, not MaybeSuccess, with the
                                // status text as the message.
                                return OnlinePayResult.Get(OnlinePayResultStatus.Unknown, string.Empty, refundStatus);
                            }
                            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, refundStatus);
                        }
                        else
                        {
                            // The message joins err_code and err_code_des with a colon.
                            errMsg = wxRefundPayQueryResult.GetValue("err_code").ToString() + ":" +
                                     wxRefundPayQueryResult.GetValue("err_code_des").ToString();
                            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, errMsg);
                        }
                    }
                    else
                    {
                        errMsg = wxRefundPayQueryResult.GetValue("return_msg").ToString();
                        return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, errMsg);
                    }
                }
                else
                {
                    //网络异常错误
                    return OnlinePayResult.Get(OnlinePayResultStatus.Unknown, string.Empty, "服务器与微信通信错误");
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("微信扫码支付退款错误", ex);
                // Any exception here gives Unknown, whereas LoopQuery gives Exception or Failed.
                return OnlinePayResult.Get(OnlinePayResultStatus.Unknown, string.Empty, ex.Message, string.Empty);
            }
         }

        public override OnlinePayResult Cancel(string outTradeNo)
        {
            // Cancellation is delegated to the proxy with the WeChat barcode type, and nothing is
            // sent to WeChat from this class.
            return ROMOnlineBarPayProxy.Instance.BarCodeCancel(outTradeNo, BarcodePayType.WxBarcodePay);
        }
    }
}
