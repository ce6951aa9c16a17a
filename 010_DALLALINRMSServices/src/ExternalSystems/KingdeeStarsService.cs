/*
 * Talks to a remote accounting open API. It gets an access token, looks up or creates master
 * records by name (units, customers, warehouses, settlement accounts, payment types, materials),
 * and saves sales and outbound orders. Settings load from an XML file into one shared instance
 * reached through Intance; when Enable is set, the account id, group name and app key and secret
 * are replaced from a JSON string from ROMYdBookProxy. The token is fetched by a signed GET on
 * first use of AccessToken and cached on the instance. Every save and lookup posts JSON through
 * Post and reads ids from the reply; on failure it logs, reloads the shared instance and rethrows.
 */
using DALLALIN.RMS.Business.ROM;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 金蝶云星空 openapi
    /// </summary>
    public class KingdeeStarsService
    {
        /// <summary>
        /// This is the cached token, and empty means AccessToken must fetch one. A new instance
        /// made by LoadSetting always starts with it empty.
        /// </summary>
        private string _accessToken = "";

        private const string SETTING_FILE_NAME = "KingdeeStarsOpenApi.config";
        private const string SETTING_FILE_DIR = "Data\\ExternalSystem";

        /// <summary>
        /// 金蝶云星空 授权url
        /// </summary>
        private const string URL_Get_AccessToken = "https://api.kingdee.com/jdyconnector/app_management/kingdee_auth_token?app_key={0}&app_signature={1}";
        /// <summary>
        /// 计量单位 保存url
        /// </summary>
        private const string URL_Save_Unit = "https://api.kingdee.com/jdy/basedata/measure_unit_save?access_token={0}";
        /// <summary>
        /// 计量单位 查询url
        /// </summary>
        private const string URL_Search_Unit = "https://api.kingdee.com/jdy/basedata/measure_unit_list?access_token={0}";
        /// <summary>
        /// 客户 保存url
        /// </summary>
        private const string URL_Save_Customer = "https://api.kingdee.com/jdy/basedata/customer_save?access_token={0}";
        /// <summary>
        /// 客户 查询url
        /// </summary>
        private const string URL_Search_Customer = "https://api.kingdee.com/jdy/basedata/customer_list?access_token={0}";
        /// <summary>
        /// 仓库管理 保存url
        /// </summary>
        private const string URL_Save_Warehouse = "https://api.kingdee.com/jdy/basedata/store_save?access_token={0}";
        /// <summary>
        /// 仓库管理 查询url
        /// </summary>
        private const string URL_Search_Warehouse = "https://api.kingdee.com/jdy/basedata/store_list?access_token={0}";
        /// <summary>
        /// 结算账户 保存url
        /// </summary>
        private const string URL_Save_SettleAccount = "https://api.kingdee.com/jdy/basedata/settlement_account_save?access_token={0}";
        /// <summary>
        /// 结算账户 查询url
        /// </summary>
        private const string URL_Search_SettleAccount = "https://api.kingdee.com/jdy/basedata/settlement_account_list?access_token={0}";
        /// <summary>
        /// 结算方式 保存url
        /// </summary>
        private const string URL_Save_PayType = "https://api.kingdee.com/jdy/basedata/settlement_type_save?access_token={0}";
        /// <summary>
        /// 结算方式 查询url
        /// </summary>
        private const string URL_Search_PayType = "https://api.kingdee.com/jdy/basedata/settlement_type_list?access_token={0}";
        /// <summary>
        /// 物料 保存url
        /// </summary>
        private const string URL_Save_DISH = "https://api.kingdee.com/jdy/basedata/material_save?access_token={0}";
        /// <summary>
        /// 物料 查询url
        /// </summary>
        private const string URL_Search_DISH = "https://api.kingdee.com/jdy/basedata/material_list?access_token={0}";
        /// <summary>
        /// 保存销售订单url
        /// </summary>
        private const string URL_Save_Order = "https://api.kingdee.com/jdy/sal/sal_order_save?access_token={0}";

        /// <summary>
        /// 保存出库单url
        /// </summary>
        private const string URL_Save_OutBound_Order = "https://api.kingdee.com/jdy/sal/sal_outbound_save?access_token={0}";

        #region 属性
        /// <summary>
        /// 是否启用金蝶版
        /// </summary>
        public bool Enable { get; set; }
        /// <summary>
        /// 应用标识
        /// </summary>
        public string ClientId { get; set; }
        /// <summary>
        /// 秘钥
        /// </summary>
        public string ClientSecret { get; set; }
        ///<summary>
        /// 账套应用标识
        /// </summary>
        public string AppKey { get; set; }
        /// <summary>
        /// 账套应用秘钥
        /// </summary>
        public string AppSecret { get; set; }
        /// <summary>
        /// 账套id
        /// </summary>
        public string AccountId { get; set; }
        /// <summary>
        /// 账套名称
        /// </summary>
        public string GroupName { get; set; }
        #endregion

        #region 单例
        /// <summary>
        /// 配置信息实例
        /// </summary>
        private static KingdeeStarsService _intance;
        /// <summary>
        /// Created on first read by LoadSetting. The catch blocks below call LoadSetting again,
        /// which replaces the shared object, so references taken earlier keep their own cached
        /// token and settings.
        /// </summary>
        public static KingdeeStarsService Intance
        {
            get
            {
                if (_intance == null) LoadSetting();
                return _intance;
            }
        }
        /// <summary>
        /// 加载配置信息
        /// </summary>
        private static void LoadSetting()
        {
            // A missing file leaves a default instance with Enable false and null keys; unlike the
            // other config class, nothing is logged.
            var filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SETTING_FILE_DIR, SETTING_FILE_NAME);

            if (!System.IO.File.Exists(filePath))
            {
                _intance = new KingdeeStarsService();
                return;
            }

            _intance = SerializerUtil.DeserializeFormFileWithXML<KingdeeStarsService>(filePath);

            // Book settings are fetched only when enabled. ClientId and ClientSecret come only
            // from the file, since the JSON below never sets them.
            if (_intance.Enable)
            {
                // This returns a JSON string; null or empty leaves the file's values in place.
                var options = ROMYdBookProxy.Instance.GetKingdeeStarsSetting();

                if (!string.IsNullOrEmpty(options))
                {
                    // Template that fixes the JSON shape for deserialization; only the four values
                    // copied below are used by this class.
                    var define = new
                    {
                        accountNo = "",
                        accountId = "",
                        appKey = "",
                        appSecret = "",
                        appStoreName = "",
                        countProportion = "",
                        deskType = "",
                        groupName = "",
                        accountName = "",
                        enableKingdeeStars = 0,
                        enableStockIn = 0
                    };

                    // Malformed JSON throws here, and LoadSetting has no catch, so the exception
                    // reaches whoever triggered the load.
                    var bookInfo = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(options, define);

                    // These override the file's AccountId, GroupName, AppKey and AppSecret. Post
                    // sends the first two as headers, and GetAccessToken signs with the last two.
                    if (bookInfo != null)
                    {
                        _intance.AccountId = bookInfo.accountId;
                        _intance.GroupName = bookInfo.groupName;
                        _intance.AppKey = bookInfo.appKey;
                        _intance.AppSecret = bookInfo.appSecret;
                    }
                }
            }
        }
        #endregion

        private string AccessToken
        {
            get
            {
                // Whitespace counts as missing. If the first fetch fails, settings are reloaded
                // and one more fetch is made; its result is not checked, so the getter can still
                // return an empty string.
                if (string.IsNullOrWhiteSpace(_accessToken))
                {
                    if (!GetAccessToken())
                    {
                        LoadSetting();
                        GetAccessToken();
                    }
                }
                return _accessToken;
            }
        }

        /// <summary>
        /// 获取AccessToken
        /// </summary>
        /// <returns></returns>
        public bool GetAccessToken()
        {
            bool ret = false;
            try
            {
                // The same seconds value is sent as both X-Api-TimeStamp and X-Api-Nonce.
                string timestamp = GetTimeStamp();
                // app_signature is HmacSHA256 with AppKey as the message and AppSecret as the key.
                // Its base64 text of the 64-character hex digest is 88 characters ending in '=='.
                // UrlEncode writes that as '%3d%3d', and the Replace turns it into '%3D%3D'.
                string sign = HttpUtility.UrlEncode(HmacSHA256(this.AppKey, this.AppSecret)).Replace("%3d", "%3D");

                string address = string.Format(URL_Get_AccessToken, this.AppKey, sign);

                // Only X-Api-TimeStamp and X-Api-Nonce are signed, as X-Api-SignHeaders names
                // them, and both must be in this dictionary before Sign reads them by name.
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Content-Type", "application/json;charset=utf-8");
                headers.Add("X-Api-ClientID", this.ClientId);
                headers.Add("X-Api-Auth-Version", "2.0");
                headers.Add("X-Api-TimeStamp", timestamp);
                headers.Add("X-Api-SignHeaders", "X-Api-TimeStamp,X-Api-Nonce");
                headers.Add("X-Api-Nonce", timestamp);

                // This must be added after the other headers because Sign looks them up; the
                // signature covers the full address including its query.
                headers.Add("X-Api-Signature", Sign(address, headers));

                // An empty or null reply leaves ret false and the cached token unchanged.
                string date = NetUtil.SendRequest("GET", address, null, null, "application/json;charset=utf-8", headers);

                if (!string.IsNullOrEmpty(date))
                {
                    // Only data.access_token is kept; code, message, expires and domain are parsed
                    // but not checked.
                    var define = new
                    {
                        code = 0,
                        message = "",
                        data = new
                        {
                            access_token = "",
                            expires = "",
                            domain = ""
                        }
                    };
                    var o = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(date, define);
                    if (o != null)
                    {
                        // If the reply has no data object this line throws, the catch below logs
                        // it, and the method returns false.
                        string token = o.data.access_token;

                        // The token is stored on this instance only; an instance created later by
                        // LoadSetting fetches its own.
                        _accessToken = token;
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including signing and network errors, is logged and reported as
                // false rather than thrown.
                LogUtil.Error("error", ex);
            }
            return ret;
        }

        /// <summary>
        /// 保存实体数据
        /// </summary>
        /// <param name="dishName">商品名称</param>
        /// <param name="unitId">计量单位id</param>
        /// <returns>{"code":0,"data":{"failMessages":[],"successPkIds":[107176807],"successResultRecords":[{"message":"产品不用生产不用采购分录单据类型有值","pkId":107176807,"projectFileldMap":{"number":"a119"},"ysbb":[]}]},"message":"成功","messageKey":"500","version":"2.0"}</returns>
        public long SaveDish(string dishName, long unitId)
        {
            try
            {
                // Creates a material with the given name and base unit id and with is_sale set to
                // 1.
                var define = new
                {
                    name = dishName,
                    baseunit_id = unitId,
                    is_sale = 1
                };

                // Reading AccessToken here may first trigger a token fetch.
                var result = Post(string.Format(URL_Save_DISH, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(define));

                if (!string.IsNullOrWhiteSpace(result))
                {
                    var defineResp = new
                    {
                        data = new
                        {
                            successPkIds = new List<long>()
                        }
                    };

                    var obj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, defineResp);

                    // The first id in successPkIds is the new record's id. An empty list or a
                    // missing data object throws, which the catch logs and rethrows.
                    return obj.data.successPkIds[0];

                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存商品error", ex);
                // Reloading replaces the shared instance, so the next call through Intance starts
                // with no cached token and freshly read settings.
                LoadSetting();
                throw ex;
            }
            // Reached only when the reply is empty or whitespace.
            return 0;
        }
        /// <summary>
        /// Returns the id of the material whose name equals dishName exactly, creating it with
        /// unitId when none matches, or 0 when the search reply has no data.
        /// </summary>
        public long GetDish(string dishName, long unitId)
        {
            try
            {
                return FindOrSave(URL_Search_DISH, dishName, () => SaveDish(dishName,unitId));
            }
            catch (Exception ex)
            {
                LogUtil.Error("查询商品error", ex);
                // A failure inside the nested SaveDish is logged and reloaded there, then logged
                // and reloaded again here before the rethrow.
                LoadSetting();
                throw ex;
            }
        }

        /// <summary>
        /// 保存计量单位
        /// </summary>
        /// <param name="unitName">单位名称</param>
        /// <returns>{"code":0,"data":{"failMessages":[],"successPkIds":[107176807],"successResultRecords":[{"message":"产品不用生产不用采购分录单据类型有值","pkId":107176807,"projectFileldMap":{"number":"a119"},"ysbb":[]}]},"message":"成功","messageKey":"500","version":"2.0"}</returns>
        public long SaveUnit(string unitName)
        {
            try
            {
                // Only the name is sent; the reply is read the same way as in SaveDish.
                var define = new
                {
                    name = unitName
                }; ;

                var result = Post(string.Format(URL_Save_Unit, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(define));

                if (!string.IsNullOrWhiteSpace(result))
                {
                    var defineResp = new
                    {
                        data = new
                        {
                            successPkIds = new List<long>()
                        }
                    };

                    var obj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, defineResp);

                    return obj.data.successPkIds[0];

                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存单位error", ex);
                LoadSetting();
                throw ex;
            }
            return 0;
        }
        public long GetUnitId(string unitName)
        {
            try
            {
                // Units are searched by name first, so repeated calls with one name reuse the same
                // record instead of creating another.
                return FindOrSave(URL_Search_Unit, unitName, () => SaveUnit(unitName));
            }
            catch (Exception ex)
            {
                LogUtil.Error("查询单位error", ex);
                LoadSetting();
                throw ex;
            }
        }

        /// <summary>
        /// 保存客户
        /// </summary>
        /// <param name="customerName">客户名称</param>
        /// <returns>{"code":0,"data":{"failMessages":[],"successPkIds":[107176807],"successResultRecords":[{"message":"产品不用生产不用采购分录单据类型有值","pkId":107176807,"projectFileldMap":{"number":"a119"},"ysbb":[]}]},"message":"成功","messageKey":"500","version":"2.0"}</returns>
        public long SaveCustomer(string customerName)
        {
            try
            {
                var define = new
                {
                    name = customerName
                };

                var result = Post(string.Format(URL_Save_Customer, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(define));

                if (!string.IsNullOrWhiteSpace(result))
                {
                    var defineResp = new
                    {
                        data = new
                        {
                            successPkIds = new List<long>()
                        }
                    };

                    var obj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, defineResp);

                    return obj.data.successPkIds[0];
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存客户error", ex);
                LoadSetting();
                throw ex;
            }
            return 0;
        }

        public long GetCustomerId(string customerName)
        {
            try
            {
                // This is the same find-or-create flow as GetUnitId, against the customer
                // endpoints.
                return FindOrSave(URL_Search_Customer, customerName, () => SaveCustomer(customerName));
            }
            catch (Exception ex)
            {
                LogUtil.Error("查询单位error", ex);
                LoadSetting();
                throw ex;
            }
        }
        /// <summary>
        /// 保存仓库
        /// </summary>
        /// <param name="WarehouseName">仓库名称</param>
        /// <returns>{"code":0,"data":{"failMessages":[],"successPkIds":[107176807],"successResultRecords":[{"message":"产品不用生产不用采购分录单据类型有值","pkId":107176807,"projectFileldMap":{"number":"a119"},"ysbb":[]}]},"message":"成功","messageKey":"500","version":"2.0"}</returns>
        public long SaveWarehouse(string WarehouseName)
        {
            try
            {
                var define = new
                {
                    name = WarehouseName
                };

                var result = Post(string.Format(URL_Save_Warehouse, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(define));

                if (!string.IsNullOrWhiteSpace(result))
                {
                    var defineResp = new
                    {
                        data = new
                        {
                            successPkIds = new List<long>()
                        }
                    };

                    var obj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, defineResp);

                    return obj.data.successPkIds[0];

                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存仓库error", ex);
                LoadSetting();
                throw ex;
            }
            return 0;
        }

        public long GetWarehouseId(string WarehouseName)
        {
            try
            {
                // This is the same find-or-create flow, against the warehouse endpoints.
                return FindOrSave(URL_Search_Warehouse, WarehouseName, () => SaveWarehouse(WarehouseName));
            }
            catch (Exception ex)
            {
                LogUtil.Error("查询仓库error", ex);
                LoadSetting();
                throw ex;
            }
        }

        /// <summary>
        /// 保存结算账户
        /// </summary>
        /// <param name="SettleAccountName">结算账户名称</param>
        /// <param name="accountNumber">账号</param>
        /// <returns>{"code":0,"data":{"failMessages":[],"successPkIds":[107176807],"successResultRecords":[{"message":"产品不用生产不用采购分录单据类型有值","pkId":107176807,"projectFileldMap":{"number":"a119"},"ysbb":[]}]},"message":"成功","messageKey":"500","version":"2.0"}</returns>
        public long SaveSettleAccount(string SettleAccountName, string accountNumber)
        {
            try
            {
                // currency_id is fixed to CNY, and accountNumber is sent as accountnumber.
                var define = new
                {
                    name = SettleAccountName,
                    accountnumber = accountNumber,
                    currency_id = "CNY"
                };

                var result = Post(string.Format(URL_Save_SettleAccount, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(define));

                if (!string.IsNullOrWhiteSpace(result))
                {
                    var defineResp = new
                    {
                        data = new
                        {
                            successPkIds = new List<long>()
                        }
                    };

                    var obj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, defineResp);

                    return obj.data.successPkIds[0];
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存结算账户error", ex);
                LoadSetting();
                throw ex;
            }
            return 0;
        }

        public long GetSettleAccountId(string SettleAccountName, string accountNumber)
        {
            try
            {
                // The lookup matches SettleAccountName only. accountNumber is used only when a new
                // account must be created, so an existing account with that name is returned
                // whatever its number.
                return FindOrSave(URL_Search_SettleAccount, SettleAccountName, () => SaveSettleAccount(SettleAccountName, accountNumber));
            }
            catch (Exception ex)
            {
                LogUtil.Error("查询单位error", ex);
                LoadSetting();
                throw ex;
            }
        }

        /// <summary>
        /// 保存结算方式
        /// </summary>
        /// <param name="PayTypeName">结算方式名称</param>
        /// <returns>{"code":0,"data":{"failMessages":[],"successPkIds":[107176807],"successResultRecords":[{"message":"产品不用生产不用采购分录单据类型有值","pkId":107176807,"projectFileldMap":{"number":"a119"},"ysbb":[]}]},"message":"成功","messageKey":"500","version":"2.0"}</returns>
        public long SavePayType(string PayTypeName)
        {
            try
            {
                var define = new
                {
                    name = PayTypeName
                };

                var result = Post(string.Format(URL_Save_PayType, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(define));

                if (!string.IsNullOrWhiteSpace(result))
                {
                    var defineResp = new
                    {
                        data = new
                        {
                            successPkIds = new List<long>()
                        }
                    };

                    var obj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, defineResp);

                    return obj.data.successPkIds[0];
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存结算方式error", ex);
                LoadSetting();
                throw ex;
            }
            return 0;
        }

        public long GetPayTypeId(string PayTypeName)
        {
            try
            {
                // This is the same find-or-create flow, against the payment-type endpoints.
                return FindOrSave(URL_Search_PayType, PayTypeName, () => SavePayType(PayTypeName));
            }
            catch (Exception ex)
            {
                LogUtil.Error("查询单位error", ex);
                LoadSetting();
                throw ex;
            }
        }

        /// <summary>
        /// Shape of one search row: SearchRows reads every search reply into it, so only id, number
        /// and name are read whatever the record type.
        /// </summary>
        public class unit
        {
            public long id { get; set; }
            public string number { get; set; }
            public string name { get; set; }
        }

        public long SaveOrder(order order)
        {
            try
            {
                // The order is serialized with its property names unchanged, so those names are
                // the JSON field names sent.
                var result = Post(string.Format(URL_Save_Order, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(order));

                if (!string.IsNullOrWhiteSpace(result))
                {
                    var defineResp = new
                    {
                        data = new
                        {
                            successPkIds = new List<long>()
                        }
                    };

                    var obj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, defineResp);

                    // For a sales order, the first successPkIds entry is the saved order's id.
                    return obj.data.successPkIds[0];

                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存销售订单error", ex);
                LoadSetting();
                throw ex;
            }
            return 0;
        }

        public long SaveOutBoundOrder(order order)
        {
            try
            {
                // Takes the same order type as SaveOrder, sends it to the outbound-save endpoint
                // and reads the reply the same way.
                var result = Post(string.Format(URL_Save_OutBound_Order, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(order));

                if (!string.IsNullOrWhiteSpace(result))
                {
                    var defineResp = new
                    {
                        data = new
                        {
                            successPkIds = new List<long>()
                        }
                    };

                    var obj = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(result, defineResp);

                    return obj.data.successPkIds[0];

                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存出库单error", ex);
                LoadSetting();
                throw ex;
            }
            return 0;
        }

        /// <summary>
        /// 计算请求签名
        /// </summary>
        private string Sign(string url, Dictionary<string, string> headers)
        {
            // The method is always GET, matching GetAccessToken, the only caller.
            string method = "GET";
            // Strips the host so only path and query remain: host + '/a/b?k=v' gives '/a/b?k=v',
            // and the cut at '?' below leaves '/a/b'.
            string path = url.Replace("https://api.kingdee.com", "");
            // index is reused below to cut the query out of the same host-stripped URL.
            int index = path.IndexOf("?");
            if (index >= 0)
            {
                path = path.Substring(0, index);
            }
            // UrlEncode escapes '/' as lowercase '%2f', and the Replace upper-cases it, so '/a/b'
            // becomes '%2Fa%2Fb'.
            path = HttpUtility.UrlEncode(path).Replace("%2f", "%2F");

            string query = "";
            var pairs = url.Replace("https://api.kingdee.com", "").Substring(index + 1).Split('&').AsEnumerable().ToList().OrderBy(x => x).ToList();
            var parameters = new SortedDictionary<string, string>();
            foreach (string pair in pairs)
            {
                // Each pair must contain '='; a duplicate key makes SortedDictionary.Add throw.
                int pos = pair.IndexOf('=');
                string key = pair.Substring(0, pos);
                // The value keeps everything after the first '=', so 'a=b=c' gives key 'a' and
                // value 'b=c'.
                string value = pair.Substring(pos + 1, pair.Length - pos - 1);
                parameters.Add(key, value);
            }
            foreach (var item in parameters)
            {
                // Values are encoded a second time, so an escaped '%3D' becomes '%253D'. For
                // example, app_key=K and app_signature=S%3D%3D give
                // 'app_key=K&app_signature=S%253D%253D&'.
                query = query + HttpUtility.UrlEncode(item.Key) + "=" + HttpUtility.UrlEncode(item.Value).Replace("%253d", "%253D") + "&";
            }
            // Drops the trailing '&'; at least one parameter is needed, or the Substring length
            // goes negative.
            query = query.Substring(0, query.Length - 1);

            // Sorting puts 'X-Api-Nonce' before 'X-Api-TimeStamp', and each becomes a line
            // 'lowercased-name:value' ending in a newline.
            var signHeaders = "X-Api-TimeStamp,X-Api-Nonce".Split(',').AsEnumerable().ToList().OrderBy(x => x).ToList();
            string headerText = "";
            foreach (string name in signHeaders)
            {
                // Lookup is by exact header name; a name missing from the dictionary throws
                // KeyNotFoundException.
                headerText = headerText + name.ToLower() + ":" + headers[name] + "\n";
            }

            // The string signed is 'GET', path, query and the header lines joined by newlines (the
            // header lines already end in one), keyed with ClientSecret.
            return HmacSHA256(method + "\n" + path + "\n" + query + "\n" + headerText, ClientSecret);
        }

        /// <summary>
        /// signKey is the message hashed and secret is the HMAC key. The result is base64 of the
        /// lowercase hex digest text, not of the raw digest; hex is ASCII, so Encoding.Default
        /// gives the same bytes on any code page.
        /// </summary>
        private static string HmacSHA256(string signKey, string secret)
        {
            string result = string.Empty;
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                result = ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(signKey)));
                result = Convert.ToBase64String(Encoding.Default.GetBytes(result));
            }
            return result;
        }

        /// <summary>
        /// Writes two lowercase hex digits per byte, so {0x0A, 0xFF} gives '0aff'; null yields an
        /// empty string.
        /// </summary>
        public static string ToHexString(byte[] bytes)
        {
            string hex = string.Empty;
            if (bytes != null)
            {
                StringBuilder builder = new StringBuilder();
                foreach (byte b in bytes)
                {
                    builder.AppendFormat("{0:x2}", b);
                }
                hex = builder.ToString();
            }
            return hex;
        }

        /// <summary>
        /// All data calls go through here. The groupName and accountId headers come from the loaded
        /// settings, so LoadSetting must have filled them for the account to be addressed.
        /// </summary>
        private string Post(string url, string body)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");
            headers.Add("charset", "utf-8");
            headers.Add("groupName", this.GroupName);
            headers.Add("accountId", this.AccountId);
            return NetUtil.SendRequest("POST", url, null, body, "application/json", headers);
        }

        /// <summary>
        /// Searches by name and returns the rows found, or null when the reply is empty or has no
        /// data. One row is asked for first; when the service reports more matches, the search is
        /// sent again with that count as the page size, so every matching row is returned.
        /// </summary>
        private List<unit> SearchRows(string urlFormat, string searchKey)
        {
            var defineResp = new
            {
                data = new
                {
                    total = 0,
                    rows = new List<unit>()
                }
            };

            // The first request asks for one row only, to learn data.total.
            var resultStr = Post(string.Format(urlFormat, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(new { per_page = 1, search_key = searchKey }));
            var result = string.IsNullOrEmpty(resultStr) ? null : Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(resultStr, defineResp);

            // With total 5 the search is repeated with per_page 5, while totals of 0 or 1 keep the
            // first reply.
            if (result != null && result.data != null && result.data.total > 1)
            {
                resultStr = Post(string.Format(urlFormat, this.AccessToken), Newtonsoft.Json.JsonConvert.SerializeObject(new { per_page = result.data.total, search_key = searchKey }));
                // A failed second reply yields null rather than the first reply's rows.
                result = string.IsNullOrEmpty(resultStr) ? null : Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(resultStr, defineResp);
            }

            return result != null && result.data != null ? result.data.rows : null;
        }

        /// <summary>
        /// Looks a name up and saves it when no exact match is found. The match is an exact,
        /// case-sensitive name comparison. The page size is the match count reported by the
        /// service, so every matching row is checked. A non-empty rows list with no exact match
        /// also leads to a new record. Returns 0 when the reply is empty or has no data or rows;
        /// callers must treat 0 as "not resolved".
        /// </summary>
        private long FindOrSave(string urlFormat, string name, Func<long> save)
        {
            var rows = SearchRows(urlFormat, name);

            if (rows != null)
            {
                var value = rows.Find(x => x.name == name);
                if (value != null)
                {
                    return value.id;
                }
                // An empty rows list (total 0) also reaches here and creates the record.
                return save();
            }
            return 0;
        }

        private string GetTimeStamp()
        {
            // Whole seconds since the Unix epoch in UTC, rounded by Convert.ToInt64, so 90.6
            // seconds after the epoch gives '91'.
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }

        /// <summary>
        /// Request body for SaveOrder and SaveOutBoundOrder; material_entity holds the lines and
        /// payment_entry the payments.
        /// </summary>
        public class order
        {
            public long id { get; set; }
            public string billsource { get; set; }
            public DateTime billdate { get; set; }
            public long customerid_id { get; set; }
            public long billstockid_id { get; set; }
            public List<orderdish> material_entity { get; set; }
            public List<orderpayment> payment_entry { get; set; }
            public decimal totalinsamount { get; set; }
            public decimal totalamount { get; set; }
            public string outsidepkid { get; set; }

            public bool ignorewarn { get; set; }
        }

        public class orderdish
        {
            public long materialid_id { get; set; }
            public decimal qty { get; set; }
            public long unit_id { get; set; }
            public decimal price { get; set; }
            public long stockid_id { get; set; }
            public decimal taxprice { get; set; }
            public bool is_free { get; set; }
        }

        public class orderpayment
        {
            public long settleaccountid_id { get; set; }
            public long paytypeid_id { get; set; }
            public decimal paid_amount { get; set; }
        }
    }
}
