/*
 * Charges and refunds a member's stored balance on a member-card HTTP API, using form-posted
 * parameters signed with MD5. QueryBalance looks a member up and returns the balance and openid.
 * Pay calls QueryBalance first and rejects unknown members or an insufficient balance before
 * posting a negative amount. Refund also queries the member first, then posts a positive amount to
 * the same endpoint. Every request gets a sign field computed by Sign from the other parameters
 * plus the app secret. Failures are logged and rethrown wrapped in a platform error message. Pay
 * signals success by returning an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace DALLALIN.RMS.Services.ExternalSystems.MMY
{
    /// <summary>
    /// 适用淼迈云一卡通
    /// </summary>
    public class MmyService
    {
        /// <summary>
        /// Backing field for Instance; it is created on the first read.
        /// </summary>
        private static MmyService _instance;

        /// <summary>
        /// 淼迈云域名
        /// </summary>
        public const string Domain = "http://cash.member-card.example:9281";
        /// <summary>
        /// 查询会员信息接口
        /// </summary>
        public const string QueryUrl = Domain + "/api_v2/member/get_member_info";
        /// <summary>
        /// 会员消费接口
        /// </summary>
        public const string PayUrl = Domain + "/api_v2/member/set_member_money";
        /// <summary>
        /// 会员退款接口
        /// </summary>
        public const string RefundUrl = Domain + "/api_v2/member/set_member_money";

        public static MmyService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MmyService();
                }

                return _instance;
            }
        }

        private MmyService()
        {

        }

        /// <summary>
        /// Posts appid and code as the mobile field. When status is y and the list is non-empty,
        /// the first member supplies balance and openid. A status of n throws with the platform's
        /// info, and any other reply throws a generic error. An empty reply leaves balance at 0 and
        /// openid empty, which Pay and Refund then report as member not found.
        /// </summary>
        private void QueryBalance(string code, out decimal balance, out string openid)
        {
            balance = 0;
            openid = "";
            try
            {
                string appid = Infrastructure.ConfigUtil.MMYCardPaymentAppid;
                string stores_id = Infrastructure.ConfigUtil.MMYCardPaymentStoresId;
                string appSecret = Infrastructure.ConfigUtil.MMYCardPaymentAppSecret;

                var param = new Dictionary<string, string>();
                param.Add("appid", appid);
                param.Add("mobile", code);

                // The sign is computed before sign itself is added, so it covers only the other
                // parameters.
                string sign = this.Sign(param, appSecret);
                param.Add("sign", sign);

                string strResult = "";
                strResult = Infrastructure.Util.NetUtil.SendPOST(QueryUrl, param.ToParamString());

                if (!string.IsNullOrEmpty(strResult))
                {
                    var obj = new { status = "", info = "", list = new List<MMYGetMemberResult>() };
                    var jsonObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(strResult, obj);
                    if (jsonObj != null && jsonObj.status == "y" && jsonObj.list != null && jsonObj.list.Count > 0)
                    {
                        string info = ConvertUnicodeToChinese(jsonObj.info);
                        // If several members match, only the first one is used.
                        var result = jsonObj.list.First<MMYGetMemberResult>();
                        balance = result.money_sum;
                        openid = result.openid;
                    }
                    else
                    {
                        if (jsonObj != null && jsonObj.status == "n")
                        {
                            string info = ConvertUnicodeToChinese(jsonObj.info);
                            throw new Exception(info);
                        }
                        else
                        {
                            throw new Exception("返回值异常");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Infrastructure.LogUtil.Error("淼迈云一卡通消费error", ex);
                // When called from Pay or Refund, this wrapped exception is caught there and
                // wrapped a second time.
                throw new Exception("淼迈云一卡通平台消费失败，平台返回错误原因:【" + ex.Message + "】");
            }
        }

        /// <summary>
        /// 会员消费接口
        /// </summary>
        /// <param name="code"></param>
        /// <param name="payMoney"></param>
        /// <param name="openId"></param>
        /// <returns>1.返回空代表成功2.返回非空代表失败。</returns>
        public string Pay(string code, decimal payMoney, out string openId)
        {
            openId = "";
            try
            {
                decimal balance = 0;
                this.QueryBalance(code, out balance, out openId);
                // An empty openId means either no member was found or the query reply was empty.
                if (string.IsNullOrEmpty(openId))
                {
                    throw new Exception("找不到会员!");
                }
                // For example, a balance of 50 with payMoney 80 throws, and the message shows 50
                // as the usable balance.
                if (balance < payMoney)
                {
                    string message = string.Format("会员余额不足，无法付款！当前可用余额为{0}!", balance);
                    throw new Exception(message);
                }
                string appid = Infrastructure.ConfigUtil.MMYCardPaymentAppid;
                string stores_id = Infrastructure.ConfigUtil.MMYCardPaymentStoresId;
                string appSecret = Infrastructure.ConfigUtil.MMYCardPaymentAppSecret;

                var param = new Dictionary<string, string>();
                param.Add("appid", appid);
                param.Add("member_mark", openId);
                // The amount is always sent as negative for a charge, whatever sign payMoney has.
                // For example, 12.5 is sent as -12.5.
                param.Add("money", (Math.Abs(payMoney) * -1).ToString());
                param.Add("stores_id", stores_id);

                string sign = this.Sign(param, appSecret);
                param.Add("sign", sign);


                string strResult = "";
                strResult = Infrastructure.Util.NetUtil.SendPOST(PayUrl, param.ToParamString());

                if (!string.IsNullOrEmpty(strResult))
                {
                    var obj = new { status = "", info = "" };
                    dynamic jsonObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(strResult, obj);
                    if (jsonObj != null)
                    {
                        // Status y returns an empty string, meaning success. Any other status
                        // leaves this block and reaches the final return of the 系统异常 text. An
                        // empty reply reaches that return too.
                        if (jsonObj.status == "y")
                        {
                            return "";
                        }
                        else
                        {
                            string info = ConvertUnicodeToChinese(jsonObj.info);
                        }
                    }
                    else
                    {
                        return "系统返回值异常";
                    }
                }
            }
            catch (Exception ex)
            {
                Infrastructure.LogUtil.Error("淼迈云一卡通消费error", ex);
                throw new Exception("淼迈云一卡通平台消费失败，平台返回错误原因:【" + ex.Message + "】");
            }
            return "系统异常";
        }

        /// <summary>
        /// 会员退款接口
        /// </summary>
        /// <param name="openId">会员标识</param>
        /// <param name="refundMoney">退款金额</param>
        public void Refund(string openId, decimal refundMoney)
        {
            if (string.IsNullOrEmpty(openId))
            {
                return;
            }
            try
            {
                decimal balance = 0;
                // The member is looked up again, and the returned openid replaces openId for the
                // request. The balance is not checked for a refund.
                this.QueryBalance(openId, out balance, out openId);
                if (string.IsNullOrEmpty(openId))
                {
                    throw new Exception("找不到会员!");
                }
                string appid = Infrastructure.ConfigUtil.MMYCardPaymentAppid;
                string stores_id = Infrastructure.ConfigUtil.MMYCardPaymentStoresId;
                string appSecret = Infrastructure.ConfigUtil.MMYCardPaymentAppSecret;

                var param = new Dictionary<string, string>();
                param.Add("appid", appid);
                param.Add("member_mark", openId);
                // RefundUrl is the same address as PayUrl. This request differs from Pay's only by
                // sending a positive amount; for example, -12.5 is sent as 12.5.
                param.Add("money", Math.Abs(refundMoney).ToString());
                param.Add("stores_id", stores_id);

                string sign = this.Sign(param, appSecret);
                param.Add("sign", sign);


                string strResult = "";
                strResult = Infrastructure.Util.NetUtil.SendPOST(RefundUrl, param.ToParamString());

                if (!string.IsNullOrEmpty(strResult))
                {
                    var obj = new { status = "", info = "" };
                    dynamic jsonObj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(strResult, obj);
                    if (jsonObj != null)
                    {
                        // Success needs no further action; any other status throws with the
                        // platform's info.
                        if (jsonObj.status == "y")
                        {

                        }
                        else
                        {
                            string info = ConvertUnicodeToChinese(jsonObj.info);
                            throw new Exception(info);
                        }
                    }
                    else
                    {
                        throw new Exception("系统返回值异常");
                    }
                }
            }
            catch (Exception ex)
            {
                Infrastructure.LogUtil.Error("淼迈云一卡通退款error", ex);
                throw new Exception("淼迈云一卡通平台退款失败，平台返回错误原因:【" + ex.Message + "】");
            }
        }

        /// <summary>
        /// Joins the parameters as key=value pairs separated by &amp;, in the dictionary's
        /// enumeration order without sorting. It then appends the secret and hashes the result. For
        /// example, appid=a1 and mobile=m1 with secret s hash the text appid=a1&amp;mobile=m1s. A
        /// null or empty dictionary gives an empty sign.
        /// </summary>
        private string Sign(Dictionary<string, string> param, string appSecret)
        {
            if (param != null && param.Count > 0)
            {
                string temp = "";
                var keys = param.Keys;
                foreach (string key in keys)
                {
                    string value = param[key];
                    temp += key + "=" + value + "&";
                }

                // Drops the trailing &; at least one pair exists here, so the length is never
                // zero.
                temp = temp.Substring(0, temp.Length - 1);
                temp += appSecret;
                temp = MD5Encrypt(temp);
                temp = temp.ToUpper();
                return temp;
            }

            return "";
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the text and formats each of the 16 hash bytes with X2. The
        /// result is a 32-character uppercase hex string.
        /// </summary>
        private string MD5Encrypt(string strText)
        {
            string strEncrypt = "";

            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(strText);
            byte[] hash = md5.ComputeHash(inputBytes);

            for (int i = 0; i < hash.Length; i++)
            {
                strEncrypt += hash[i].ToString("X2");
            }

            return strEncrypt;
        }

        #region 工具类
        /// <summary>
        /// Encodes the string to UTF-16 bytes and decodes them back with the same encoding.
        /// </summary>
        private static string ConvertUnicodeToChinese(string unicodeStr)
        {
            byte[] bts = Encoding.Unicode.GetBytes(unicodeStr);
            return Encoding.Unicode.GetString(bts);
        }
        #endregion

        #region Internal
        /// <summary>
        /// Property names match the JSON of each member entry; QueryBalance reads only openid and
        /// money_sum.
        /// </summary>
        public class MMYGetMemberResult
        {
            public string openid { get; set; }
            public string status { get; set; }

            public string name { get; set; }

            public string mobile { get; set; }

            public decimal money_sum { get; set; }
        }
        #endregion
    }
}
