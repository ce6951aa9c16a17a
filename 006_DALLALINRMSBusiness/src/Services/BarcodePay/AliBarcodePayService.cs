/*
 * Runs Alipay barcode charges, order queries and refunds through one gateway client, which the
 * constructor builds from a merchant code, an AES key and a private key. BarCodePay charges a
 * scanned barcode, and LoopQuery maps an order's current state to the same result statuses. In
 * both, gateway exceptions become Failed and any other exception becomes Error. RefundPay sends a
 * refund at most once; after any exception it polls RefundPayQuery with a fixed delay instead of
 * sending the refund again.
 */
using JHFPay;
using DALLALIN.RMS.Common;
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.BarcodePay
{
    public class AliBarcodePayService : AbstractBarCodePay, IPayService
    {
        public string JHFMerchantCode { get { return this.AppId; } }

        /// <summary>
        /// MD5 of the code, AES key and private key joined together, so it changes whenever any of
        /// the three credentials changes.
        /// </summary>
        public string JHFMerchantCodeMd5 { get { return SecurityUtil.ConvertToMD5(AppId + AppAes + AppRsa); } }

        public AliBarcodePayService(string jhfMerchantCode, string jhfAesKey, string jhfPrivateKey)
        {
            // All three credentials must be set before BuildApi, because BuildApi reads them to
            // create Api.
            this.AppId = jhfMerchantCode;
            this.AppAes = jhfAesKey;
            this.AppRsa = jhfPrivateKey;
            BuildApi();
        }

        public async Task<OnlinePayResult> BarCodePay(BarCodePayModel model)
        {
            BarcodePayOrderResult result = null;
            try
            {
                LogUtil.Debug($"开始进行支付宝支付，条码号：{model.BarCode}");
                // The amount is sent in cents and truncated: 12.345 becomes 1234.5, then 1234.
                result = await Api.BarcodePay(
                    model.SerialNum,
                    PayWay.AliPay,
                    (int)(model.PayAmount * 100),
                    string.Empty,
                    $"在 {GetFormatShopName()} 消费扫码付款",
                    model.BarCode);
            }
            catch (Exception ex) //支付异常
            {
                LogUtil.Error($"支付宝支付error，条码号：{model.BarCode}", ex);
                // Exceptions of the gateway's own type are reported as Failed, and any other
                // exception as Error.
                if (!(ex is JHFPayException))
                    return BuildResult(OnlinePayResultStatus.Error, string.Empty, ex.Message);
                return BuildResult(OnlinePayResultStatus.Failed, string.Empty, ex.Message);
            }
            // Success needs both a successful business response and a Success order status, and
            // only then is the gateway order number returned.
            if (result.BusinessSuccessful && result.status == OrderStaus.Success) //支付成功
                return BuildResult(OnlinePayResultStatus.Success, result.order_no, string.Empty);

            // Every unsuccessful business response fails here, so the Wating check below is
            // reached only for successful responses; statuses that match none of the checks also
            // end as Failed.
            if (!result.BusinessSuccessful || result.status == OrderStaus.Failed || result.status == OrderStaus.Closed) //支付失败
                return BuildResult(OnlinePayResultStatus.Failed, string.Empty, $"{result.resp_msg}|{result.result_msg}");

            if (result.status == OrderStaus.Wating) //等待用户支付
                return BuildResult(OnlinePayResultStatus.WaitingPayment, string.Empty, string.Empty);
            return BuildResult(OnlinePayResultStatus.Failed, string.Empty, $"{result.resp_msg}|{result.result_msg}");
        }

        public async Task<OnlinePayResult> LoopQuery(string outTradeNo)
        {
            QueryOrderResult result = null;
            try
            {
                result = await Api.QueryOrder(outTradeNo);
            }
            catch (Exception ex) //支付异常
            {
                LogUtil.Error($"支付宝支付查询error，outTradeNo：{outTradeNo}", ex);
                if (!(ex is JHFPayException))
                    return OnlinePayResult.Get(OnlinePayResultStatus.Error, errMsg: ex.Message);
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, errMsg: ex.Message);
            }
            if (result.BusinessSuccessful && result.status == OrderStaus.Success) //交易成功
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.order_no);
            }
            else
            {
                // Unlike BarCodePay, a Success status counts here even when the business response
                // was unsuccessful, but then no order number is returned.
                if (result.status == OrderStaus.Success) //交易成功
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Success);
                }
                else
                if (result.status == OrderStaus.Failed || result.status == OrderStaus.Closed) //交易失败
                {
                    // When both gateway messages are blank, a fixed message saying the payment
                    // failed or was cancelled replaces a bare "|".
                    return OnlinePayResult.Get(OnlinePayResultStatus.Failed,
                        errMsg: result.resp_msg.IsNullOrWhiteSpace() && result.result_msg.IsNullOrWhiteSpace() ? "支付失败或用户已取消支付" : $"{result.resp_msg}|{result.result_msg}");
                }
                else
                if (result.status == OrderStaus.Wating) //正在支付
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.WaitingPayment);
                }
                else
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Failed, errMsg: $"{result.resp_msg}|{result.result_msg}");
                }
            }
        }

        private async Task<OnlinePayResult> RefundInternal(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            var result = await Api.Refund(
                outTradeNo,
                outRefundNo,
                (int)(refundAmount * 100));
            // A response that is not business-successful returns Failed without throwing, so
            // RefundPay returns it at once and does not retry.
            if (result.BusinessSuccessful)
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.refund_no);
            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, errMsg: $"{result.resp_msg}|{result.result_msg}");
        }

        public async Task<OnlinePayResult> RefundPay(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            var result = OnlinePayResult.Get(OnlinePayResultStatus.Failed, string.Empty, string.Empty);
            var isQuery = false;
            var retryCount = 0;
            do
            {
                try
                {
                    // isQuery becomes true after the first exception and is never reset, so the
                    // refund is sent at most once and every later pass only queries its state by
                    // outRefundNo.
                    if (!isQuery)
                    {
                        result = await RefundInternal(outTradeNo, outRefundNo, refundAmount, totalAmount);
                    }
                    else
                    {
                        result = await RefundPayQuery(outTradeNo, outRefundNo);
                        // Turns an Error or Timeout from the query into an exception, so it is
                        // retried like a call that threw.
                        if (result.Status == OnlinePayResultStatus.Error || result.Status == OnlinePayResultStatus.Timeout)
                            throw new Exception("可能网络错误，尝试重试");
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("退款错误", ex);
                    isQuery = true;
                    retryCount++;
                    // The first wait is 2 s, and every later wait is 1 s.
                    if (retryCount == 1)
                        await Task.Delay(2000);
                    else
                        await Task.Delay(1000);
                }
            } while (retryCount <= 20);
            // The last assigned result keeps its status: the initial Failed if every call threw,
            // or the query's Error or Timeout. Only the message is replaced.
            result.ErrMsg = "可能网络错误，尝试重试";
            return result;
        }

        public async Task<OnlinePayResult> RefundPayQuery(string outTradeNo, string outRequestNo)
        {
            // Looks up the refund by outRequestNo alone; exceptions from this call propagate, and
            // RefundPay catches and retries them.
            var result = await Api.QueryRefundOrder(outRequestNo);

            if (!result.BusinessSuccessful)
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, errMsg: $"{result.resp_msg}|{result.result_msg}");
            // A partial refund also counts as success, and Refunding maps to WaitingPayment.
            if (result.status == OrderStaus.Success || result.status == OrderStaus.PartialRefund) //退款成功
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, result.refund_no);
            if (result.status == OrderStaus.Other) //退款失败
                return OnlinePayResult.Get(OnlinePayResultStatus.Failed, errMsg: $"{result.resp_msg}|{result.result_msg}");
            if (result.status == OrderStaus.Refunding) //退款中
                return OnlinePayResult.Get(OnlinePayResultStatus.WaitingPayment);
            return OnlinePayResult.Get(OnlinePayResultStatus.Failed, errMsg: $"{result.resp_msg}|{result.result_msg}");
        }

        /// <summary>
        /// Only BarCodePay results go through here, so only they carry the merchant code and keys
        /// that made the charge.
        /// </summary>
        private OnlinePayResult BuildResult(OnlinePayResultStatus status, string tradeNo, string errMsg, string remark = "", decimal receiptAmount = 0)
        {
            var result = OnlinePayResult.Get(status, tradeNo, errMsg, remark, receiptAmount);
            result.JHFMerchantCode = this.AppId;
            result.JHFAesKey = this.AppAes;
            result.JHFPrivateKey = this.AppRsa;
            return result;
        }
    }
}
