/*
 * Pushes the state of a bill's tables to the Zkong price-tag platform over HTTP, using each table
 * ID as the bar code of a tag item. The single shared instance reads the XML account file once and
 * then keeps both that account and a login token for as long as the process runs. TagUpdate builds
 * one batch body. Post attaches the token from GetToken, which logs in only when no token is
 * cached. If a push is not reported as successful, the token is dropped and the push is repeated
 * once, so a stale token leads to a fresh login. A second failure raises a MessageException for
 * the caller to handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 智控电子价签：把餐台的开台、已支付、未开台状态推送到智控价签平台(餐台ID作为价签商品条码)。
    /// 账号配置在 Data\ExternalSystem\Zkong.config (XML)。
    /// </summary>
    public class ZkongElectronicPriceTagService
    {
        /// <summary>
        /// The account file is looked up as Data\ExternalSystem\Zkong.config under the
        /// application's base directory; see GetAccount.
        /// </summary>
        private const string SETTING_FILE_NAME = "Zkong.config";
        private const string SETTING_FILE_DIR = @"Data\ExternalSystem";

        /// <summary>
        /// 价签状态
        /// </summary>
        public enum TagStaus
        {
            /// <summary>
            /// 未开台(空台、已结账)
            /// </summary>
            NotOpen = 0,

            /// <summary>
            /// 已开台未支付
            /// </summary>
            Open = 1,

            /// <summary>
            /// 已支付
            /// </summary>
            Payed = 2
        }

        /// <summary>
        /// 智控平台账号
        /// </summary>
        public class ZkongAccount
        {
            /// <summary>
            /// 是否启用电子价签
            /// </summary>
            public bool EnableTag { get; set; }

            /// <summary>
            /// 平台地址，如 http://127.0.0.1:8088
            /// </summary>
            public string ApiUrl { get; set; }

            /// <summary>
            /// 登录账号
            /// </summary>
            public string Account { get; set; }

            /// <summary>
            /// 登录密码
            /// </summary>
            public string Password { get; set; }

            /// <summary>
            /// 代理商ID
            /// </summary>
            public long AgencyId { get; set; }

            /// <summary>
            /// 商户ID
            /// </summary>
            public long MerchantId { get; set; }

            /// <summary>
            /// 门店ID
            /// </summary>
            public long StoreId { get; set; }
        }

        /// <summary>
        /// Created once when the type is initialised; the constructor is private, so every caller
        /// shares the cached account and token below.
        /// </summary>
        private static readonly ZkongElectronicPriceTagService _instance = new ZkongElectronicPriceTagService();
        private ZkongAccount _account;
        /// <summary>
        /// Login token sent as the Authorization header; null or empty means the next Post logs in
        /// first, and TagUpdate clears it after a failed push.
        /// </summary>
        private string _token;

        public static ZkongElectronicPriceTagService Instance
        {
            get { return _instance; }
        }

        private ZkongElectronicPriceTagService()
        {
        }

        /// <summary>
        /// 读取账号配置；配置文件不存在时返回未启用的账号
        /// </summary>
        public ZkongAccount GetAccount()
        {
            if (_account == null)
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);
                // A missing file yields a default account with EnableTag false, so TagUpdate does
                // nothing; the result is cached either way, so later edits to the file, or a file
                // added later, are not read.
                _account = File.Exists(filePath) ? SerializerUtil.DeserializeFormFileWithXML<ZkongAccount>(filePath) : new ZkongAccount();
            }
            return _account;
        }

        /// <summary>
        /// 推送账单所用餐台的价签状态，失败时抛出异常(由调用方保留队列项重试)
        /// </summary>
        /// <param name="consumptionId">账单ID</param>
        /// <param name="tableIdList">餐台ID</param>
        /// <param name="tagStatus">价签状态</param>
        public void TagUpdate(long consumptionId, List<int> tableIdList, TagStaus tagStatus)
        {
            var account = GetAccount();
            // Returns quietly, without logging, when the feature is off or no tables are given.
            if (!account.EnableTag || tableIdList == null || tableIdList.Count == 0)
            {
                return;
            }
            // Each table becomes one item: IDs of zero or less are dropped and duplicates merged,
            // the bill ID goes in the title, and the status is sent both as its number and as its
            // name. For tables {3, 3, 0, 7} on bill 15 with Payed, two items result, with bar
            // codes "3" and "7", title "15", and features "2" and "Payed".
            var body = new
            {
                agencyId = account.AgencyId,
                merchantId = account.MerchantId,
                storeId = account.StoreId,
                itemList = tableIdList.Where(o => o > 0).Distinct().Select(o => new
                {
                    barCode = o.ToString(),
                    itemTitle = consumptionId.ToString(),
                    custFeature1 = ((int)tagStatus).ToString(),
                    custFeature2 = tagStatus.ToString()
                }).ToList()
            };
            // All IDs were zero or negative, so there is nothing to send.
            if (body.itemList.Count == 0)
            {
                return;
            }
            // Post may log in first through GetToken, and a failed login throws out of TagUpdate
            // before this check.
            JObject result = Post(account, "/zk/item/batchImportItem", JsonConvert.SerializeObject(body));
            // Failure here is anything IsSuccess rejects, not only an expired token, so any failed
            // first attempt costs one extra login and one repeat of the same body.
            if (!IsSuccess(result))
            {
                // 令牌失效时重新登录后再推送一次
                _token = null;
                result = Post(account, "/zk/item/batchImportItem", JsonConvert.SerializeObject(body));
                if (!IsSuccess(result))
                {
                    // A null result from an empty response gives a message with no server text;
                    // otherwise the server's message field is appended, or nothing if that field
                    // is absent.
                    throw new MessageException("智控电子价签推送失败：" + (result == null ? string.Empty : (string)result["message"]));
                }
            }
            // Logs the table list as it was passed in, before filtering, so zero or repeated IDs
            // appear here even though they were not sent.
            LogUtil.Info(string.Format("智控电子价签推送成功，账单：{0}，餐台：{1}，状态：{2}", consumptionId, string.Join(",", tableIdList), tagStatus));
        }

        private JObject Post(ZkongAccount account, string path, string json)
        {
            // The token is fetched before the request is sent, so a missing token turns into a
            // login call first.
            var headers = new Dictionary<string, string> { { "Authorization", GetToken(account) } };
            string response = NetUtil.SendRequest("POST", account.ApiUrl.TrimEnd('/') + path, null, json, "application/json;charset=utf-8", headers);
            // Blank responses become null, which IsSuccess treats as failure; any other text must
            // be a JSON object or JObject.Parse throws.
            return string.IsNullOrWhiteSpace(response) ? null : JObject.Parse(response);
        }

        private string GetToken(ZkongAccount account)
        {
            // A cached token is reused for every push until TagUpdate clears it.
            if (!string.IsNullOrEmpty(_token))
            {
                return _token;
            }
            // The login body carries the account, the password and a fixed loginType of 3; no
            // Authorization header is sent on this call.
            string json = JsonConvert.SerializeObject(new { account = account.Account, password = account.Password, loginType = 3 });
            string response = NetUtil.SendRequest("POST", account.ApiUrl.TrimEnd('/') + "/zk/user/login", null, json, "application/json;charset=utf-8", null);
            JObject result = string.IsNullOrWhiteSpace(response) ? null : JObject.Parse(response);
            // Login counts as failed unless success is true and data.token is present; the token
            // is stored only after this check, so a failed login leaves _token empty for the next
            // attempt.
            if (!IsSuccess(result) || result["data"] == null || result["data"]["token"] == null)
            {
                throw new MessageException("智控电子价签登录失败：" + (result == null ? string.Empty : (string)result["message"]));
            }
            _token = (string)result["data"]["token"];
            return _token;
        }

        private static bool IsSuccess(JObject result)
        {
            // The success field must be a real JSON boolean set to true; a missing field, a string
            // such as "true", or a null result all count as failure.
            return result != null && result["success"] != null && result["success"].Type == JTokenType.Boolean && (bool)result["success"];
        }
    }
}
