/*
 * Adapts the LeShuaPay client to IAliBarcodePay for Alipay barcode payments. The constructor
 * builds one LeShuaPayApi from the app id and key, and each method makes one call on it and maps
 * the reply onto an OnlinePayResult. A reply whose BusinessSuccessful is false becomes SendFailed
 * carrying error_msg. PAID, and REFUND for refund queries, become OK carrying the channel order or
 * refund id; pending states become IsLoop; anything else becomes SendFailed. BarCodePay and
 * LoopQuery also turn a LeShuaException into SendFailed and any other exception into
 * UnknownResult, while the other methods let exceptions reach the caller.
 */
using System;
using DALLALIN.RMS.DTO;
using LeShuaPay;
using PayStatus = LeShuaPay.PayStatus;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Services.BarcodePay
{
    /// <summary>
    /// 乐刷支付宝条码支付
    /// </summary>
    public class LeShuaAlipayBarcodePay : IAliBarcodePay
    {
        public string AppId { get; set; }

        public string AppKey { get; set; }

        public string IP { get; set; }

        public LeShuaAlipayBarcodePay(string appId, string appKey,string ip)
        {
            AppId = appId;
            AppKey = appKey;
            IP = ip;
            // BuildApi reads AppId and AppKey, so it has to run after they are assigned.
            BuildApi();
        }

        /// <summary>
        /// Built once in the constructor; assigning AppId or AppKey later does not rebuild it.
        /// </summary>
        private LeShuaPayApi Api { get; set; }

        private void BuildApi()
        {
            Api = new LeShuaPayApi(AppId, AppKey, false);
        }

        /// <summary>
        /// 条码支付
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public RMS.DTO.OnlinePayResult BarCodePay(DTO.BarCodePayModel model)
        {
            // Stays null only when the call throws, and the catch returns early, so the status
            // checks below always see a reply.
            BarcodePayResult result = null;

            try
            {
                // The amount goes out in integer cents, truncated toward zero: 12.34 becomes 1234,
                // and 0.015 becomes 1.5 and then 1. The description embeds the configured shop
                // name, and IP is sent as the client address.
                result = Api.BarcodePay(PayWay.Alipay, model.SerialNum, (int)(model.PayAmount * 100), "在 " + ShopConfig.Instance.ShopName + " 消费扫码付款", model.BarCode, IP);
            }
            catch (Exception e)
            {
                // A LeShuaException is reported as a definite failure; any other exception maps to
                // UnknownResult so the caller does not treat it as a definite failure.
                if (e is LeShuaException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, e.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.UnknownResult, string.Empty, e.Message, "", 0);
            }
            // Checked first: when the business call failed, status is not read and the channel's
            // error_msg is passed on.
            if (!result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, result.error_msg, "", 0);
            }
            else if (result.status == PayStatus.PAID)
            {
                //支付成功
                return OnlinePayResult.Get(OnlinePayResultStatus.OK, result.leshua_order_id, string.Empty, "", 0);
            }
            else if (result.status == PayStatus.PAYERROR || result.status == PayStatus.PAYFAIL)
            {
                //支付失败
                return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, string.Empty, "", 0);
            }
            else if (result.status == PayStatus.ORDERED)
            {
                //待支付
                return OnlinePayResult.Get(OnlinePayResultStatus.IsLoop, string.Empty, string.Empty, "", 0);
            }
            // Statuses not listed above fall through to a failure with no message.
            return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, string.Empty, "", 0);
            
        }

        /// <summary>
        /// 取消业务
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        public RMS.DTO.OnlinePayResult Cancel(string outTradeNo)
        {
            // There is no try/catch here, so exceptions from CloseOrder reach the caller.
            CloseOrderResult result = Api.CloseOrder(outTradeNo);

            if(!result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, result.error_msg, "", 0);
            }
            else if(result.status == PayStatus.PAID)
            {
                // Only a PAID status yields OK, carrying the channel order id.
                return OnlinePayResult.Get(OnlinePayResultStatus.OK, result.leshua_order_id, string.Empty, "", 0);
            }

            // Every other status returns SendFailed, still passing error_msg.
            return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, result.error_msg, "", 0);
        }

        /// <summary>
        /// 循环查询
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        public RMS.DTO.OnlinePayResult LoopQuery(string outTradeNo)
        {
            // Repeats BarCodePay's exception and status mapping, so a polled result reads the same
            // way as the one returned at payment time.
            QueryStatusResult result = null;

            try
            {
                result = Api.QueryStatus(outTradeNo);
            }
            catch (Exception e)
            {
                if (e is LeShuaException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, e.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.UnknownResult, string.Empty, e.Message, "", 0);
            }
            if (!result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, result.error_msg, "", 0);
            }
            else if (result.status == PayStatus.PAID)
            {
                //支付成功
                return OnlinePayResult.Get(OnlinePayResultStatus.OK, result.leshua_order_id, string.Empty, "", 0);
            }
            else if (result.status == PayStatus.PAYERROR || result.status == PayStatus.PAYFAIL)
            {
                //支付失败
                return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, string.Empty, "", 0);
            }
            else if (result.status == PayStatus.ORDERED)
            {
                //待支付
                return OnlinePayResult.Get(OnlinePayResultStatus.IsLoop, string.Empty, string.Empty, "", 0);
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, string.Empty, "", 0);
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <param name="outRefundNo"></param>
        /// <param name="refundAmount"></param>
        /// <param name="totalAmount"></param>
        /// <returns></returns>
        public RMS.DTO.OnlinePayResult RefundPay(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {

            // The refund amount is converted to truncated integer cents the same way, so 5.50
            // becomes 550.
            RefundResult result = Api.Refund(outTradeNo, outRefundNo, (int)(refundAmount * 100));

            // Only BusinessSuccessful decides the outcome here; on success the channel refund id
            // is returned, and refund progress is read through RefundPayQuery.
            if (result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.OK, result.leshua_refund_id, string.Empty, "", 0);
            }

            return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, result.error_msg, "", 0);
        }

        /// <summary>
        /// 退款查询
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="outRequestNo"></param>
        /// <returns></returns>
        public RMS.DTO.OnlinePayResult RefundPayQuery(string tradeNo, string outTradeNo, string outRequestNo)
        {
            //需要使用退款时候给渠道的单号
            QueryRefundResult result = Api.QueryRefund(outTradeNo, outRequestNo);

            if (!result.BusinessSuccessful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, result.error_msg, "", 0);
            }
            else if(result.status == PayStatus.PAID || result.status == PayStatus.REFUND)
            {
                // PAID and REFUND both count as a finished refund, while ORDERED and REFUNDING
                // below ask the caller to keep polling.
                return OnlinePayResult.Get(OnlinePayResultStatus.OK, result.leshua_refund_id, string.Empty, "", 0);
            }
            else if (result.status == PayStatus.PAYERROR || result.status == PayStatus.PAYFAIL)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, string.Empty, "", 0);
            }
            else if (result.status == PayStatus.ORDERED || result.status == PayStatus.REFUNDING)
            {
                //退款中
                return OnlinePayResult.Get(OnlinePayResultStatus.IsLoop, string.Empty, string.Empty, "", 0);
            }
            // Any other status is reported as a failure with no message.
            return OnlinePayResult.Get(OnlinePayResultStatus.SendFailed, string.Empty, string.Empty, "", 0);
        }
    }
}
