/*
 * Charges and reverses member card payments through a card-payment HTTP API, sending JSON bodies
 * with a bearer token. Instance creates the single object on first read. Token returns the cached
 * token until it expires; otherwise it posts the configured key and secret to get a new one. Pay
 * and Refund each read Token while building the Authorization header, so a token request can
 * happen just before a payment or reversal. A reply counts as success only when its code is 200;
 * any other reply, and any exception, is logged and rethrown wrapped in a platform error message.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace DALLALIN.RMS.Services.ExternalSystems.Bgxf
{
    /// <summary>
    /// 适用企业一卡通
    /// </summary>
    public class BgxfService
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance.
        /// </summary>
        private static BgxfService _instance;

        /// <summary>
        /// 域名
        /// </summary>
        public const string Domain = "https://card-pay.example";
        

        /// <summary>
        /// 获取Token接口
        /// </summary>
        public const string GetTokenUrl = Domain + "/ailiapi/token?type=api";

        /// <summary>
        /// 会员消费接口
        /// </summary>
        public const string PayUrl = Domain + "/ailiapi/api/postorder";

        /// <summary>
        /// 会员退款接口
        /// </summary>
        public const string RefundUrl = Domain + "/ailiapi/api/reverse";

        public static BgxfService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BgxfService();
                }

                return _instance;
            }
        }
        /// <summary>
        /// Cached token. Token only reuses it while it is non-empty and _tokenExpiredTime is still
        /// in the future.
        /// </summary>
        private string _token;
        private DateTime _tokenExpiredTime = DateTime.Now;

        private BgxfService()
        {

        }

        /// <summary>
        /// If the token request fails, returns nothing, or returns a code other than 200, the
        /// previous _token is returned unchanged. That value may be null or already expired.
        /// </summary>
        public string Token
        {
            get
            {
                if (!string.IsNullOrEmpty(this._token) && this._tokenExpiredTime > DateTime.Now)
                {
                    return this._token;
                }
                dynamic tokenRequest = new
                {
                    key = Infrastructure.ConfigUtil.BgxfCardPaymentSecretId,
                    secret = Infrastructure.ConfigUtil.BgxfCardPaymentSecretKey
                };
                string tokenResponse = Infrastructure.Util.NetUtil.Post(BgxfService.GetTokenUrl, Infrastructure.CommonUtil.ToJSON(tokenRequest), "");
                if (!string.IsNullOrEmpty(tokenResponse))
                {
                    // This template only gives DeserializeAnonymousType the property types to map;
                    // its values are never used.
                    var responseShape = new { code = 0, data = new { token = "", expiresIn = 0 } };
                    dynamic jsonObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(tokenResponse, responseShape);
                    if (jsonObj != null && jsonObj.code == 200)
                    {
                        this._token = jsonObj.data.token;
                        // The expiry is relative to the moment of the fetch. For example,
                        // expiresIn 7200 keeps the token for two hours from now.
                        this._tokenExpiredTime = DateTime.Now.AddSeconds(jsonObj.data.expiresIn);
                    }
                }
                return this._token;
            }
        }

        /// <summary>
        /// 会员消费接口
        /// </summary>
        /// <param name="prepayId"></param>
        /// <param name="payMoney"></param>
        /// <param name="realMoney"></param>
        /// <returns>1.返回空代表失败2.返回非空代表payId。</returns>
        public string Pay(string prepayId, decimal payMoney, out decimal realMoney)
        {
            // realMoney stays 0 unless the platform reports success with data.
            realMoney = 0;
            try
            {
                // If no config entry has the key shop_name, Find returns null. The .Value access
                // then throws, and the catch below wraps that exception.
                string shopName = Business.SystemBiz.Instance.FindSystemConfigList().Find(d => d.Key == "shop_name").Value;

                dynamic data = new
                {
                    cardData = prepayId,
                    commodityName = "POS消费结账",
                    orderTime = Infrastructure.RMSDateTime.Now.ToString(),
                    operatorId = shopName,
                    payMoney = payMoney,
                    supplierCode="",
                    departmentCode = "",
                    taxNumber = "",
                    businessTypeCode = "",
                    contractNo = "",
                    extensions=new List<object>()
                };

                // An empty reply skips parsing entirely, so Pay falls through to return an empty
                // string, which callers treat as failure.
                string result = Infrastructure.Util.NetUtil.Post(BgxfService.PayUrl, Infrastructure.CommonUtil.ToJSON(data), "Authorization:Bearer " + this.Token);

                if (!string.IsNullOrEmpty(result))
                {
                    var obj = new { code = 0, msg = "", data = new BgxfConsumptionPayResult() };
                    dynamic jsonObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, obj);
                    if (jsonObj != null && jsonObj.code == 200 && jsonObj.data != null)
                    {
                        // On success, realMoney gets the platform's benefitsMoney and the return
                        // value is the payId that Refund later needs.
                        realMoney = jsonObj.data.benefitsMoney;
                        return jsonObj.data.payId;
                    }
                    else
                    {
                        // This exception is caught by the handler below, so the caller sees the
                        // platform msg inside the wrapped message.
                        throw new Exception(jsonObj.msg);
                    }
                }
            }
            catch (Exception ex)
            {
                Infrastructure.LogUtil.Error("示例一卡通消费error", ex);
                // Only ex.Message is carried into the new exception; the original exception is
                // logged but not attached as the inner exception.
                throw new Exception("示例一卡通平台消费失败，平台返回错误原因:【" + ex.Message + "】");
            }
            return "";
        }

        /// <summary>
        /// 退款接口
        /// </summary>
        /// <param name="payId">支付ID</param>
        public void Refund(string payId)
        {
            // An empty payId means there is nothing to reverse, so no request is sent.
            if (string.IsNullOrEmpty(payId))
            {
                return;
            }
            try
            {
                string shopName = Business.SystemBiz.Instance.FindSystemConfigList().Find(d => d.Key == "shop_name").Value;
                dynamic jsonObj = new
                {
                    payId,
                    reverseNote = "红冲",
                };

                string result = Infrastructure.Util.NetUtil.Post(BgxfService.RefundUrl, Infrastructure.CommonUtil.ToJSON(jsonObj), "Authorization:Bearer " + this.Token);

                if (!string.IsNullOrEmpty(result))
                {
                    var obj = new { code = 0, msg = "", data = new BgxfConsumptionRefundResult() };
                    dynamic rJsonObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, obj);
                    // Success needs no further action; only a non-200 code throws. An empty reply
                    // also returns without error.
                    if (rJsonObj != null && rJsonObj.code == 200)
                    {

                    }
                    else
                    {
                        throw new Exception(rJsonObj.msg);
                    }
                }
            }
            catch (Exception ex)
            {
                Infrastructure.LogUtil.Error("示例一卡通退款error", ex);
                throw new Exception("示例一卡通平台退款失败，平台返回错误原因:【" + ex.Message + "】");
            }
        }

        #region Internal
        /// <summary>
        /// Property names match the JSON fields of the pay reply. Pay reads only payId and
        /// benefitsMoney.
        /// </summary>
        public class BgxfConsumptionPayResult
        {
            public string payId { get; set; }
            public decimal benefitsMoney { get; set; }
        }

        public class BgxfConsumptionRefundResult
        {
            public string payId { get; set; }
            public string reverseNote { get; set; }
            public DateTime reverseDate { get; set; }
        }
        #endregion
    }
}
