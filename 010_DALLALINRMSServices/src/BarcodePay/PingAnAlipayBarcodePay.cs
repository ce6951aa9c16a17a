/*
 * Carries out barcode payments through PingAnPayApi, built once in the constructor from the
 * config's OpenId and OpenKey, and reduces each response to an OnlinePayResult. Paying and status
 * querying share one mapping: Success gives Success with trade_no, PayFail gives NoRetry, Paying
 * and Abnormal give PayOrOrderSuccess, and anything else gives NoRetry. Only those two paths catch
 * exceptions, where a PingAnException means NoRetry and any other exception means Retry. Cancel
 * and refund pass the config's Secret, and refund also sends ManagerPwd as shop_pass. Refund
 * status querying makes no request and reports Success every time.
 */
using System;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using PingAnPay;
using PayStatus = PingAnPay.PayStatus;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public class PingAnAlipayBarcodePay : IAliBarcodePay
    {
        private PingAnPayApi _api;

        /// <summary>
        /// Supplies OpenId and OpenKey for the client, PmtTag for payments, Secret for cancel and
        /// refund, and ManagerPwd for refund.
        /// </summary>
        private PingAnPayConfig _config;

        public PingAnAlipayBarcodePay(PingAnPayConfig config)
        {
            _config = config;
            _api = new PingAnPayApi(_config.OpenId, _config.OpenKey);
        }

        public OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            ApiResponse<PayOrderResult> response = null;
            try
            {
                // Two separate amounts are sent, PayAmount and Money, and each is truncated to
                // cents. For example, 8.50 becomes 850 and 10.00 becomes 1000. The description
                // string embeds the shop name.
                response = _api.PayOrderMerchantScan(
                    model.SerialNum,
                    _config.PmtTag,
                    (int)(model.PayAmount * 100),
                    model.BarCode,
                    ShopConfig.Instance.ShopName,
                    (int)(model.Money * 100), string.Format("在 {0} 消费扫码付款", ShopConfig.Instance.ShopName), string.Empty);
            }
            catch (Exception ex)
            {
                // A PingAnException maps to NoRetry. Any other exception maps to Retry.
                if (ex is PingAnException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, ex.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Retry, string.Empty, ex.Message, "", 0);
            }
            // A failed response returns NoRetry with response.msg before BusinessData is read.
            if (!response.Successful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, response.msg, "", 0);
            }

            if (response.BusinessData.status == PayStatus.Success)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, response.BusinessData.trade_no, string.Empty, "", 0);
            }
            if (response.BusinessData.status == PayStatus.PayFail)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
            }
            // Abnormal and Paying both map to PayOrOrderSuccess with no trade number.
            if (response.BusinessData.status == PayStatus.Abnormal)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.PayOrOrderSuccess, string.Empty, string.Empty, "", 0);
            }
            if (response.BusinessData.status == PayStatus.Paying)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.PayOrOrderSuccess, string.Empty, string.Empty, "", 0);
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
        }

        public OnlinePayResult Cancel(string outTradeNo)
        {
            // Exceptions from this call are not caught.
            ApiResponse<PayCancelResult> response = _api.PayCancelByOutNo(outTradeNo, _config.Secret);
            if (!response.Successful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, response.msg, "", 0);
            }

            // Cancel reads ord_status and returns ord_no on success. Paying maps to NoRetry here,
            // unlike in the pay and query paths.
            if (response.BusinessData.ord_status == PayStatus.Success)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, response.BusinessData.ord_no, string.Empty, "", 0);
            }
            if (response.BusinessData.ord_status == PayStatus.PayFail)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
            }
            if (response.BusinessData.ord_status == PayStatus.Paying)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
        }

        public OnlinePayResult LoopQuery(string outTradeNo)
        {
            ApiResponse<PayStatusResult> response = null;
            try
            {
                // This looks up an existing order by its outTradeNo, using the same status mapping
                // as BarCodePay.
                response = _api.PayStatusByOutNo(outTradeNo);
            }
            catch (Exception ex)
            {
                if (ex is PingAnException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, ex.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Retry, string.Empty, ex.Message, "", 0);
            }
            if (!response.Successful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, response.msg, "", 0);
            }

            if (response.BusinessData.status == PayStatus.Success)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, response.BusinessData.trade_no, string.Empty, "", 0);
            }
            else if (response.BusinessData.status == PayStatus.PayFail)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
            }
            else if (response.BusinessData.status == PayStatus.Paying)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.PayOrOrderSuccess, string.Empty, string.Empty, "", 0);
            }
            else if (response.BusinessData.status == PayStatus.Abnormal)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.PayOrOrderSuccess, string.Empty, string.Empty, "", 0);
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
        }

        public OnlinePayResult RefundPay(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            PayRefundParam param = new PayRefundParam();
            param.out_no = outTradeNo;
            // Converted to cents with a truncating cast. The order name and remark are both the
            // shop name with the same fixed suffix.
            param.refund_amount = (int)(refundAmount * 100);
            param.refund_ord_name = ShopConfig.Instance.ShopName + "-退款";
            param.refund_out_no = outRefundNo;
            param.remark = ShopConfig.Instance.ShopName + "-退款";
            param.shop_pass = _config.ManagerPwd;
            // The remaining fields are sent as empty strings.
            param.tml_token = string.Empty;
            param.trade_account = string.Empty;
            param.trade_no = string.Empty;
            param.trade_result = string.Empty;
            ApiResponse<PayRefundResult> resp = _api.PayRefund(param, _config.Secret);
            // Only the response's Successful flag is checked, and no refund status is read. On
            // failure the result is NoRetry with resp.msg.
            if (resp.Successful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, resp.BusinessData.ord_no, string.Empty, "", 0);
            }
            else
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, resp.msg, "", 0);
            }
        }

        public OnlinePayResult RefundPayQuery(string tradeNo, string outTradeNo, string outRequestNo)
        {
            // This logs a warning and returns Success with a fixed message and no trade number, so
            // callers always see the refund as succeeded.
            LogUtil.Warn("无法查询到退款状态,平安银行接口无此接口!");
            return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, "平安银行不提供退款查询接口", "", 0);
        }
    }
}
