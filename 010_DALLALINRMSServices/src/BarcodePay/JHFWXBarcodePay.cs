/*
 * Takes WeChat barcode payments through a JHFPayApi client that the constructor builds once from
 * the merchant id, RSA key and AES key, and turns each of that client's results into an
 * OnlinePayResult status. BarCodePay charges the payer, LoopQuery polls the order and Cancel
 * closes it. BarCodePayRefund and RefundPayQuery handle refunds, and QueryAuthCodeToOpenId looks
 * up the payer's openid when a QueryAppId is set. Amounts are sent in cents, and outcomes map to
 * Success, Failed, MaybeSuccess for a pending payment, or Exception for an error that is not a
 * JHFPayException. Only BarCodePay goes through GetOnlinePayResult, so only its results carry the
 * merchant code and keys.
 */
using System;
using JHFPay;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.WxPayAPI;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public class JHFWXBarcodePay : AbstractWxBarcodePay
    {
        /// <summary>
        /// 获取用户openid专用微信appId
        /// </summary>
        public string QueryAppId { get; set; }

        /// <summary>
        /// Merchant id passed to JHFPayApi and copied onto BarCodePay results as JHFMerchantCode.
        /// </summary>
        public string AppId { get; set; }
        /// <summary>
        /// AES key for the client, also copied onto BarCodePay results as JHFAesKey.
        /// </summary>
        public string AppAes { get; set; }
        /// <summary>
        /// RSA key for the client, also copied onto BarCodePay results as JHFPrivateKey.
        /// </summary>
        public string AppRsa { get; set; }

        /// <summary>
        /// Built by BuildApi from the three key properties; setting those properties later does not
        /// rebuild it.
        /// </summary>
        private JHFPayApi Api { get; set; }

        public JHFWXBarcodePay(string appId, string appAes,string appRsa,string queryAppId)
        {
            AppId = appId;
            AppAes = appAes;
            AppRsa = appRsa;
            QueryAppId = queryAppId;
            // Must run after the assignments above, because BuildApi reads AppId, AppRsa and
            // AppAes.
            BuildApi();
        }

        private void BuildApi()
        {
            // JHFPayApi takes the RSA key before the AES key, the reverse of this class's
            // constructor.
            Api = new JHFPayApi(this.AppId, AppRsa, AppAes, false);
        }

        public override OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            BarcodePayOrderResult result = null;
            try
            {
                LogUtil.Debug("开始进行微信支付，条码号：" + model.BarCode);
                // PayAmount is scaled to cents and the int cast truncates, so 12.345 becomes 1234.
                result = Api.BarcodePay(model.SerialNum, PayWay.WxPay, (int) (model.PayAmount*100), string.Empty,
                    "在 " + GetFormatShopName() + " 消费扫码付款", model.BarCode);
            }
            catch (Exception e)
            {
                LogUtil.Error("微信支付error，条码号："+model.BarCode,e);
                // Only a JHFPayException is reported as Failed; any other exception is reported as
                // Exception.
                if (!(e is JHFPayException))
                {
                    return GetOnlinePayResult(OnlinePayResultStatus.Exception, string.Empty, e.Message);
                }
                return GetOnlinePayResult(OnlinePayResultStatus.Failed, string.Empty, e.Message);
            }

            //87 支付成功
            if (result.BusinessSuccessful&&result.status==OrderStaus.Finished)
            {
                // On success the gateway's order_no is returned as the transaction id.
                return GetOnlinePayResult(OnlinePayResultStatus.Success,result.order_no,string.Empty);
            }

            //undefined系统错误，order_status=2  2 支付失败 4 已退款
            if (!result.BusinessSuccessful||result.status==OrderStaus.Failed||result.status==OrderStaus.Refund)
            {
                // This test runs before the waiting check, so the waiting branch below is only
                // reached for business-successful responses. The message joins resp_msg and
                // result_msg with a bar.
                return GetOnlinePayResult(OnlinePayResultStatus.Failed, string.Empty, result.resp_msg+"|"+result.result_msg);
            }
            //87 进行支付等待支付结果
            if (result.status==OrderStaus.Waitting)
            {
                // A pending order is MaybeSuccess with no id, so the caller can poll again with
                // LoopQuery.
                return GetOnlinePayResult(OnlinePayResultStatus.MaybeSuccess, string.Empty, string.Empty);
            }

            // Any status not handled above falls back to Failed.
            return GetOnlinePayResult(OnlinePayResultStatus.Failed, string.Empty, result.resp_msg + "|" + result.result_msg);
        }

 
        public override OnlinePayResult Cancel(string outTradeNo)
        {
            // CloseOrder is not wrapped in a try, so its exceptions reach the caller.
            CloseOrderResult result = Api.CloseOrder(outTradeNo);
            if (result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success,result.order_no,string.Empty);
            }
            else
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed,string.Empty,result.result_msg);
            }
         
        }

        public override OnlinePayResult LoopQuery(string outTradeNo)
        {
            QueryOrderResult result = null;
            try
            {
                // The exception mapping matches BarCodePay: JHFPayException gives Failed, and
                // anything else gives Exception.
                result = Api.QueryOrder(outTradeNo);
            }
            catch (Exception e)
            {
                LogUtil.Error("微信支付查询error，outTradeNo："+outTradeNo,e);
                if (!(e is JHFPayException))
                {
                    LogUtil.Error("支付错误,可能是配置错误:" + e.ToString());
                    return OnlinePayResult.Get(OnlinePayResultStatus.Exception, string.Empty, e.Message);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, e.Message);
            }

            //order_status 支付状态：0待支付，1支付中，3支付成功，2支付失败，4已退款
            //resp_code: 0成功 1失败 2处理中
            if (result.BusinessSuccessful&&result.status==OrderStaus.Finished)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success,result.order_no,string.Empty);
            }

            //order_status=3  3 支付成功 
            //没返回 进行支付等待支付结果
            if (result.resp_code == "2")
            {
                // resp_code "2" is checked before the general failure test, so an in-progress
                // query gives MaybeSuccess rather than Failed.
                return OnlinePayResult.Get(OnlinePayResultStatus.MaybeSuccess, string.Empty, string.Empty);
            }
            // Past this test resp_code is "0", so the order status alone decides the result.
            if (result.resp_code != "0")
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, result.resp_msg+"|"+result.result_msg);
            }


            if (result.status==OrderStaus.Finished)
            {
                // This branch is reached when resp_code is "0" and the status is Finished but
                // BusinessSuccessful was false, so this Success carries no order number.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, string.Empty);
            }

            //undefined系统错误，order_status=2  2 支付失败 4 已退款
            if (result.status==OrderStaus.Failed||result.status==OrderStaus.Refund)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, result.resp_msg+"|"+result.result_msg);
            }
            //order_status=1  1 支付中
            if (result.status==OrderStaus.Waitting)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.MaybeSuccess, string.Empty, string.Empty);
            }

            // Any status not handled above falls back to Failed.
            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, result.resp_msg+"|"+result.result_msg);
        }

        public override OnlinePayResult BarCodePayRefund(string outTradeNo,string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            // The refund amount is truncated to cents and totalAmount is not sent. Exceptions from
            // Refund are not caught here.
            RefundResult result = Api.Refund(outTradeNo,outRefundNo,(int) (refundAmount*100));
            if (result.BusinessSuccessful)
            {
                // On success the gateway's refund_no is returned as the id.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success,result.refund_no,string.Empty);
            }
            else
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed,string.Empty,result.resp_msg+"|"+result.result_msg);
            }
        }

        public override OnlinePayResult RefundPayQuery(string outTradeNo,string outRefundNo)
        {
            // Only outRefundNo is sent; outTradeNo is not used.
            QueryRefundOrderResult result = Api.QueryRefundOrder(outRefundNo);

            // A failed call gives Failed with result_msg only.
            if (!result.BusinessSuccessful)
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, result.result_msg);

            //order_status=3或者6退款成功 
            if (result.status== OrderStaus.Finished||result.status==OrderStaus.RefundSuccess)
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.refund_no,string.Empty);

            //order_status=7退款部份成功
            if (result.status==OrderStaus.PartRefund)
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, result.resp_msg+"|"+result.result_msg);
            //order_status=5退款中
            if (result.status==OrderStaus.RefundWaitting)
                return OnlinePayResult.Get(OnlinePayResultStatus.MaybeSuccess, string.Empty,string.Empty);

            // Any status not handled above gives Failed.
            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, result.resp_msg+"|"+result.result_msg);
        }


        public override OnlinePayResult QueryAuthCodeToOpenId(string barCode,WxPayAccount account=null)
        {
            //没有openId的查询接口，默认做成功
            if (string.IsNullOrWhiteSpace(this.QueryAppId))
            {
                // Every path of this method returns Success, and only the openid varies. With no
                // QueryAppId no query is made and the openid is empty.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success,string.Empty,string.Empty,string.Empty);
            }
            try
            {
                QueryOpenidResult result = Api.QueryOpenid(QueryAppId, barCode);
                if (!result.BusinessSuccessful)
                {
                    // A failed lookup still returns Success, with result_msg as the message and no
                    // openid.
                    return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, result.result_msg);
                }

                string openId = result.openid;
                // sub_openid replaces openid whenever it is not blank.
                if (!string.IsNullOrWhiteSpace(result.sub_openid))
                {
                    openId = result.sub_openid;
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, string.Empty, openId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("查询openid错误",ex);
                // An error is logged and swallowed, so it still yields Success with an empty
                // openid.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, string.Empty, string.Empty);
            }
            
        }


        /// <summary>
        /// Wraps OnlinePayResult.Get and stamps the merchant code and both keys on the result.
        /// receiptAmount defaults to 0.
        /// </summary>
        private OnlinePayResult GetOnlinePayResult(OnlinePayResultStatus status, string transactionId, string errMsg,string openId = "", decimal receiptAmount = 0) 
        { 
            var result = OnlinePayResult.Get(status, transactionId, errMsg, openId, receiptAmount); 
            result.JHFMerchantCode = this.AppId; 
            result.JHFAesKey = this.AppAes;
            result.JHFPrivateKey = this.AppRsa; 
            return result; 
        }
        
    }
}
