using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Web;
using K4os.Compression.LZ4;
using Newtonsoft.Json;
using ActionResult = DALLALIN.RMS.Infrastructure.WebUtil.ActionResult;

namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 访问总部等服务的 HTTP 请求。返回的 JSON 转为 ActionResult；同时进行的请求超过 ConcurrencyCount 时不发送，返回 null
    /// </summary>
    public class HttpClientUtil
    {
        private static readonly HttpClientUtil _instance = new HttpClientUtil();
        /// <summary>
        /// Shared by all callers. It counts Send calls in progress.
        /// </summary>
        private static int _runningCount = 0;

        public static HttpClientUtil Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 同时进行的请求数上限
        /// </summary>
        public static int ConcurrencyCount { get; set; } = 100;

        /// <summary>
        /// 本机服务的运行标识（api_run_flag）
        /// </summary>
        public static string ServiceSigleFlag { get; set; }

        /// <summary>
        /// 客户端版本，设置后随请求以 version 头发送
        /// </summary>
        public static string Version { get; set; }

        private HttpClientUtil()
        {
        }

        /// <summary>
        /// 拼接表单参数：a=1&amp;b=2（值经 URL 编码）
        /// </summary>
        public static string BuilderBodyParams(Dictionary<string, string> parameters)
        {
            if (parameters == null)
            {
                return string.Empty;
            }
            // Only values are URL-encoded, not keys. Null values become "". Example: {a:"1 2"}
            // gives "a=1+2".
            return string.Join("&", parameters.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value ?? string.Empty)));
        }

        /// <summary>
        /// 表单参数请求（GET 时参数放在地址中）
        /// </summary>
        public ActionResult SendByWebRequest(string url, Dictionary<string, string> content, int timeOut, bool isPost)
        {
            string body = BuilderBodyParams(content);
            if (!isPost && !string.IsNullOrEmpty(body))
            {
                // Parameters are appended to an existing query string with '&'.
                url += (url.Contains("?") ? "&" : "?") + body;
                return SendWebRequest(url, null, timeOut, false, true, null, null);
            }
            return SendWebRequest(url, Encoding.UTF8.GetBytes(body), timeOut, isPost, true, null, null);
        }

        /// <summary>
        /// 表单参数请求；compressed 为 true 时请服务端压缩返回内容，并用 decompress 解压
        /// </summary>
        public ActionResult SendRequest(string url, Dictionary<string, string> data, int timeout, bool compressed, Func<byte[], byte[]> decompress)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            if (compressed)
            {
                headers.Add("compressed", "1");
            }
            // Null data means a GET with no body (isPost is data != null).
            byte[] body = data == null ? null : Encoding.UTF8.GetBytes(BuilderBodyParams(data));
            return Send(url, body, timeout, data != null, true, headers, null, decompress);
        }

        /// <summary>
        /// 发送请求并返回原始应答（调用方负责释放）
        /// </summary>
        public HttpResponseMessage SendRequest(string url, byte[] data, int timeout, bool isPost, Dictionary<string, string> headers)
        {
            using (HttpClient client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(timeout);
                // Any data forces POST, even when isPost is false. timeout is in seconds.
                HttpRequestMessage request = new HttpRequestMessage(isPost || data != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (data != null)
                {
                    request.Content = new ByteArrayContent(data);
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                if (!string.IsNullOrEmpty(Version))
                {
                    request.Headers.TryAddWithoutValidation("version", Version);
                }
                return client.SendAsync(request).Result;
            }
        }

        /// <summary>
        /// 以二进制内容 POST
        /// </summary>
        public ActionResult SendWebRequest(string url, byte[] content, int timeout)
        {
            return SendWebRequest(url, content, timeout, true, false, null, null);
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="content">内容</param>
        /// <param name="timeout">超时（秒）</param>
        /// <param name="isPost">是否 POST</param>
        /// <param name="isForm">内容是否为表单参数</param>
        /// <param name="headers">请求头</param>
        /// <param name="contentType">内容类型，空时按 isForm 决定</param>
        /// <remarks>应答 status 为 0（服务端业务失败）时抛出 BusinessException，消息为应答的 msg。</remarks>
        public ActionResult SendWebRequest(string url, byte[] content, int timeout, bool isPost, bool isForm, Dictionary<string, string> headers, string contentType)
        {
            // Returns null when the concurrency limit is reached, and this path passes null
            // through unchanged.
            ActionResult result = Send(url, content, timeout, isPost, isForm, headers, contentType, null);
            if (result != null && result.status == 0)
            {
                throw new Evt.Framework.Common.BusinessException(string.IsNullOrEmpty(result.msg) ? "服务端处理失败" : result.msg);
            }
            return result;
        }

        /// <summary>
        /// POST 数据；isZip 时按 compressedType 压缩（Zip 表示数据已是 zip 文件），并以 compressed、compressed-type 头告知服务端
        /// </summary>
        public ActionResult SendRequestWithHttpContent(string url, byte[] data, bool isZip, CompressedType compressedType, int timeout)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            byte[] body = data;
            // Zip sends the data unchanged but still marks it as compressed. Types not handled by
            // the switch are also sent as is, with the headers set.
            if (isZip || compressedType == CompressedType.Zip)
            {
                switch (compressedType)
                {
                    case CompressedType.GZip:
                        body = CompressUtil.Compress(data);
                        break;
                    case CompressedType.LZ4:
                        // Pickle output carries its own header, so the receiver has to unpickle it
                        // rather than decode raw LZ4.
                        body = LZ4Pickler.Pickle(data, LZ4Level.L00_FAST);
                        break;
                }
                headers.Add("compressed", "1");
                headers.Add("compressed-type", compressedType.ToString());
            }
            return Send(url, body, timeout, true, false, headers, null, null);
        }

        private ActionResult Send(string url, byte[] content, int timeout, bool isPost, bool isForm, Dictionary<string, string> headers, string contentType, Func<byte[], byte[]> decompress)
        {
            // The counter is incremented before the check, so concurrent callers cannot both pass
            // the limit. The caller over the limit undoes its increment. With ConcurrencyCount
            // 100, the 101st concurrent call gets null.
            if (Interlocked.Increment(ref _runningCount) > ConcurrencyCount)
            {
                Interlocked.Decrement(ref _runningCount);
                return null;
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = isPost ? "POST" : "GET";
                // Seconds to milliseconds (30 gives 30000). Timeout covers the connection and
                // GetResponse, and ReadWriteTimeout covers the stream reads and writes.
                request.Timeout = timeout * 1000;
                request.ReadWriteTimeout = timeout * 1000;
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        request.Headers[header.Key] = header.Value;
                    }
                }
                if (!string.IsNullOrEmpty(Version))
                {
                    request.Headers["version"] = Version;
                }
                if (isPost)
                {
                    request.ContentType = !string.IsNullOrEmpty(contentType) ? contentType
                        : (isForm ? "application/x-www-form-urlencoded; charset=utf-8" : "application/octet-stream");
                    // Null content posts an empty body with ContentLength 0.
                    byte[] body = content ?? new byte[0];
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                byte[] responseBytes;
                // A non-success HTTP status makes GetResponse throw WebException, which reaches
                // the caller.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    responseBytes = ms.ToArray();
                }
                // An empty response skips decompress, so decompress never receives zero bytes.
                if (decompress != null && responseBytes.Length > 0)
                {
                    responseBytes = decompress(responseBytes);
                }
                return ToActionResult(Encoding.UTF8.GetString(responseBytes));
            }
            finally
            {
                // The decrement is in finally so an exception cannot keep a slot in use.
                Interlocked.Decrement(ref _runningCount);
            }
        }

        /// <summary>
        /// 应答 JSON 转为 ActionResult；不是 JSON 对象时整段文本作为 data（status 为 1）
        /// </summary>
        private static ActionResult ToActionResult(string text)
        {
            string trimmed = text.Trim();
            // Only text starting with "{" is parsed. JSON arrays, HTML error pages and plain text
            // become data with status 1.
            if (trimmed.StartsWith("{"))
            {
                try
                {
                    ActionResult result = JsonConvert.DeserializeObject<ActionResult>(trimmed);
                    if (result != null)
                    {
                        return result;
                    }
                }
                catch (JsonException ex)
                {
                    // Invalid JSON is only logged, and the text falls through to the plain-text
                    // result.
                    LogUtil.Warn("应答不是有效的JSON：" + ex.Message);
                }
            }
            // The untrimmed original text is kept as data.
            return new ActionResult { status = 1, data = text };
        }
    }
}
