/*
 * Sends upgrade calls to a remote upgrade service over HTTP. Each public method puts its arguments
 * into a string dictionary and calls Request, which appends the action name to a base address
 * built from the configured domain and the shop code, adds an MD5 of the shop key, logs the
 * address and sends the request. The base address is fixed when the class is first used, so
 * settings changed later are not picked up.
 */
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Configuration;
using static DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 升级请求业务类
    /// </summary>
    public static class UpgradeRequest
    {
        /// <summary>
        /// Uses the upgrade_domain app setting when it is not blank, otherwise a built-in default;
        /// it is read only once, by the static initializer.
        /// </summary>
        private static string _upgradeDomain = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["upgrade_domain"]) ? "http://upgrade.vendor.example" : ConfigurationManager.AppSettings["upgrade_domain"];


        /// <summary>
        /// Trailing slashes are trimmed from the domain so the path has a single separator, and
        /// ShopConfig.Instance.ShopCode must be available when the class is first touched. Example:
        /// a domain ending in a slash with shop code S01 gives {domain}/S01/Upgrade, and Request
        /// then appends /UploadBillLog.
        /// </summary>
        private static string _callUrl = $"{_upgradeDomain.TrimEnd('/')}/{ShopConfig.Instance.ShopCode}/{"Upgrade"}";

        /// <summary>
        /// 升级调用统一入口
        /// </summary>
        private static ActionResult Request(string action, Dictionary<string, string> content, int timeOut = 15, bool isPost = true)
        {
            var callUrl = _callUrl + "/" + action;
            // The caller's dictionary is changed in place, and a shopKey entry it already holds is
            // kept.
            if (!content.ContainsKey("shopKey"))
            {
                content.Add("shopKey", GetMD5ShopKey());
            }
            LogUtil.Debug("请求地址：" + callUrl);
            return HttpClientUtil.Instance.SendByWebRequest(callUrl, content, timeOut, isPost);
        }


        public static void UploadBillLog(string logText)
        {
            string action = "UploadBillLog";
            var dic = new Dictionary<string, string>();
            dic.Add("logText", logText);
            // Uses a timeout of 60 instead of the default 15; the returned ActionResult is
            // discarded, so callers learn of a failure only if sending throws.
            Request(action, dic, 60, true);
        }

        /// <summary>
        /// 更新云端升级单状态
        /// </summary>
        public static void UpdateBillStatus(int billId, int status, int upgradeUserId)
        {
            string action = "UpdateBillStatus";
            var dic = new Dictionary<string, string>();
            dic.Add("billId", billId.ToString());
            dic.Add("status", status.ToString());
            dic.Add("upgradeUserId", upgradeUserId.ToString());
            Request(action, dic, 15, true);
        }


        /// <summary>
        /// 获取MD5加密后的门店秘钥
        /// </summary>
        /// <returns></returns>
        private static string GetMD5ShopKey()
        {
            // Only the hash of the configured shop key goes into the request, never the key
            // itself.
            return SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey);
        }
    }
}
