/*
 * Calls a remote service that syncs offline print configuration and issues auth tokens for the
 * current shop and staff member. Each call builds an endpoint from HostUrl, which is chosen once
 * from the region in the shop's ROM URL, and the shop code. It sends the mac and shop-key headers
 * through a fresh FlurlClient that shares one static settings object, and blocks on the result.
 * DisposeResult unwraps the returned {status, data} envelope, and the print-config calls then
 * decode data from Base64 GZip JSON into a result model.
 */
using Flurl.Http;
using Flurl.Http.Configuration;
using Newtonsoft.Json;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using System;
using System.IO;
using System.Text;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public class UISDKApi
    {
        #region 初始化

        /// <summary>
        /// Seconds for WithTimeout on most calls; UploadOffinePrintData uses 30 and
        /// GetAuthTokenCode 5.
        /// </summary>
        private const int RequestTimeout = 20;

        private static object _instanceLock = new object();
        private static UISDKApi _instance = null;

        private static FlurlSerializer jsonSerializer = new FlurlSerializer();

        /// <summary>
        /// Rebuilt on every access, e.g. host H and shop code S give "H/S/api", and each endpoint
        /// name is appended after one more slash.
        /// </summary>
        public string ApiUrl
        {
            get
            {
                return HostUrl + "/" + ShopConfig.Instance.ShopCode + "/api";
            }
        }

        private string hostUrl = string.Empty;
        public string HostUrl
        {
            get
            {
                // Kept once non-empty. The substrings are tested in order, so "bj." or "hb." wins
                // over the later checks. If ROMUrl is blank or matches none, hostUrl stays empty
                // and the next access fetches shop info again.
                if (string.IsNullOrWhiteSpace(hostUrl))
                {
                    lock (this)
                    {
                        var dto = ROMShopProxy.Instance.GetShopInfo(true, 15);
                        if (!string.IsNullOrWhiteSpace(dto.ROMUrl))
                        {
                            if (dto.ROMUrl.Contains("bj.") || dto.ROMUrl.Contains("hb."))
                                hostUrl = "https://hbuisdk.example";
                            else if (dto.ROMUrl.Contains("sz.") || dto.ROMUrl.Contains("hn."))
                                hostUrl = "https://hnuisdk.example";
                            else if (dto.ROMUrl.Contains("hd."))
                                hostUrl = "https://hduisdk.example";
                        }
                    }
                }

                return hostUrl;
            }
        }


        private UISDKApi()
        {

        }

        public static UISDKApi Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new UISDKApi();
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion


        /// <summary>
        /// postData is sent as a url-encoded form field of the same name, with a 30-second timeout.
        /// </summary>
        public OfflinePrintConfigUploadResultVModel UploadOffinePrintData(string postData)
        {
            var url = string.Concat(ApiUrl, "/",  "UploadOffinePrintConfig");

            var result = CreateClientRequest(url).WithHeader("mac", HttpClientUtil.ServiceSigleFlag)
                .WithHeader("shop-key", EncodingShopKey())
                .WithTimeout(30)
                .PostUrlEncodedAsync(new { postData }).ReceiveString().GetAwaiter().GetResult();

            // DisposeResult throws MessageException on status 0, so the decode below runs only for
            // a successful envelope.
            object r = this.DisposeResult(result);

            return RestorePrintConfigSyncVModel(r.ToString());
        }

        public OfflinePrintConfigUploadResultVModel SyncAllPrintConfig()
        {
            var url = string.Concat(ApiUrl, "/", "SyncAllPrintConfig");

            var result = CreateClientRequest(url).WithHeader("mac", HttpClientUtil.ServiceSigleFlag)
                                .WithHeader("shop-key", EncodingShopKey())
                                .WithTimeout(RequestTimeout)
                                .PostAsync().ReceiveString().GetAwaiter().GetResult();

            object r = this.DisposeResult(result);

            return RestorePrintConfigSyncVModel(r.ToString());
        }



        public OfflinePrintConfigUploadResultVModel SyncPrintConfigByType(string typeName)
        {
            LogUtil.Info("准备同步数据:" + typeName);
            var url = string.Concat(ApiUrl, "/", "SyncPrintConfigByType");

            var result = CreateClientRequest(url).WithHeader("mac", HttpClientUtil.ServiceSigleFlag)
                            .WithHeader("shop-key", EncodingShopKey())
                            .WithTimeout(RequestTimeout)
                            .PostUrlEncodedAsync(new { typeName = typeName }).ReceiveString().GetAwaiter().GetResult();

            object r = this.DisposeResult(result);

            LogUtil.Info("同步数据:" + typeName + "完成");

            return RestorePrintConfigSyncVModel(r.ToString());
        }

        /// <summary>
        /// Unlike the other calls, the response body is not passed to DisposeResult; only transport
        /// errors raise here.
        /// </summary>
        public void SePrintConfigSynced(string syncEntityName, string syncedIds)
        {
            var url = string.Concat(ApiUrl, "/", "SePrintConfigSynced");

            var result = CreateClientRequest(url).WithHeader("mac", HttpClientUtil.ServiceSigleFlag)
                .WithHeader("shop-key", EncodingShopKey())
                .WithTimeout(RequestTimeout)
                .PostUrlEncodedAsync(new {syncEntityName = syncEntityName, syncedIds = syncedIds }).ReceiveString().GetAwaiter().GetResult();

        }

        /// <summary>
        /// A timeout of 0 or less falls back to RequestTimeout, e.g. 0 gives 20 seconds; the
        /// default is 8.
        /// </summary>
        public OfflinePrintConfigUploadResultVModel CheckNeedSyncPrintConfig(int timeout = 8)
        {
            var url = string.Concat(ApiUrl, "/", "CheckNeedSyncPrintConfig");

            var result = CreateClientRequest(url).WithHeader("mac", HttpClientUtil.ServiceSigleFlag)
                                .WithHeader("shop-key", EncodingShopKey())
                                .WithTimeout(timeout>0? timeout: RequestTimeout)
                                .PostAsync().ReceiveString().GetAwaiter().GetResult();

            object r = this.DisposeResult(result);

            return RestorePrintConfigSyncVModel(r.ToString());
        }

        #region private method
        /// <summary>
        /// A new client per request shares the static settings, so serializers, factories and the
        /// 100-second default timeout come from MyGlobalFlurlHttpSettings unless WithTimeout
        /// overrides them.
        /// </summary>
        private IFlurlRequest CreateClientRequest(string url)
        {
            FlurlClient client = new FlurlClient();
            client.Settings = setting;
            return client.Request(url);
        }
        private static MyGlobalFlurlHttpSettings setting = new MyGlobalFlurlHttpSettings();
        #endregion

        public string GetAuthTokenCode()
        {
            // Checked before any network call and thrown outside the try, so this message reaches
            // the caller unchanged.
            int staffId = (int)ServiceContext.Current.User.StaffId;
            if (staffId <= 0)
            {
                throw new MessageException("当前登录信息异常！");
            }
            try
            {
                //2	增加权限码	shopCode|staffId|appId|MD5(shopCode|staffId|appId|shopKey)

                var mdfCode = SecurityUtil.ConvertToMD5(string.Format("{0}|{1}|{2}|{3}", ShopConfig.Instance.ShopCode, staffId, 1, ShopConfig.Instance.ShopKey));

                // E.g. shop code S and staff 12 hash "S|12|1|" followed by the shop key, which the
                // server can rebuild from the same fields.
                var url = string.Concat(ApiUrl, "/", "GetAuthTokenCode");
                var result = CreateClientRequest(url).WithHeader("mac", HttpClientUtil.ServiceSigleFlag)
                                .WithHeader("shop-key", EncodingShopKey())
                                .WithTimeout(5).PostUrlEncodedAsync(new
                                {
                                    staffId = staffId,
                                    appId = 1,
                                    mdfCode = mdfCode
                                }).ReceiveString().GetAwaiter().GetResult();
                

                var r = this.DisposeResult(result);
                return r.ToString();
            }
            catch (FlurlHttpTimeoutException)
            {
                // Timeouts become the generic connection message.
                throw new MessageException("无法连接服务器！");
            }
            catch (Exception exp)
            {
                // Other failures keep their own message, including a MessageException from
                // DisposeResult carrying the server's data text; only one wrapping a
                // FlurlHttpException becomes the connection message.
                if (exp.InnerException is FlurlHttpException)
                {
                    throw new MessageException("无法连接服务器！");
                }
                else
                {
                    throw new MessageException(exp.Message);
                }
            }
        }

        /// <summary>
        /// Status 0 means failure and data holds the message, e.g. {"status":0,"data":"x"} throws
        /// MessageException("x"). Any other status returns data unchanged.
        /// </summary>
        private object DisposeResult(string result)
        {
            UISDKResultObject resultObject = JsonConvert.DeserializeObject<UISDKResultObject>(result);
            if (resultObject.status == 0)
            {
                throw new MessageException(resultObject.data.ToString());
            }
            return resultObject.data;
        }

        /// <summary>
        /// data is Base64 text of GZip-compressed UTF-8 JSON; the three layers are removed in that
        /// order before deserializing.
        /// </summary>
        private OfflinePrintConfigUploadResultVModel RestorePrintConfigSyncVModel(string result)
        {
            return JsonConvert.DeserializeObject<OfflinePrintConfigUploadResultVModel>
                    (Encoding.UTF8.GetString(CompressUtil.DecompressByGZip(Convert.FromBase64String(result))));
        }

        /// <summary>
        /// The shop-key header is the MD5 of ShopKey followed directly by ShopCode, with no
        /// separator.
        /// </summary>
        private string EncodingShopKey()
        {
            return SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey + ShopConfig.Instance.ShopCode);
        }

        /// <summary>
        /// JSON envelope that every endpoint here replies with, read by DisposeResult.
        /// </summary>
        public class UISDKResultObject
        {
            public int status
            {
                get;
                set;
            }

            public object data
            {
                get;
                set;
            }
        }
    }

    /// <summary>
    /// Newtonsoft.Json handles both directions; the stream overload disposes its readers, which
    /// also closes the response stream.
    /// </summary>
    public class FlurlSerializer : Flurl.Http.Configuration.ISerializer
    {
        public T Deserialize<T>(string source)
        {
            return JsonConvert.DeserializeObject<T>(source);
        }

        public T Deserialize<T>(Stream stream)
        {
            using (var streamReader = new StreamReader(stream))
            using (var jsonTextReader = new JsonTextReader(streamReader))
            {
                return JsonSerializer.CreateDefault().Deserialize<T>(jsonTextReader);
            }
        }

        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }

    public class MyGlobalFlurlHttpSettings : ClientFlurlHttpSettings
    {
        internal MyGlobalFlurlHttpSettings()
        {
            // Runs ResetDefaults so the object is fully populated before the first request uses
            // it.
            ResetDefaults();
        }

        /// <summary>
        /// This settings object has no parent to fall back to: reading Defaults gives null and
        /// assigning one throws.
        /// </summary>
        public override FlurlHttpSettings Defaults
        {
            get { return null; }
            set { throw new Exception("Global settings cannot be backed by any higher-level defauts."); }
        }

        private IFlurlClientFactory _flurlClientFactory;

        public IFlurlClientFactory FlurlClientFactory
        {
            get { return _flurlClientFactory; }
            set { _flurlClientFactory = value; }
        }

        /// <summary>
        /// The 100-second timeout applies only when a call sets none, and every call in this
        /// document sets its own. Clients are shared per base URL through
        /// PerBaseUrlFlurlClientFactory.
        /// </summary>
        public override void ResetDefaults()
        {
            base.ResetDefaults();
            this.Timeout = TimeSpan.FromSeconds(100);
            this.JsonSerializer = new FlurlSerializer();
            this.UrlEncodedSerializer = new DefaultUrlEncodedSerializer();
            this.FlurlClientFactory = new PerBaseUrlFlurlClientFactory();
            this.HttpClientFactory = new DefaultHttpClientFactory();
        }
    }
}
