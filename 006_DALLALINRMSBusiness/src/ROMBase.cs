/*
 * Sends requests from the POS to a remote ROM service and handles a few ROM-specific data calls.
 * ROMBase builds the API base URLs from app settings, a static merchant host and the shop code.
 * Its RemoteCall overloads turn a BusinessRequest or dictionary into a query string or form body,
 * add operator and optional shopcode headers, and log the request with shopKey masked. Every path
 * ends in the byte[] overload, which sends through HttpClientUtil and turns transport failures
 * into BusinessException. ROMBaseDataProxy is a singleton subclass that fetches base-data tables,
 * the ROM server time and OEM settings using an MD5 of the shop key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Runtime.Caching;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using System.IO;
using System.Configuration;
using Evt.Framework.Common;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;
using static DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Business
{
    public abstract class ROMBase
    {
        /// <summary>
        /// Default timeout used whenever a caller gives none or gives a value not above zero; it is
        /// passed as-is to HttpClientUtil.
        /// </summary>
        protected const int _timeOut = 15;
        /// <summary>
        /// Static and shared by every ROMBase subclass; when non-empty it takes precedence over
        /// BaseUrl in ApiUrl and WctApiUrl, but not over the romApiUrl setting.
        /// </summary>
        public static string MerchantRealHost = string.Empty;//商户ROM真实域名地址
        public ROMBase()
        {

        }

        public string BaseUrl
        {
            get
            {
                string protocol = ConfigurationManager.AppSettings["apiUrl"] ?? "https://rom.example";

                if ((ConfigurationManager.AppSettings["UseSSL"] ?? "0") == "1")
                {
                    protocol = protocol.Replace("http://", "https://");
                }
                return protocol;
            }
        }
        public static bool EnableSSL
        {
            get
            {
                return (ConfigurationManager.AppSettings["UseSSL"] ?? "0") == "1";
            }
        }

        public string ApiUrl
        {
            get
            {
                string apiUrl = string.Empty;
                // Precedence is the romApiUrl setting, then MerchantRealHost, then BaseUrl, and
                // each source puts the shop code at a different place. For example, with shop code
                // S1, romApiUrl "base/" yields "base/S1/api/", while BaseUrl "base" yields
                // "base/S1/app_posapi/api/".
                string romApiUrl = ConfigurationManager.AppSettings["romApiUrl"] ?? "";

                if (!string.IsNullOrWhiteSpace(romApiUrl))
                {
                    return (romApiUrl.TrimEnd('/') + "/" + ShopConfig.Instance.ShopCode + "/api/");
                }

                if (!string.IsNullOrWhiteSpace(ROMBase.MerchantRealHost))
                {
                    apiUrl = ROMBase.MerchantRealHost.TrimEnd('/') + "/app_posapi/" + ShopConfig.Instance.ShopCode + "/api/";
                }
                else
                {
                    apiUrl = BaseUrl.TrimEnd('/') + "/" + ShopConfig.Instance.ShopCode + "/app_posapi/api/";
                }
                return apiUrl;
            }
        }
        public string WctApiUrl
        {
            get
            {
                string apiUrl = string.Empty;
                // Same precedence as ApiUrl, ending in "/WctApi/" instead of "/api/".
                string romApiUrl = ConfigurationManager.AppSettings["romApiUrl"] ?? "";
                if (!string.IsNullOrWhiteSpace(romApiUrl))
                {
                    return (romApiUrl.TrimEnd('/') + "/" + ShopConfig.Instance.ShopCode + "/WctApi/");
                }
                if (!string.IsNullOrWhiteSpace(ROMBase.MerchantRealHost))
                {
                    apiUrl = ROMBase.MerchantRealHost.TrimEnd('/') + "/app_posapi/" + ShopConfig.Instance.ShopCode + "/WctApi/";
                }
                else
                {
                    apiUrl = BaseUrl.TrimEnd('/') + "/" + ShopConfig.Instance.ShopCode + "/app_posapi/WctApi/";
                }
                return apiUrl;
            }
        }

        public string GetRequestUrl(string action, string queryString)
        {
            return ApiUrl + action + "?" + queryString;
        }

        public string GetWCTRequestUrl(string action, string queryString)
        {
            return WctApiUrl.TrimEnd('/') + "/"+action + "?" + queryString;
        }

        protected string RemoteCallWCT(BusinessRequest request)
        {

            // The request parameters always travel in the query string here. BuildContent(null)
            // returns an empty dictionary rather than null, so isPost is always true and the body
            // dictionary is empty.
            string queryMsg = BuildContentToURL(request);

            string wctMethodName = request.MethodName;

            string apiUrl = WctApiUrl + wctMethodName;

            apiUrl = apiUrl + "?" + queryMsg;

            Dictionary<string, string> queryStrings = BuildContent(null);

            bool isPost = false;
            if (queryStrings != null)
                isPost = true;
            return (string)RemoteCall(apiUrl, queryStrings, _timeOut, isPost);

        }

        public string RemoteCall(BusinessRequest request, BusinessRequest postData)
        {
            return RemoteCall(request, postData, _timeOut);
        }

        public string RemoteCall(BusinessRequest request, BusinessRequest postData, int timeOut)
        {
            // request supplies the method name and query-string parameters, while postData
            // supplies the form body. BuildContent never returns null, so isPost ends up true even
            // when postData is null.
            string queryMsg = BuildContentToURL(request);

            string url = ApiUrl + request.MethodName;

            url = url + "?" + queryMsg;

            Dictionary<string, string> queryStrings = BuildContent(postData);

            bool isPost = false;
            if (queryStrings != null)
                isPost = true;
            return (string)RemoteCall(url, queryStrings, timeOut, isPost);

        }


        protected string BuildContentToURL(BusinessRequest request)
        {
            if (request.Parameters != null)
            {
                string content = string.Empty;
                foreach (var key in request.Parameters.Keys)
                {
                    // Values are URL-encoded and null becomes an empty value, but keys are not
                    // encoded. For example, {a:1, b:null} gives "a=1&b=".
                    content += string.Format("{0}={1}&", key, System.Web.HttpUtility.UrlEncode(request.Parameters[key] == null ? string.Empty : request.Parameters[key].ToString()));
                }

                return content.TrimEnd('&');
            }
            return string.Empty;
        }
        public ActionResult RemoteCall(BusinessRequest request,int timeOut,string url,bool isPost)
        {
            // A blank url falls back to ApiUrl, and MethodName is always appended after trimming
            // any trailing slash.
            Dictionary<string, string> dict = BuildContent(request);
            if (string.IsNullOrWhiteSpace(url))
            {
                url = ApiUrl;
            }
            url = url.TrimEnd('/') + "/" + request.MethodName;
            // For GET, the dictionary becomes the query string through UriBuilder, replacing any
            // query already in url. The same dictionary is still passed on as content.
            if (isPost == false)
            {

                System.UriBuilder ub = new UriBuilder(url);
                List<string> parms = new List<string>();
                foreach (var item in dict.Keys)
                {
                    parms.Add(string.Format("{0}={1}", item, System.Web.HttpUtility.UrlEncode(dict[item])));
                }
                if (parms.Count > 0)
                {
                    ub.Query = string.Join("&", parms);
                }
                url = ub.ToString();
            }
            return RemoteCall(url, dict, timeOut, isPost);
        }

        public ActionResult RemoteCall(string url, Dictionary<string, string> content, int timeout, bool isPost = true)
        {
            return RemoteCall(url, content, timeout, new Dictionary<string, string>(), isPost);
        }
        /// <summary>
        /// 按默认超时调用；otherHeaders 为附加的请求头，withDefaultHeader 为 true 时再带上门店编码请求头（shopcode）。
        /// content 为 null 时用 GET。
        /// </summary>
        public ActionResult RemoteCall(string url, Dictionary<string, string> content, Dictionary<string, string> otherHeaders = null, bool withDefaultHeader = false)
        {
            // isPost is derived from content: a null dictionary gives a GET, and any non-null one,
            // even empty, gives a POST.
            return RemoteCall(url, content, _timeOut, BuildHeaders(otherHeaders, withDefaultHeader), content != null);
        }

        /// <summary>
        /// 按默认超时 POST 字节内容；请求头同上。
        /// </summary>
        public ActionResult RemoteCall(string url, byte[] content, Dictionary<string, string> otherHeaders = null, bool withDefaultHeader = false)
        {
            return RemoteCall(url, content, _timeOut, BuildHeaders(otherHeaders, withDefaultHeader), true);
        }

        private static Dictionary<string, string> BuildHeaders(Dictionary<string, string> otherHeaders, bool withDefaultHeader)
        {
            // Copies otherHeaders so adding shopcode never changes the caller's dictionary. A
            // shopcode the caller already supplied is kept.
            var headers = otherHeaders == null ? new Dictionary<string, string>() : new Dictionary<string, string>(otherHeaders);
            if (withDefaultHeader && !headers.ContainsKey("shopcode"))
            {
                headers.Add("shopcode", ShopConfig.Instance.ShopCode);
            }
            return headers;
        }

        public ActionResult RemoteCall(string url, byte[] content, int timeout)
        {
            return RemoteCall(url, content, timeout, new Dictionary<string, string>(), true);
        }

        public ActionResult RemoteCall(string url, byte[] content, int timeout, Dictionary<string, string> headers, bool isPost = true)
        {
            // Headers from the caller are not copied here, so the operator header added below also
            // appears in the caller's dictionary.
            if (headers == null)
            {
                headers = new Dictionary<string, string>();
            }
            // The operator header is filled only when absent and a ServiceContext exists. It takes
            // LastOperateAuthorizer when positive, otherwise the logged-in staff id, or 0 when
            // there is no context user.
            if (!headers.ContainsKey("operator") && ServiceContext.Current != null)
            {
                int staffId;
                if (ServiceContext.Current?.ContextUser == null || ServiceContext.Current?.ContextUser.User == null)
                {
                    staffId = 0;
                }
                else
                {
                    staffId = (int)ServiceContext.Current.User.StaffId;
                }
                int operatorIdTemp = ServiceContext.Current.LastOperateAuthorizer > 0 ? ServiceContext.Current.LastOperateAuthorizer : staffId;
                headers.Add("operator", operatorIdTemp.ToString());
            }
            //重写发送请求起始
            ActionResult result = null;

            try
            {
                // Elapsed time is read for the debug log before Stop; the log covers only the
                // SendWebRequest call.
                Stopwatch wath = new Stopwatch();
                wath.Start();
                result = HttpClientUtil.Instance.SendWebRequest(url, content, timeout, isPost, isPost, headers, "");

                LogUtil.Debug(string.Format("请求耗时：{0}ms", wath.ElapsedMilliseconds));

                wath.Stop();
            }
            catch (BusinessException bex)
            {
                LogUtil.Error("请求失败", bex);
                throw bex;
            }
            catch (Exception ex)
            {
                LogUtil.Error("请求失败", ex);

                if (ex.Message.Contains("(404) 未找到"))
                {
                    throw new BusinessException(ex.Message);
                }
                throw new BusinessException("服务端连接超时,请检查网络情况");
            }
            //重写发送请求结束
            if (result == null)
            {
                LogUtil.Warn(string.Format("请求{0}失败，因为每秒请求已达到上限{1}个链接数", url, HttpClientUtil.ConcurrencyCount));
                throw new BusinessException("服务器繁忙，请稍等再试...");
            }
            return result;
        }

        public ActionResult RemoteCall(string url, Dictionary<string, string> content, int timeout, Dictionary<string, string> headers, bool isPost = true)
        {
            // URLs without a sign= parameter (case-insensitive) get a _time_ parameter from
            // Environment.TickCount, with ? or & chosen by whether a query already exists, so
            // repeated calls use different URLs.
            if (!url.ToLower().Contains("sign="))
            {
                if (url.Contains("?"))
                    url += string.Concat("&_time_=", Environment.TickCount);
                else
                    url += string.Concat("?_time_=", Environment.TickCount);
            }

            // The logged body has shopKey masked and is cut to its first 1000 characters, and the
            // regex masks shopKey in the URL as well. The request itself is sent unmasked.
            string context = GetHttpContent(content);
            if (context.Length > 1000)
                context = context.Substring(0, 1000);
            LogUtil.Debug(string.Format("请求地址:{0}，参数:{1}", Regex.Replace(url, "(shopKey=)[^&]*", "$1***", RegexOptions.IgnoreCase), context));

            byte[] contentBytes = null;
            // An empty or null dictionary sends null bytes. Otherwise the form-encoded body from
            // BuilderBodyParams is sent as UTF-8.
            if (content != null && content.Keys.Count > 0)
            {
                string postContent = HttpClientUtil.BuilderBodyParams(content);
                contentBytes = Encoding.UTF8.GetBytes(postContent);
            }

            return RemoteCall(url, contentBytes, timeout, headers, isPost);
        }

        private string GetHttpContent(Dictionary<string, string> content)
        {
            if (content != null)
            {
                // Masks a copy so the real request content keeps the actual shopKey.
                Dictionary<string, string> logContent = new Dictionary<string, string>(content);
                if (logContent.ContainsKey("shopKey"))
                    logContent["shopKey"] = "***";
                return HttpClientUtil.BuilderBodyParams(logContent);
            }
            return string.Empty;
        }

        protected Dictionary<string, string> BuildContent(BusinessRequest request)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (request != null && request.Parameters != null)
            {
                foreach (var key in request.Parameters.Keys)
                {
                    object value = request.Parameters[key];
                    // Value types and strings are sent with ToString, and anything else is sent as
                    // JSON. For example, 5 becomes "5" and a list [1,2] becomes "[1,2]". A null
                    // value is neither, so it becomes the JSON text "null".
                    if (value is ValueType || value is string)
                    {
                        dict.Add(key, value.ToString());                        
                    }
                    else
                    {
                        dict.Add(key, JsonConvert.SerializeObject(value));
                    }
                }
            }
            return dict;
        }

        protected string RemoteCall(BusinessRequest request, int timeOut)
        {
            return (string)RemoteCall(request, timeOut, string.Empty, true);
        }

        protected ActionResult RemoteCall(BusinessRequest request, int timeOut,bool isPost)
        {
            return RemoteCall(request, timeOut, string.Empty, isPost);
        }

        protected string RemoteCall(BusinessRequest request, string _url)
        {
            return (string)RemoteCall(request, _timeOut, _url, true);
        }

        protected string RemoteCall(BusinessRequest request, bool isPost = true, int timeout = 0)
        {
            // A timeout of 0 or less falls back to _timeOut; calls run as POST unless isPost is
            // false.
            return (string)RemoteCall(request, timeout > 0 ? timeout : _timeOut, string.Empty, isPost);
        }

        /// <summary>
        /// Null gives default(T); any other value is deserialized as JSON from its ToString text.
        /// </summary>
        protected T DeserializeObject<T>(object obj)
        {
            if (obj == null)
            {
                return default(T);
            }
            return SerializerUtil.CreateSerializer(SerializerType.JSON).Deserialize<T>(obj.ToString());
        }

        /// <summary>
        /// Per-instance cache of the brand id; 0 means not loaded yet.
        /// </summary>
        private int _brandId;
        protected int BrandId
        {
            get {
                // Only a positive result is cached, so when the query finds no brand, each access
                // runs the query again.
                if (_brandId > 0 ) return _brandId;
                string sql = "SELECT enterprise_brand_id FROM bi_organization WHERE status_code=1 AND organization_id=" + ShopConfig.Instance.ShopOrg.ToString();
                _brandId = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql));
                return _brandId;
            }
        }


        public static string GetNewPosApiHost(RegisterShopResultDTO rom)
        {
          return GetNewPosApiHost(rom.ROMUrl);
        }

        /// <summary>
        /// Maps substrings of the ROM URL to one of three fixed regional hosts, checked in order,
        /// so the first match wins. A blank URL or one with no known substring returns an empty
        /// string.
        /// </summary>
        public static string GetNewPosApiHost(string romUrl)
        {
            string newHost = string.Empty;
            if (!string.IsNullOrWhiteSpace(romUrl))
            {
                if (romUrl.Contains("bj.") || romUrl.Contains("hb."))
                {
                    newHost = "https://hb-posapi.example";
                }
                else if (romUrl.Contains("sz.") || romUrl.Contains("hn."))
                {
                    newHost = "https://hn-posapi.example";
                }
                else if (romUrl.Contains("hd."))
                {
                    newHost = "https://hd-posapi.example";
                }
            }
            return newHost;
        }

        class Result
        {
            public int status { get; set; }
            public object data { get; set; }
            public int statecode { get; set; }
        }
    }

    [Serializable]
    public class BusinessRequest
    {
        #region Properties
        /// <summary>
        /// MethodName is appended to the API URL. Parameters become query-string pairs or form-body
        /// pairs, depending on the RemoteCall overload.
        /// </summary>
        public string ID { get; set; }
        public string ClientAddress { get; internal set; }
        public string ServiceName { get; set; }
        public string MethodName { get; set; }
        public Dictionary<string, object> Parameters { get; set; }

        public Dictionary<string, string> Headers { get; set; }

        public string RawString { get; set; }

        public string SessionID { get; set; }


        #endregion
    }

    public class ROMBaseDataProxy : ROMBase
    {
        private ROMBaseDataProxy()
        {

        }

        private static object _instanceLock = new object();
        private static ROMBaseDataProxy _instance = null;
        /// <summary>
        /// Same double-checked locking as the other singletons: the lock guards only the first
        /// creation.
        /// </summary>
        public static ROMBaseDataProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMBaseDataProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 根据表名远程调用获取数据
        /// </summary>
        public DataTable GetBaseDataInfo(string tableName)
        {
            // Sends a fixed version string, the table name and an MD5 hash of the shop key, and
            // asks for compressed data.
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetBaseInfoForVersion";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("version", "81030");
            request.Parameters.Add("tableName", tableName);
            request.Parameters.Add("shopKey", ShopConfig.Instance.ShopKey.ConvertToMD5());

            //取得的数据是否压缩
            bool isCompressData = true;
            request.Parameters.Add("isCompressData", isCompressData ? 1 : 0);

            // Passes a very large timeout, far above _timeOut, because a whole table is returned
            // in one response.
            string strResult = RemoteCall(request, 1000000);
            if (!string.IsNullOrWhiteSpace(strResult))
            {
                try
                {
                    // The response is decoded from base64, decompressed, and read as DataSet XML.
                    // Only the first table is returned.
                    byte[] bs = Convert.FromBase64String(strResult);
                    //解压bs
                    if (isCompressData)
                    {
                        bs = CompressUtil.UnCompress(bs);
                    }

                    using (Stream stream = new MemoryStream(bs))
                    {
                        using (DataSet ds = new DataSet())
                        {
                            ds.ReadXml(stream);
                            stream.Close();
                            stream.Dispose();
                            return ds.Tables[0];
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("数据序列化出错", ex);
                }
            }


            return new DataTable();
        }

        /// <summary>
        /// 查询远程ROM服务器的时间
        /// </summary>
        public DateTime GetROMDateTime()
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetROMDateTime";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", ShopConfig.Instance.ShopKey.ConvertToMD5());
            try
            {
                // A blank response, an unparsable date or a failed call all return
                // DateTime.MinValue, so callers must check for it.
                string date = RemoteCall(request, _timeOut);
                if (!string.IsNullOrWhiteSpace(date))
                {
                    return DateTime.Parse(date);
                }
            }
            catch(Exception ex)
            {
                LogUtil.Error("GetROMDateTime_Error", ex);
            }
            return DateTime.MinValue;
        }

        public AgencyOemInfoModel RequestOEMInfo()
        {
            // Defaults are status 0 with EnableOem false. They stay that way when the shop info is
            // missing or OEM is disabled, and no OEM request is sent in that case.
            AgencyOemInfoModel res = new AgencyOemInfoModel();
            res.status = 0;
            res.EnableOem = false;
            try
            {
                //能否展示OEM
                var register = ROMShopProxy.Instance.GetShopInfo(true, _timeOut);
                if (register != null && register.EnableOem)
                {
                    BusinessRequest request = new BusinessRequest();
                    request.MethodName = "GetOemInfo";
                    request.Parameters = new Dictionary<string, object>();
                    request.Parameters.Add("shopKey", ShopConfig.Instance.ShopKey.ConvertToMD5());
                    string data = RemoteCall(request, _timeOut);

                    res.EnableOem = register.EnableOem;
                    var _entity = data.DeserializeWithJSON<AgencyOemInfo>();
                    // Status 1 means OEM is enabled and the response deserialized into an entity.
                    // Status -1 means an exception, and EnableOem is then reset to false.
                    if (_entity != null && res.EnableOem) res.status = 1;
                    res.result = _entity;
                    return res;
                }
            }
            catch (Exception ex)
            {
                res.status = -1;
                res.EnableOem = false;
                LogUtil.Error("从ROM获取OEM信息失败", ex);
            }
            return res;
        }

    }
}
