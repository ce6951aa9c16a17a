/*
 * Takes Alipay barcode payments through the JHFPayApi client. The constructor stores three
 * credentials and builds one client, and each operation calls it and maps BusinessSuccessful
 * together with the order status onto Success, Fail or Wait. Only BarCodePay and LoopQuery catch
 * exceptions, sending JHFPayException to Fail and anything else to Error; Cancel, RefundPay and
 * RefundPayQuery let exceptions reach the caller. Results from BarCodePay also carry the
 * credentials through GetOnlinePayResult. Amounts go to the client as whole hundredths cut toward
 * zero.
 */
using System;
using JHFPay;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public class JHFAlipayBarcodePay : IAliBarcodePay
    {
        /// <summary>
        /// Same cleaning as in the WeChat base: &amp;, ', backslash, period and plus are removed
        /// before the name is placed in the order description.
        /// </summary>
        protected string GetFormatShopName()
        {
            return ShopConfig.Instance.ShopName.Replace("&", "").Replace("'", "").Replace("\\", "").Replace(".", "").Replace("+", "");
        }

        public string AppId { get; set; }
        public string AppAes { get; set; }
        public string AppRsa { get; set; }
        /// <summary>
        /// BuildApi reads the three properties, so it must run after they are assigned; setting
        /// them later does not rebuild the client.
        /// </summary>
        public JHFAlipayBarcodePay(string appId, string appAes, string appRsa)
        {
            this.AppId = appId;
            this.AppAes = appAes;
            this.AppRsa = appRsa;
            this.BuildApi();
        }
        private JHFPayApi Api { get; set; }





        /// <summary>
        /// 建立API
        /// </summary>
        private void BuildApi()
        {
            // The credentials go in the order AppId, AppRsa, AppAes, which differs from the
            // constructor's order.
            Api = new JHFPayApi(AppId, AppRsa, AppAes, false);
        }




        /// <summary>
        /// 扫码下单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            BarcodePayOrderResult result = null;
            try
            {

                LogUtil.Debug("开始进行支付宝支付，条码号：" + model.BarCode);
                // The (int) cast cuts toward zero rather than rounding: 12.345 gives 1234.5 and
                // then 1234, and 0.019 gives 1. The description reads "在 <shop name> 消费扫码付款".
                result = Api.BarcodePay(model.SerialNum, PayWay.Alipay, (int)(model.PayAmount * 100), string.Empty, "在 " + this.GetFormatShopName() + " 消费扫码付款", model.BarCode);
            }
            catch (Exception ex)
            {
                LogUtil.Error("支付宝支付error，条码号：" + model.BarCode, ex);
                //如果请求数据失败比如：超时
                if (ex is JHFPayException)
                {
                    // The library's own JHFPayException is mapped to Fail here, and every other
                    // exception to Error below.
                    return GetOnlinePayResult(OnlinePayResultStatus.Fail, string.Empty, ex.Message);
                }
                else
                {
                    return GetOnlinePayResult(OnlinePayResultStatus.Error, string.Empty, ex.Message);
                }
            }


            // The checks run in order. Business success with a completed order is Success, and any
            // business failure is Fail before the status is looked at, so Wait needs both business
            // success and the processing state.
            if (result.BusinessSuccessful && result.status == OrderStaus.交易完成)
            {
                return GetOnlinePayResult(OnlinePayResultStatus.Success, result.order_no, string.Empty);
            }
            else if (!result.BusinessSuccessful || result.status == OrderStaus.交易失败 || result.status == OrderStaus.交易关闭)
            {
                return GetOnlinePayResult(OnlinePayResultStatus.Fail, string.Empty, result.resp_msg + "|" + result.result_msg);
            }
            else if (result.status == OrderStaus.处理中)
            {
                // Wait carries no order number; LoopQuery can then be used with the same serial
                // number to settle the outcome.
                return GetOnlinePayResult(OnlinePayResultStatus.Wait, string.Empty, string.Empty);
            }
            else
            {
                return GetOnlinePayResult(OnlinePayResultStatus.Fail, string.Empty, result.resp_msg + "|" + result.result_msg);
            }
        }

        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        public OnlinePayResult Cancel(string outTradeNo)
        {
            // Not wrapped in try, so a client exception reaches the caller; results are built with
            // OnlinePayResult.Get directly and carry no credentials.
            CloseOrderResult result = Api.CloseOrder(outTradeNo);
            if (result.BusinessSuccessful)//关闭成功
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.order_no, string.Empty);
            }
            else
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, result.result_msg);
            }
        }

        /// <summary>
        /// 轮询
        /// </summary>
        /// <param name="outTradeNo"></param>
        public OnlinePayResult LoopQuery(string outTradeNo)
        {
            QueryOrderResult result = null;
            try
            {
                result = Api.QueryOrder(outTradeNo);
            }
            catch (Exception ex)
            {
                LogUtil.Error("支付宝支付查询error，outTradeNo：" + outTradeNo, ex);

                if (ex is JHFPayException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, ex.Message);
                }
                else
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Error, string.Empty, ex.Message);
                }
            }

            // Unlike in BarCodePay, BusinessSuccessful is not checked for failure here. A
            // completed status alone still counts as Success (without order number), and a
            // processing status gives Wait even when the business flag is false.
            if (result.BusinessSuccessful && result.status == OrderStaus.交易完成)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.order_no, string.Empty);
            }
            else if (result.status == OrderStaus.交易完成)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, string.Empty);
            }
            else if (result.status == OrderStaus.交易失败 || result.status == OrderStaus.交易关闭)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, result.resp_msg + "|" + result.result_msg);
            }
            else if (result.status == OrderStaus.处理中)//系统不能确定的情况，请用订单查询接口进行查询，如果订单查询结果依然不确定，建议请用户付款码重新发起支付。
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Wait, string.Empty, string.Empty);
            }
            else
            {
                // Any status not covered above ends as Fail, with the two reply messages joined by
                // "|".
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, result.resp_msg + "|" + result.result_msg);
            }
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="outTradeNo">支付时秀堂号，就是订单号</param>
        /// <param name="outRefundNo">退单的时候，退款单所用的退款序号,第一次退款和整单退款序号一致，第二次退款序号是冲账回来的支付流水号+整单退款序号</param>
        /// <param name="refundAmount"></param>
        /// <param name="totalAmount"></param>
        public OnlinePayResult RefundPay(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            // Uses the same truncating cast as the payment, so 0.999 becomes 99; Success carries
            // the refund_no from the reply.
            RefundResult result = Api.Refund(outTradeNo, outRefundNo, (int)(refundAmount * 100));
            if (result.BusinessSuccessful)//退款已处理
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.refund_no, string.Empty);
            }
            else
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, result.resp_msg + "|" + result.result_msg);
            }
        }

        public OnlinePayResult RefundPayQuery(string tradeNo, string outTradeNo, string outRequestNo)
        {
            // The refund is looked up by outRequestNo alone.
            QueryRefundOrderResult result = Api.QueryRefundOrder(outRequestNo);
            // A failed business flag gives Fail before any status is checked.
            if (!result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, result.resp_msg + "|" + result.result_msg);
            }
            else if (result.status == OrderStaus.交易完成 || result.status == OrderStaus.退款部分完成)
            {
                // A completed status and a partly completed refund both count as Success with the
                // reply's refund_no; a refund still in progress gives Wait below.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.refund_no, string.Empty);
            }
            else if (result.status == OrderStaus.退款失败)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, result.resp_msg + "|" + result.result_msg);
            }
            else if (result.status == OrderStaus.退款中)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Wait, string.Empty, string.Empty);
            }
            else
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Fail, string.Empty, result.resp_msg + "|" + result.result_msg);
            }
        }


        /// <summary>
        /// Wraps OnlinePayResult.Get and copies AppId, AppAes and AppRsa into the result's
        /// JHFMerchantCode, JHFAesKey and JHFPrivateKey; openId and receiptAmount default to empty
        /// and zero.
        /// </summary>
        private OnlinePayResult GetOnlinePayResult(OnlinePayResultStatus status, string transactionId, string errMsg, string openId = "", decimal receiptAmount = 0)
        {
            OnlinePayResult result = OnlinePayResult.Get(status, transactionId, errMsg, openId, receiptAmount);
            result.JHFMerchantCode = this.AppId;
            result.JHFAesKey = this.AppAes;
            result.JHFPrivateKey = this.AppRsa;
            return result;
        }
    }
}
