/*
 * Sends liquor-storage messages and verifications through the shop's remote service. It covers SMS
 * when wine is stored or taken, expiry reminders, a fetch verification code, and checking a code a
 * customer enters. Each method builds a BusinessRequest carrying the MD5 of the shop key and calls
 * the inherited RemoteCall. The verification-code sender also signs its fields with a nonce and
 * the raw shop key. Only the expiry reminder and the code check interpret the reply, each by
 * comparing it with a fixed string.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    public class ROMStoreWineProxy : ROMBase
    {
        /// <summary>
        /// Private, so the only instance comes from Instance.
        /// </summary>
        private ROMStoreWineProxy()
        {
        }

        private static object _instanceLock = new object();
        private static ROMStoreWineProxy _instance = null;
        public static ROMStoreWineProxy Instance
        {
            get
            {
                // The outer check avoids the lock after creation; the inner check stops two
                // threads from each creating an instance.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMStoreWineProxy();
                        }

                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 酒水寄存后，发送短信通知
        /// </summary>
        public void SendStoreWineSms(string name, string phone, string storeNo, string storeInfo, string storeArea, string expireDate)
        {
            var request = new BusinessRequest();
            request.MethodName = "SendStoreWineSms";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("name", name);
            request.Parameters.Add("phone", phone);
            request.Parameters.Add("storeNo", storeNo);
            request.Parameters.Add("storeInfo", storeInfo);
            request.Parameters.Add("storeArea", storeArea);
            request.Parameters.Add("expireDate", expireDate);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过

            // The reply is ignored, so the caller gets no result from the store-time SMS.
            RemoteCall(request, 5, true);
        }

        /// <summary>
        /// 取酒后，发送短信通知
        /// </summary>
        /// <returns></returns>
        public void SendTakeWineSms(string name, string phone, string takeNo, string takeInfo, string storeArea)
        {
            var request = new BusinessRequest();
            request.MethodName = "SendTakeWineSms";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("name", name);
            request.Parameters.Add("phone", phone);
            request.Parameters.Add("takeNo", takeNo);
            request.Parameters.Add("takeInfo", takeInfo);
            request.Parameters.Add("storeArea", storeArea);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过

            // Same pattern as SendStoreWineSms, with take-side fields and no expiry date.
            RemoteCall(request, 5, true);
        }

        /// <summary>
        /// 寄存后，发送短信通知
        /// </summary>
        /// <param name="name"></param>
        /// <param name="phone"></param>
        /// <param name="saveNo"></param>
        /// <param name="wineNum"></param>
        /// <param name="createdOn"></param>
        /// <param name="expiredTime"></param>
        public bool SendStoreWineExpiredRemindSms(string name, string phone, string saveNo, int wineNum, string createdOn, string expiredTime)
        {
            var request = new BusinessRequest();
            request.MethodName = "SendStoreWineExpiredRemindSms";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("name", name);
            request.Parameters.Add("phone", phone);
            request.Parameters.Add("saveNo", saveNo);
            request.Parameters.Add("wineNum", wineNum);
            request.Parameters.Add("createdOn", createdOn);
            request.Parameters.Add("expiredTime", expiredTime);

            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var reponse = RemoteCall(request, 5, true);
            // Success means the reply equals "ok" exactly, case included; any other text, or null,
            // gives false.
            if ((string)reponse == "ok")
                return true;
            return false;
        }


        public void SendFetchWineVerifyCode(string username, string mobile, string content)
        {
            var request = new BusinessRequest();
            request.MethodName = "SendFetchWineVerifyCode";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("username", username);
            request.Parameters.Add("mobile", mobile);
            request.Parameters.Add("content", content);
            //nunce
            var nunce = CommonUtil.GuidToLongID();
            // The digest input is username, mobile, content, nonce and the raw shop key joined in
            // that order. With "a", "1", "c" and nonce 42, "a1c42" plus the key is hashed.
            // Reordering or changing any field changes signData, and the raw key itself is never
            // sent.
            string signData = username + mobile + content + nunce.ToString() + ShopConfig.Instance.ShopKey;
            signData = SecurityUtil.ConvertToMD5(signData);

            request.Parameters.Add("flag", nunce.ToString());
            request.Parameters.Add("signData", signData);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过
            RemoteCall(request, 30, true);
        }

        public bool ValidFetchWineCode(string mobile, string code)
        {
            // A blank mobile or code returns false without any remote call.
            if (string.IsNullOrWhiteSpace(code) || string.IsNullOrWhiteSpace(mobile))
            {
                return false;
            }

            var request = new BusinessRequest();
            request.MethodName = "ValidFetchWineCode";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("mobile", mobile);
            request.Parameters.Add("code", code);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey)); //假如商户秘钥不正确，服务端验签不通过

            var reponse = (string)RemoteCall(request, 30, false);
            // Only a reply exactly equal to the literal "sucess" counts as valid; any other text,
            // or blank, returns false.
            if (!string.IsNullOrWhiteSpace(reponse) && (reponse == "sucess"))
            {
                return true;
            }
            return false;
        }
    }
}
