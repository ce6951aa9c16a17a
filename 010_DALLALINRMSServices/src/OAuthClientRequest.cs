/*
 * Sends one signed JSON POST to the platform's /api/v1/ endpoint and returns the parsed response.
 * Request calls BuildParam, which merges app_key and a Unix timestamp with the business parameters
 * and signs them with MD5. BuildParam then wraps them in a body with nop, id, metas, action,
 * token, params and signature. The response text is logged and deserialized into
 * OAuthClientRequestResult. Any exception on the way becomes a result with error code NET_ERROR,
 * so callers only need to check error.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    public class OAuthClientRequest
    {
        private string _key;
        private string _secret;
        private string _accessToken;

        /// <summary>
        /// Evaluated when each instance is built, picking up ElemeApiUrl at that time; the action
        /// name travels in the body, not the URL.
        /// </summary>
        public string EleUrl { get; private set; } = string.Format("{0}/api/v1/", ElemeApi.ElemeApiUrl);

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">	应用Key</param>
        /// <param name="secret">应用Secret</param>
        /// <param name="accessToken">访问令牌字符串</param>
        public OAuthClientRequest(string key, string secret, string accessToken)
        {
            _key = key;
            _secret = secret;
            _accessToken = accessToken;
        }
        public OAuthClientRequestResult Request(string action, Dictionary<string, object> requestParams)
        {
            System.IO.StreamWriter requestWriter = null;
            System.IO.StreamReader responseReader = null;
            // The certificate callback set just below is a ServicePointManager static, so it
            // applies to every HTTPS request in the process, not only this one.
            try
            {

                //构造请求参数
                string postdata = BuildParam(action, requestParams);
                //新建HTTP请求
                ServicePointManager.ServerCertificateValidationCallback =
                   new RemoteCertificateValidationCallback(ValidateServerCertificate);
                HttpWebRequest webrequest = WebRequest.Create(EleUrl) as HttpWebRequest;
                webrequest.Method = "POST";
                webrequest.ContentType = "application/json;charset=UTF-8";
                // 10000 ms; a timeout raises WebException, which the catch turns into NET_ERROR.
                webrequest.Timeout = 10000;
                // Sends the body at once instead of waiting for an HTTP 100-Continue reply.
                webrequest.ServicePoint.Expect100Continue = false;
                //发送POST数据                
                requestWriter = new System.IO.StreamWriter(webrequest.GetRequestStream());
                // The writer's default encoding is UTF-8 without a byte order mark, matching the
                // charset in ContentType.
                requestWriter.Write(postdata);
                requestWriter.Flush();
                //获取返回数据            
                responseReader = new System.IO.StreamReader(webrequest.GetResponse().GetResponseStream());

                // A non-success HTTP status makes GetResponse throw before this point, so such a
                // reply surfaces as NET_ERROR with the exception message.
                string result = responseReader.ReadToEnd();
                LogUtil.Debug(string.Format("请求{0}/{1},返回{2}", EleUrl,action,result));
                return JsonConvert.DeserializeObject<OAuthClientRequestResult>(result);
            }
            catch (System.Exception ex)
            {
                // result is an empty string here, but ElemeApi methods stop at error before
                // reading it.
                return new OAuthClientRequestResult()
                {
                    id = string.Empty,
                    nop = string.Empty,
                    result = string.Empty,
                    error = new OAuthClientRequestErrorResult()
                    {
                        code = "NET_ERROR",
                        message = "出现异常:" + ex.Message
                    }
                };
            }
            finally
            {
                // Runs on success and failure alike, so the streams are closed even when an
                // exception was turned into NET_ERROR.
                if (requestWriter != null)
                {
                    requestWriter.Close();
                    requestWriter = null;
                }

                if (responseReader != null)
                {
                    responseReader.Close();
                    responseReader = null;
                }
            }
        }
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the server certificate only when .NET found no name, chain or availability
            // error.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private string BuildParam(string action, Dictionary<string, object> requestParams)
        {
            if (requestParams == null)
            {
                requestParams = new Dictionary<string, object>();
            }

            // Whole seconds since the Unix epoch in UTC; Convert.ToInt64 rounds the fractional
            // part to the nearest integer.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long timestamp = Convert.ToInt64(ts.TotalSeconds);

            //系统参数
            Dictionary<string, object> sysParams = new Dictionary<string, object>();
            sysParams.Add("app_key", _key);
            sysParams.Add("timestamp", timestamp);

            //业务参数

            foreach (var key in requestParams.Keys)
            {
                // A business parameter named app_key or timestamp makes Add throw, which Request
                // reports as NET_ERROR.
                sysParams.Add(key, requestParams[key]);
            }

            //参数排序

            List<string> paramList = new List<string>();
            foreach (var key in sysParams.Keys)
            {
                // Each value is JSON-serialized, so strings keep their quotes: key k, shopId 123
                // and timestamp T give app_key="k", shopId=123 and timestamp=T.
                paramList.Add(string.Format("{0}={1}", key, JsonConvert.SerializeObject(sysParams[key])));
            }
            // Sorted by the default string comparer on the whole key=value text; the example above
            // keeps its order and joins to app_key="k"shopId=123timestamp=T.
            paramList = paramList.OrderBy(o => o).ToList();

            //计算sign

            string paramstr = string.Join("", paramList);
            // The order action, token, sorted parameters, secret is part of the signed text;
            // changing it changes every signature.
            string strParam = action + _accessToken + paramstr + _secret;

            string sign = GetMd5Hash(strParam).ToUpper();

            // params carries only the business parameters, while app_key and timestamp go under
            // metas, though all of them were signed.
            return JsonConvert.SerializeObject(new
            {
                nop = "1.0.0",
                id = Guid.NewGuid(),
                metas = new
                {
                    appKey = _key,
                    timestamp = timestamp,
                },
                action = action,
                token = _accessToken,
                @params = requestParams,
                signature = sign
            });

        }
        private string GetMd5Hash(string strOriginal)
        {
            var md5Hasher = System.Security.Cryptography.MD5.Create();

            // Hashes the UTF-8 bytes, so non-ASCII values such as Chinese remarks are signed as
            // UTF-8.
            byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(strOriginal));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            foreach (byte d in data) sBuilder.Append(d.ToString("x2"));
            // 32 lowercase hex characters, which BuildParam converts to uppercase.
            return sBuilder.ToString();
        }
    }
}
