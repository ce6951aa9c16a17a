/*
 * Sends user account requests, a password change and a login key fetch, to the remote service
 * through the inherited RemoteCall, each tagged with an MD5 hash of the shop key. Each returns the
 * raw reply text, or null when the reply is blank. One shared instance is created lazily behind a
 * lock.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    public class ROMUserProxy : ROMBase
    {
        private static object _instanceLock = new object();
        private static ROMUserProxy _instance = null;

        private ROMUserProxy()
        {
        }

        /// <summary>
        /// ROM用户代理单例
        /// </summary>
        public static ROMUserProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        // Checked again inside the lock so two threads that both saw null create
                        // only one instance.
                        if (_instance == null)
                        {
                            _instance = new ROMUserProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Rom系统修改登录密码
        /// </summary>
        /// <param name="oldPwd">旧密码</param>
        /// <param name="newPwd">新密码</param>
        /// <param name="userId">登录人Id</param>
        public string ChangePassword(string oldPwd, string newPwd, int userId)
        {
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "ChangePassword";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("oldPwd", oldPwd);
            br.Parameters.Add("newPwd", newPwd);
            // The int id is cast to uint, so a negative value wraps; -1 becomes 4294967295.
            br.Parameters.Add("userId", (uint)userId);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string ret = RemoteCall(br, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                return ret;
            }
            return null;
        }

        public string GetUserLoginKey(string userName, string pwd)
        {
            // A new flag is made on each call and used both in the password encryption and in the
            // signature, then sent with them.
            string flag = CommonUtil.GuidToLongID().ToString();
            // Only the encrypted form of the password goes into the request parameters.
            string p = SecurityUtil.EncryptStringByKey(pwd, flag, ShopConfig.Instance.ShopKey);
            // The signature hashes userName, the encrypted password, flag and the raw shop key
            // joined in that order; changing the order or any part gives a different hash.
            string signData = SecurityUtil.ConvertToMD5(userName + p + flag + ShopConfig.Instance.ShopKey);
            BusinessRequest br = new BusinessRequest();
            br.MethodName = "GetUserLoginKey";
            br.Parameters = new Dictionary<string, object>();
            br.Parameters.Add("u", userName);
            br.Parameters.Add("p", p);
            br.Parameters.Add("flag", flag);
            br.Parameters.Add("signData", signData);
            br.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            string ret = RemoteCall(br, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                return ret;
            }
            return null;
        }
    }
}
