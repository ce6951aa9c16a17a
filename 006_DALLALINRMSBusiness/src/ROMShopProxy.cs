/*
 * Talks to the shop's remote service for shop-level data: registration, shop info, MQTT settings,
 * version checks, password lists, terminal binding and status, data authorization, and uploads of
 * sale-out and order data. Most methods fill a BusinessRequest with a method name and the MD5 of
 * the shop key, then pass it to the inherited RemoteCall. The upload methods instead post byte
 * payloads straight through HttpClientUtil to ApiUrl. GetShopInfo is the hub: it decrypts the
 * reply with a salt plus the raw shop key and caches the result in a static field. It then pushes
 * the result's flags into Consts, dictionary data, marketing image settings, system config and
 * ROMBase.MerchantRealHost.
 */
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 餐厅
    /// </summary>
    public class ROMShopProxy : ROMBase
    {
        /// <summary>
        /// Private, so callers must go through Instance.
        /// </summary>
        private ROMShopProxy()
        {
        }

        private static object _instanceLock = new object();
        private static ROMShopProxy _instance = null;
        public static ROMShopProxy Instance
        {
            get
            {
                // Double-checked creation: the outer test avoids locking once created, and the
                // inner test keeps racing threads from building two instances.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMShopProxy();
                        }

                    }
                }
                return _instance;
            }
        }

        public void SetShopOnlineStatus()
        {
            var serverApiHost = string.Format("{0}/RouterCommon/SetShopOnlineStatus?sc={1}&shopKey={2}",
                BaseUrl.TrimEnd('/'),
                ShopConfig.Instance.ShopCode,
                SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // Empty data and header dictionaries are passed, and the return value is ignored.
            RemoteCall(serverApiHost, new Dictionary<string, string>(), 5, new Dictionary<string, string>(), false);
        }

        /// <summary>
        /// 注册餐厅
        /// </summary>
        /// <param name="shopCode">餐厅编码</param>
        /// <param name="staffSerial">授权员工用户名</param>
        /// <param name="pwd">员工密码</param>
        /// <returns>true:成功</returns>
        public RegisterShopResultDTO RegisterShop(string shopCode, string staffSerial, string pwd)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "RegisterShopV11";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("staffSerial", staffSerial);
            request.Parameters.Add("pwd", pwd);
            var serverApiHost = BaseUrl.TrimEnd('/') + "/" + shopCode + "/app_posapi/api/";
            var response = RemoteCall(request, serverApiHost);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<RegisterShopResultDTO>(response);
            }
            return null;
        }

        /// <summary>
        /// Last shop info fetched by GetShopInfo(int). It is static, so every caller shares it, and
        /// it is written under _instanceLock.
        /// </summary>
        private static RegisterShopResultDTO _shopConfig = null;
        /// <summary>
        /// 获取餐厅信息
        /// </summary>
        /// <param name="fromCache"></param>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        public RegisterShopResultDTO GetShopInfo(bool fromCache = false, int timeOut = 15)
        {
            // Locking the instance serializes calls to this overload, and the network call in
            // GetShopInfo(int) runs while that lock is held. With fromCache false, or before any
            // fetch has succeeded, the server is always asked: GetShopInfo(true) on first use
            // fetches with the default 15.
            lock (this)
            {
                if (fromCache && _shopConfig != null) return _shopConfig;
                return this.GetShopInfo(timeOut);
            }
        }

        /// <summary>
        /// 获取餐厅信息
        /// </summary>
        /// <returns>成功返回餐厅信息，不成功返回空</returns>
        public RegisterShopResultDTO GetShopInfo(int timeout)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetShopInfo20220520";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // Passes the caller's timeout value through to RemoteCall.
            var response = RemoteCall(request, timeout);
            if (!string.IsNullOrWhiteSpace(response))
            {
                // The reply is a JSON object with Salt and Data fields. The key for SqlDesDecrypt
                // is Salt followed by the raw, unhashed shop key, and Data decrypts to the JSON
                // that is then deserialized.
                JObject jData = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(response);
                var sign = SecurityUtil.SqlDesDecrypt(jData["Salt"].ToString() + ShopConfig.Instance.ShopKey, jData["Data"].ToString());
                var resultModel = DeserializeObject<RegisterShopResultDTO>(sign);

                // The cache is replaced only after decryption and deserialization succeed. Every
                // non-blank reply then reapplies the server settings to process-wide state. That
                // includes writing the tranmc system config, but only when the local IsTranmc
                // flag, taken as 1 or 0, differs from the server's Tranmc: local true (1) against
                // server 0 saves "0".
                lock (_instanceLock) { _shopConfig = resultModel; }
                Consts.IsEnabledOem = resultModel.EnableOem;
                Consts.IsGuestShow = resultModel.IsGuestShow;
                Consts.IsInternalOpenGuestShow = resultModel.IsInternalOpenGuestShow;
                Consts.AllowDishManager = resultModel.AllowBaseDataManager;
                // 兼容http
                if (!resultModel.ROMUrl.StartsWith("https://") && resultModel.ROMUrl.StartsWith("http://"))
                {
                    ROMBase.MerchantRealHost = "https://" + resultModel.ROMUrl.Substring("http://".Length);
                }
                else
                {
                    // Any other value, including an https URL, is stored as given.
                    ROMBase.MerchantRealHost = resultModel.ROMUrl;
                }

                //更新餐厅配置列表的启用失效端口配置项
                DictionaryDataBiz.Instance.SetDictionaryItemByKey("EnableKds", resultModel.EnableKds ? "1" : "0", DictionaryDataTypeEnums.System, "");
                //更新餐厅配置列表的启用百度自然语言配置项
                Consts.EnableBaiduDaintinessVoice = resultModel.EnableBaiduDaintinessVoice;
                //更新营销图片地址 
                FileBiz.Instance.SavePMAppMarketingImgUrl(resultModel.PMAppMarketingImgUrl);

                //如果服务端设置是否启用餐厅码与服务器配置不统一，则更新本地配置
                if ((ShopConfig.Instance.IsTranmc ? 1 : 0) != resultModel.Tranmc)
                    SystemBiz.Instance.SaveSystemConfig(new SystemConfigInfo()
                    {
                        Key = "tranmc",
                        Value = resultModel.Tranmc.ToString()
                    });
                
                //金额去零模式
                Consts.EncodeAmt = resultModel.EncodeAmt;

                return resultModel;
            }
            // A blank reply returns null and leaves the cache and all settings as they were.
            return null;
        }

        /// <summary>
        /// 上传版本号信息
        /// </summary>
        /// <param name="MacCode"></param>
        /// <param name="posVersion"></param>
        /// <param name="deviceType"></param>
        public void UploadShopPosVersion(string MacCode = "", string posVersion = "", int deviceType = 1)
        {
            try
            {   
                // Any exception, including one from RemoteCall, is logged and swallowed, so a
                // failed version upload never reaches the caller. The reply is ignored.
                BusinessRequest request = new BusinessRequest();
                request.MethodName = "UploadShopPosVersion";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                request.Parameters.Add("mac", MacCode);
                request.Parameters.Add("posVersion", posVersion);
                request.Parameters.Add("deviceType", deviceType);
                RemoteCall(request, 15);
            }
            catch(Exception ex)
            {
                LogUtil.Error("上传版本号error", ex);
            }
            
        }

        /// <summary>
        /// 获取Mqtt连接参数配置信息
        /// </summary>
        /// <returns></returns>
        public MqttConfigInfoResultDTO GetMqttConfigInfo()
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetMqttConfigInfo";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var response = RemoteCall(request,10);
            if (!string.IsNullOrWhiteSpace(response))
            {
                var jObject = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(response);
                // Uses the same decryption as GetShopInfo: the key is the reply's Salt plus the
                // raw shop key.
                var resultModelString = SecurityUtil.SqlDesDecrypt(jObject["Salt"].ToString() + ShopConfig.Instance.ShopKey, jObject["Data"].ToString());
                return DeserializeObject<MqttConfigInfoResultDTO>(resultModelString);
            }
            return null;
        }

        /// <summary>
        /// 获取POS一体机POS服务版本信息
        /// </summary>
        /// <param name="clientVersion"></param>
        /// <returns></returns>
        public UpgradePackageInfo GetLastPOSServiceVersion(string clientVersion)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetLastPOSServiceVersion";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("clientVersion", clientVersion);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var response = RemoteCall(request, 10);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<UpgradePackageInfo>(response);
            }
            return null;
        }

        /// <summary>
        /// 获取密码列表
        /// </summary>
        /// <returns></returns>
        public List<MerchantPasswordDTO> GetPasswordList()
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetPasswordList";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var response = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<List<MerchantPasswordDTO>>(response);
            }
            // A blank reply yields an empty list, not null, unlike most calls here.
            return new List<MerchantPasswordDTO>();
        }

        /// <summary>
        /// 绑定终端唯一码
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="termType"></param>
        /// <returns></returns>
        public BiTerminalInfo BindUniqueCode(string clientId, TerminalsType termType)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "BindUniqueCode";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("uniqueCode", clientId);
            // The terminal type is sent as the enum's integer in string form, so a member with
            // value 2 goes as "2".
            request.Parameters.Add("terminalType", ((int)termType).ToString());
            request.Parameters.Add("shopId", ShopConfig.Instance.ShopCode);
            request.Parameters.Add("createdOrg", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var response = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<BiTerminalInfo>(response);
            }
            return null;
        }

        /// <summary>
        /// 检查终端是否授权，并告知授权状态
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="termType"></param>
        public void CheckUniqueCodeIsEnable(string clientId, TerminalsType termType)
        {
            try
            {
                BusinessRequest request = new BusinessRequest();
                request.MethodName = "CheckUniqueCodeIsEnable";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("uniqueCode", clientId);
                request.Parameters.Add("terminalType", ((int)termType).ToString());
                request.Parameters.Add("shopId", ShopConfig.Instance.ShopCode);
                request.Parameters.Add("createdOrg", ShopConfig.Instance.ShopOrg);
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

                // Only a non-blank reply updates the stored status. TryConvertUtil.ToBool turns it
                // into a flag, which is saved as 1 or 0 against this unique code and terminal
                // type. An exception is logged, and if it happens before the update the local
                // status stays unchanged.
                var response = RemoteCall(request, true,4);
                if (!string.IsNullOrWhiteSpace(response))
                {
                    var isEnable = TryConvertUtil.ToBool(response);
                    PosComputerBiz.Instance.UpdateTerminalStatusByUniqueCode(clientId, (int)termType, isEnable ? 1 : 0);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("检查终端是否是可以可用状态异常", ex);
            }
        }

        /// <summary>
        /// 获取授权数据
        /// </summary>
        /// <returns></returns>
        public DataAuthorizationResultModel GetDataAuthorization()
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetDataAuthorization";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var response = RemoteCall(request, 15);
            if (!string.IsNullOrWhiteSpace(response))
            {
                return DeserializeObject<DataAuthorizationResultModel>(response);
            }
            return null;
        }
        /// <summary>
        /// 重新上传加菜退菜数据
        /// </summary>
        /// <param name="cookingIds"></param>
        public void UploadCookingSaleoutData(List<int> cookingIds)
        {
            // The id list is serialized to JSON and compressed before posting, so an empty list
            // still sends a compressed "[]".
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(cookingIds);
            var data = CompressUtil.CompressStr(json);
            // The method name is appended directly to ApiUrl, so ApiUrl must already end with its
            // separator. The hashed key is the only query parameter.
            var requestUrl = ApiUrl + "UploadCookingSaleoutData" + "?shopKey=" + SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey);

            // Whatever SendWebRequest returns is ignored.
            HttpClientUtil.Instance.SendWebRequest(requestUrl, data, 10);
        }


        public void UploadDishSaleoutData(byte[] data)
        {
            // The caller supplies prepared payload bytes, which are posted as given.
            var requestUrl = ApiUrl + "UploadSaleoutDataForWindows" + "?shopKey=" + SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey);

            HttpClientUtil.Instance.SendWebRequest(requestUrl, data, 15);
        }


        public void UploadConsumptionData(byte[] data, long consumptionId)
        {
            // The consumption id goes in the cid query parameter alongside the hashed key.
            var requestUrl = string.Format("{0}UploadOrderTableDataForWindows?shopKey={1}&cid={2}", ApiUrl, SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey), consumptionId);

            HttpClientUtil.Instance.SendWebRequest(requestUrl, data, 15);
        }

        /// <summary>
        /// 获取微商城首页url
        /// </summary>
        /// <returns></returns>
        public string GetViMallIndexUrl()
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetViMallIndexUrl";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // Returns the reply string unchanged, which may be blank; callers decide what an empty
            // URL means.
            return RemoteCall(request,5);
        }

        /// <summary>
        /// 获取微商城logo
        /// </summary>
        /// <returns></returns>
        public string GetViMallLogoUrl()
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetViMallLogoUrl";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // Same pattern as GetViMallIndexUrl: the raw reply is returned without parsing.
            return RemoteCall(request, 5);
        }
    }


}
