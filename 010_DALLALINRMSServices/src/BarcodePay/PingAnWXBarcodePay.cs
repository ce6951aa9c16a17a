/*
 * Carries out barcode payments through PingAnPayApi as an AbstractWxBarcodePay. Paying, cancelling
 * and refund querying behave the same as in PingAnAlipayBarcodePay. The client is built once in
 * the constructor from OpenId and OpenKey and is shared by every method. Refund and a successful
 * status query parse BusinessData.trade_result as JSON to pull out an openid, and they swallow any
 * parse error, which leaves the openid empty. LoopQuery also reads trade_state when the status is
 * Abnormal, and QueryAuthCodeToOpenId resolves a scanned barcode to an openid using PmtTag.
 */
using System;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using PingAnPay;
using PayStatus = PingAnPay.PayStatus;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DALLALIN.RMS.Infrastructure.WxPayAPI;

namespace DALLALIN.RMS.Services.BarcodePay
{
    public class PingAnWXBarcodePay : AbstractWxBarcodePay
    {
        private PingAnPayApi _api;

        private PingAnPayConfig _config;

        public PingAnWXBarcodePay(PingAnPayConfig config) : base()
        {
            _config = config;
            _api = new PingAnPayApi(_config.OpenId, _config.OpenKey);
        }

        public override OnlinePayResult BarCodePay(BarCodePayModel model)
        {
            ApiResponse<PayOrderResult> response = null;
            try
            {
                // As in the Alipay variant, PayAmount and Money are each sent truncated to cents,
                // and the description embeds the shop name.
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
                // A PingAnException maps to NoRetry and any other exception maps to Retry, both
                // carrying ex.Message.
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
            // Abnormal and Paying both map to PayOrOrderSuccess.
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

        public override OnlinePayResult BarCodePayRefund(string outTradeNo, string outRefundNo, decimal refundAmount, decimal totalAmount)
        {
            PayRefundParam param = new PayRefundParam();
            param.out_no = outTradeNo;
            // The refund amount goes in cents by a truncating cast, so 3.999 becomes 399.
            param.refund_amount = (int)(refundAmount * 100);
            param.refund_ord_name = ShopConfig.Instance.ShopName + "-退款";
            param.refund_out_no = outRefundNo;
            param.remark = ShopConfig.Instance.ShopName + "-退款";
            param.shop_pass = _config.ManagerPwd;
            param.tml_token = string.Empty;
            param.trade_account = string.Empty;
            param.trade_no = string.Empty;
            param.trade_result = string.Empty;
            // Exceptions from this request are not caught here.
            ApiResponse<PayRefundResult> resp = _api.PayRefund(param, _config.Secret);
            if (resp.Successful)
            {
                // The openid from trade_result is passed as the third argument of the result. A
                // null or non-object trade_result, or a missing openid key, throws inside the try,
                // and the empty catch leaves openId empty.
                string openId = string.Empty;
                try
                {
                    var res = (JObject)JsonConvert.DeserializeObject(resp.BusinessData.trade_result);
                    openId = res["openid"].ToString();
                }
                catch { }
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, resp.BusinessData.ord_no, openId, "", 0);
            }
            // On failure the result is NoRetry with resp.msg.
            return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, resp.msg, "", 0);
        }

        public override OnlinePayResult LoopQuery(string outTradeNo)
        {
            ApiResponse<PayStatusResult> response = null;
            try
            {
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
                // This is the same openid extraction as in the refund path. Any parse, cast or
                // lookup failure still returns Success with trade_no and an empty openid.
                string openId = string.Empty;
                try
                {
                    var res = (JObject)JsonConvert.DeserializeObject(response.BusinessData.trade_result);
                    openId = res["openid"].ToString();
                }
                catch { }
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, response.BusinessData.trade_no, openId, "", 0);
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
                // For Abnormal, a trade_result such as {"trade_state":"PAYERROR",…} returns
                // NoRetry with trade_state_desc in the second argument. Any other trade_state, or
                // any failure while parsing, keeps PayOrOrderSuccess.
                try
                {
                    var res = (JObject)JsonConvert.DeserializeObject(response.BusinessData.trade_result);
                    var state = res["trade_state"].ToString();
                    if (state == "PAYERROR")
                    {
                        return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, res["trade_state_desc"].ToString(), string.Empty, "", 0);
                    }
                }
                catch { }
                return OnlinePayResult.Get(OnlinePayResultStatus.PayOrOrderSuccess, string.Empty, string.Empty, "", 0);
            }
            return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, string.Empty, "", 0);
        }

        public override OnlinePayResult RefundPayQuery(string outTradeNo, string outRefundNo)
        {
            // This logs a warning and returns Success with a fixed message and no trade number,
            // without making a request.
            LogUtil.Warn("无法查询到退款状态,平安银行接口无此接口!");
            return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, "平安银行不提供退款查询接口", "", 0);
        }

        public override OnlinePayResult Cancel(string outTradeNo)
        {
            // Exceptions from this call are not caught.
            ApiResponse<PayCancelResult> response = _api.PayCancelByOutNo(outTradeNo, _config.Secret);
            if (!response.Successful)
            {
                return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, response.msg, "", 0);
            }

            // Only ord_status Success returns Success, with ord_no. Paying and every other status
            // map to NoRetry.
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

        public override OnlinePayResult QueryAuthCodeToOpenId(string barCode, WxPayAccount account)
        {
            try
            {
                // The api request sits inside the try, so every exception is logged before it is
                // mapped: a PingAnException gives NoRetry and any other exception gives Retry.
                var resp = _api.AuthToOpenId(_config.PmtTag, barCode);
                if (!resp.Successful)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, resp.msg, "", 0);
                }
                // Unlike the other results, the openid is passed as the fourth argument here, and
                // the second and third arguments stay empty.
                return OnlinePayResult.Get(OnlinePayResultStatus.Success, string.Empty, "", resp.BusinessData.openid, 0);
            }
            catch (Exception ex)
            {
                LogUtil.Error("微信扫码获取会员错误", ex);
                if (ex is PingAnException)
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.NoRetry, string.Empty, ex.Message, "", 0);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.Retry, string.Empty, ex.Message, "", 0);
            }
        }
    }
}
