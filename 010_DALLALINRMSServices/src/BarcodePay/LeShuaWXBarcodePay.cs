/*
 * Carries out barcode payments through the LeShuaPayApi client and turns each response or
 * exception into an OnlinePayResult. The constructor stores the credentials and builds one
 * LeShuaPayApi instance, which every method then shares. BarCodePay and LoopQuery read the
 * returned status in the same way. 成功 gives Success with leshua_order_id, 失效 or 失败 give NoRetry,
 * 初始 gives PayOrOrderSuccess, and any other status gives NoRetry. BarCodePayRefund, Cancel and
 * RefundPayQuery call the API outside any try block, so their exceptions reach the caller.
 */
using System;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business.Infrastructure;
using LeShuaPay;
using PayStatus = LeShuaPay.PayStatus;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public class LeShuaWXBarcodePay : AbstractWxBarcodePay
    {
        public string AppId { get; set; }
        public string AppKey { get; set; }
        public string IP { get; set; }

        /// <summary>
        /// The three properties are set before BuildApi because BuildApi reads AppId and AppKey. IP
        /// is only sent with BarcodePay requests.
        /// </summary>
        public LeShuaWXBarcodePay(string appId, string appKey, string ip) : base()
        {
            this.AppId = appId;
            this.AppKey = appKey;
            this.IP = ip;
            BuildApi();
        }

        /// <summary>
        /// Built once by the constructor, so setting AppId or AppKey later does not rebuild it.
        /// </summary>
        private LeShuaPayApi Api { get; set; }

        private void BuildApi()
        {
            this.Api = new LeShuaPayApi(AppId, AppKey, false);
        }

        public override OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            BarcodePayResult data = null;
            try
            {
                // The amount is sent in cents: 12.34 * 100 gives 1234. The int cast drops any
                // fraction of a cent, so 12.345 becomes 1234. The description is formatted with
                // ShopConfig.Instance.ShopName.
                data = Api.BarcodePay(PayWay.微信支付成功, model.SerialNum, (int)(model.PayAmount * 100), string.Format("在 {0} 消费扫码付款", ShopConfig.Instance.ShopName), model.BarCode, this.IP);
            }
            catch (Exception ex)
            {
                // A LeShuaException maps to NoRetry and any other exception maps to Retry. Both
                // carry ex.Message as the third argument.
                if (ex is LeShuaException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, ex.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Retry, string.Empty, ex.Message, "", 0);
            }
            // A business failure returns NoRetry with error_msg before status is examined.
            if (!data.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, data.error_msg, "", 0);
            }
            else
            {
                if (data.status == PayStatus.成功)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Success, data.leshua_order_id, string.Empty, "", 0);
                }
                else if (data.status == PayStatus.失效 || data.status == PayStatus.失败)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
                }
                else if (data.status == PayStatus.初始)
                {
                    // 初始 maps to PayOrOrderSuccess rather than Success, and no order id is
                    // returned.
                    return OnlinePayResult.Get(OnlinePayResultStatus.PayOrOrderSuccess, string.Empty, string.Empty, "", 0);
                }
            }
            // Any status not matched above falls through to NoRetry.
            return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
        }

        public override OnlinePayResult BarCodePayRefund(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            // The refund amount is converted to cents with the same truncating cast. Exceptions
            // from Refund are not caught here.
            var result = Api.Refund(outTradeNo, outRefundNo, (int)(refundAmount * 100));
            if (result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.leshua_refund_id, string.Empty, "", 0);
            }
            else
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, result.error_msg, "", 0);
            }
        }

        public override OnlinePayResult Cancel(string outTradeNo)
        {
            // Only a business-successful response with status 成功 yields Success with
            // leshua_order_id. Every other status reaches the final NoRetry carrying error_msg.
            var result = Api.CloseOrder(outTradeNo);
            if (!result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, result.error_msg, "", 0);
            }
            else
            {
                if (result.status == PayStatus.成功)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.leshua_order_id, string.Empty, "", 0);
                }
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, result.error_msg, "", 0);
        }

        public override OnlinePayResult LoopQuery(string outTradeNo)
        {
            QueryStatusResult data = null;
            try
            {
                // This queries an existing order by outTradeNo, and the status mapping below
                // matches BarCodePay.
                data = Api.QueryStatus(outTradeNo);
            }
            catch (Exception ex)
            {
                if (ex is LeShuaException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, ex.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Retry, string.Empty, ex.Message, "", 0);
            }
            if (!data.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, data.error_msg, "", 0);
            }
            else
            {
                if (data.status == PayStatus.成功)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Success, data.leshua_order_id, string.Empty, "", 0);
                }
                else if (data.status == PayStatus.失效 || data.status == PayStatus.失败)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
                }
                else if (data.status == PayStatus.初始)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.PayOrOrderSuccess, string.Empty, string.Empty, "", 0);
                }
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
        }

        public override OnlinePayResult RefundPayQuery(string outTradeNo, string outRefundNo)
        {
            var result = Api.QueryRefund(outTradeNo, outRefundNo);
            if (!result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, result.error_msg, "", 0);
            }
            else
            {
                // Both 成功 and 退款成功 count as refund success and return leshua_refund_id.
                if (result.status == PayStatus.成功 || result.status == LeShuaPay.PayStatus.退款成功)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.leshua_refund_id, string.Empty, "", 0);
                }
                else if (result.status == PayStatus.失效 || result.status == PayStatus.失败)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
                }
                else if (result.status == PayStatus.初始 || result.status == PayStatus.退款失败)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.PayOrOrderSuccess, string.Empty, string.Empty, "", 0);
                }
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
        }
    }
}
