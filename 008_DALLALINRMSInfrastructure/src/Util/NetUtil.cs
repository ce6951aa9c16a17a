using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 对接第三方接口的 HTTP 请求（UTF8），返回应答文本；HTTP 错误抛出 WebException
    /// </summary>
    public static class NetUtil
    {
        private const int TIMEOUT = 30000;

        public static string Get(string url)
        {
            return SendRequest("GET", url, null, null, null, null);
        }

        /// <summary>
        /// POST JSON
        /// </summary>
        public static string Post(string url, string json)
        {
            return SendRequest("POST", url, null, json, "application/json;charset=utf-8", null);
        }

        /// <summary>
        /// POST JSON，header 为 “名称:值” 形式的请求头（空时不加）
        /// </summary>
        public static string Post(string url, string json, string header)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(header) && header.Contains(":"))
            {
                int index = header.IndexOf(':');
                headers.Add(header.Substring(0, index).Trim(), header.Substring(index + 1).Trim());
            }
            return SendRequest("POST", url, null, json, "application/json;charset=utf-8", headers);
        }

        /// <summary>
        /// PUT JSON
        /// </summary>
        public static string Put(string url, string json)
        {
            return SendRequest("PUT", url, null, json, "application/json;charset=utf-8", null);
        }

        /// <summary>
        /// POST 表单（已拼接好的 a=1&amp;b=2）
        /// </summary>
        public static string SendPOST(string url, string formData)
        {
            return SendRequest("POST", url, null, formData, "application/x-www-form-urlencoded;charset=utf-8", null);
        }

        /// <summary>
        /// 以指定方法发送表单参数
        /// </summary>
        public static string SendRequest(string url, string method, Dictionary<string, string> formParams)
        {
            string body = string.Join("&", (formParams ?? new Dictionary<string, string>())
                .Select(p => HttpUtility.UrlEncode(p.Key) + "=" + HttpUtility.UrlEncode(p.Value ?? string.Empty)));
            return SendRequest(method, url, null, body, "application/x-www-form-urlencoded;charset=utf-8", null);
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="method">GET、POST、PUT 等</param>
        /// <param name="url">地址</param>
        /// <param name="queryParams">加在地址后的参数，可为空</param>
        /// <param name="body">请求内容，可为空</param>
        /// <param name="contentType">内容类型</param>
        /// <param name="headers">请求头，可为空</param>
        public static string SendRequest(string method, string url, Dictionary<string, string> queryParams, string body, string contentType, Dictionary<string, string> headers)
        {
            if (queryParams != null && queryParams.Count > 0)
            {
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", queryParams.Select(p => HttpUtility.UrlEncode(p.Key) + "=" + HttpUtility.UrlEncode(p.Value ?? string.Empty)));
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = TIMEOUT;
            if (!string.IsNullOrEmpty(contentType))
            {
                request.ContentType = contentType;
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
            }
            if (body != null && method != "GET")
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
