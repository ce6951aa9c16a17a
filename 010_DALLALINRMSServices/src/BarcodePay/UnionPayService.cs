/*
 * Signed JSON client for UnionPay transactions. Pay, refund and query each stamp the merchant and
 * terminal codes into the caller's model, serialize it, and sign the body with a timestamp, a
 * nonce and AppKey. The request is then posted with an authorization header and the reply is
 * deserialized. Signing uses GetSHA256_B for the body digest inside GetSHA256_E for the HMAC. A
 * failed post is logged and rethrown as WebException, which callers read as a transport error,
 * while a reply that cannot be decoded throws from outside that handler.
 */
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Text;
using System.Security.Cryptography;
using DALLALIN.RMS.Business;

namespace DALLALIN.RMS.Services.BarcodePay
{
    /// <summary>
    /// 银联服务
    /// </summary>
    public class UnionPayService
    {
        /// <summary>
        /// 银联模块
        /// </summary>
        private static string UnionpayUrl = "https://api-mop.chinaums.com/";

        #region
        public string AppId { get; set; }
        public string AppKey { get; set; }
        public string MerchantCode { get; set; }
        public string TerminalCode { get; set; }
        #endregion

        #region 银联Url
        /// <summary>
        /// The base ends with a slash, so Path.Combine simply appends each relative path to it.
        /// </summary>
        private string PayUrl = System.IO.Path.Combine(UnionpayUrl, "v2/poslink/transaction/pay");
        private string RefundUrl = System.IO.Path.Combine(UnionpayUrl, "v2/poslink/transaction/refund");
        private string QueryUrl = System.IO.Path.Combine(UnionpayUrl, "v2/poslink/transaction/query");
        #endregion

        public UnionPayService(string appId, string appKey, string merchantCode, string terminalCode)
        {
            this.AppId = appId;
            this.AppKey = appKey;
            this.MerchantCode = merchantCode;
            this.TerminalCode = terminalCode;
        }

        /// <summary>
        /// 支付方式请求
        /// </summary>
        /// <param name="model">请求参数</param>
        /// <returns></returns>
        public UnionPayResult UnionPay(UnionPayModel model)
        {
            // These two codes overwrite whatever the caller set, and the passed model itself is
            // changed.
            model.merchantCode = this.MerchantCode;  //商户号
            model.terminalCode = this.TerminalCode;  //终端号

            //需要换成yyyyMMddHHmmss格式，换成标准时间的
            string timestamp = RMSDateTime.Now.ToString("yyyyMMddHHmmss");
            // Format "N" gives 32 hex digits with no hyphens, new for each request, so two
            // requests in the same second still differ.
            string nonce = Guid.NewGuid().ToString("N");


            // This exact string is both hashed into the signature and posted as the body; any
            // change between the two would make the signature fail to match.
            var json = SerializerUtil.SerializeWithJSON(model);
            string SHA256 = GetSHA256_E(timestamp, nonce, json);
            // The same timestamp and nonce that went into the signature are repeated in the
            // header, and the string passed on already begins with "Authorization:".
            string authorization = "Authorization:OPEN-BODY-SIG AppId=\"" + this.AppId + "\", Timestamp=\"" + timestamp + "\", Nonce=\"" + nonce + "\", Signature=\"" + SHA256 + "\"";
            //获取返回值
            string result = string.Empty;
            try
            {
                result = NetUtil.Post(PayUrl, json, authorization);

                LogUtil.Debug("银联支付结果：" + result + ",支付参数:" + json);
            }
            catch (Exception ex)
            {
                LogUtil.Error("银联支付失败", ex);
                // Only the message survives in the new WebException; the original exception and
                // its stack trace are kept only in the log line above.
                throw new System.Net.WebException(ex.Message);
            }
            // Decoding sits outside the try, so a malformed reply raises the serializer's own
            // exception rather than WebException.
            return SerializerUtil.DeserializeWithJSON<UnionPayResult>(result);
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="model">请求参数</param>
        /// <returns></returns>
        public UnionRefundResult UnionRefund(UnionRefundModel model)
        {
            model.merchantCode = this.MerchantCode;  //商户号
            model.terminalCode = this.TerminalCode;  //终端号

            //需要换成yyyyMMddHHmmss格式，换成标准时间的
            string timestamp = RMSDateTime.Now.ToString("yyyyMMddHHmmss");
            string nonce = Guid.NewGuid().ToString("N");


            // Refund follows the same steps as payment, differing only in the endpoint and the
            // result type.
            var json = SerializerUtil.SerializeWithJSON(model);
            string SHA256 = GetSHA256_E(timestamp, nonce, json);
            string authorization = "Authorization:OPEN-BODY-SIG AppId=\"" + this.AppId + "\", Timestamp=\"" + timestamp + "\", Nonce=\"" + nonce + "\", Signature=\"" + SHA256 + "\"";
            //获取返回值
            string result = string.Empty;
            try
            {
                result = NetUtil.Post(RefundUrl, json, authorization);

                LogUtil.Debug("银联退款结果：" + result + ",退款参数:" + json);
            }
            catch (Exception ex)
            {
                LogUtil.Error("银联退款失败", ex);
                throw new System.Net.WebException(ex.Message);
            }
            return SerializerUtil.DeserializeWithJSON<UnionRefundResult>(result);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public UnionQueryResult UnionQuery(UnionQueryModel model)
        {
            model.merchantCode = this.MerchantCode;  //商户号
            model.terminalCode = this.TerminalCode;  //终端号

            //需要换成yyyyMMddHHmmss格式，换成标准时间的
            string timestamp = RMSDateTime.Now.ToString("yyyyMMddHHmmss");
            string nonce = Guid.NewGuid().ToString("N");


            var json = SerializerUtil.SerializeWithJSON(model);
            string SHA256 = GetSHA256_E(timestamp, nonce, json);
            string authorization = "Authorization:OPEN-BODY-SIG AppId=\"" + this.AppId + "\", Timestamp=\"" + timestamp + "\", Nonce=\"" + nonce + "\", Signature=\"" + SHA256 + "\"";
            //获取返回值
            string result = string.Empty;
            try
            {
                // Query repeats the same signing and posting against the query endpoint.
                result = NetUtil.Post(QueryUrl, json, authorization);

                LogUtil.Debug("银联查询结果：" + result + ",查询参数:" + json);
            }
            catch (Exception ex)
            {
                LogUtil.Error("银联查询失败", ex);
                throw new System.Net.WebException(ex.Message);
            }
            return SerializerUtil.DeserializeWithJSON<UnionQueryResult>(result);
        }


        /// <summary>
        /// 获取SHA256_B 
        /// </summary>
        /// <param name="body">传入的Json数据</param>
        /// <returns></returns>
        private string GetSHA256_B(string body)
        {
            string SHA256_B;
            using (SHA256 SHA256 = SHA256Managed.Create())
            {
                var testData = Encoding.UTF8.GetBytes(body);
                var test = SHA256.ComputeHash(testData);
                // BitConverter yields pairs such as "AB-CD-..."; removing the hyphens and lowering
                // the case leaves 64 lowercase hex characters for the 32-byte digest.
                SHA256_B = BitConverter.ToString(test, 0).Replace("-", string.Empty).ToLower();
            }
            return SHA256_B;
        }

        /// <summary>
        /// 获取SHA256_E编码
        /// </summary>
        /// <param name="timestamp">时间戳</param>
        /// <param name="nonce">随机数</param>
        /// <param name="body">传入的Json数据</param>
        /// <returns></returns>
        private string GetSHA256_E(string timestamp, string nonce, string body)
        {
            //通过HMAC-SHA256算法和appkey为共享密钥对上述的URI原相进行计算(其中URI不包含query子串、签名算法为HMAC-SHA256、 入参格式为UTF-8编码）得出应用请求签名。加签算法：
            string _Cipher = AppId + timestamp + nonce + this.GetSHA256_B(body);
            // The signed text is AppId, timestamp, nonce and the body digest joined with no
            // separators, and the HMAC-SHA256 algorithm is obtained here by name.
            var SHA256_E = HMAC.Create("HMACSHA256");
            // The key is AppKey as UTF-8 bytes, so the signature depends on the key as well as on
            // the body.
            SHA256_E.Key = Encoding.UTF8.GetBytes(AppKey);
            // The 32-byte HMAC is returned as Base64, which is 44 characters ending in "=".
            return Convert.ToBase64String(SHA256_E.ComputeHash(Encoding.UTF8.GetBytes(_Cipher)));
        }
    }
}
