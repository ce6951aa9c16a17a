/*
 * Hosts the Web API pipeline on HttpListener. Open starts listening and queues one receive. Each
 * completed receive queues the next one straight away, then turns the HttpListenerContext into an
 * HttpRequestMessage, runs it through the HttpServer pipeline via SendAsync, and copies the
 * status, headers and body back. Only one receive is pending at a time, but requests already
 * received are handled at the same time as each other. Once the listener stops, no further receive
 * is queued.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web.Http;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.API.Handels
{
    /// <summary>
    /// 在 System.Net.HttpListener 上承载 Web API，监听端口上所有地址。Mono 的 HttpSelfHostServer 经 WCF 的 HTTP 传输收请求：
    /// 其请求队列在线程间不加锁地存取，并发请求时会丢掉请求和接收循环，直至不再应答，每个等候的接收还各占一个线程池线程。
    /// 请求内容整个读入内存，控制器绑定参数后还可再次读取。
    /// </summary>
    public class HttpListenerServer : HttpServer
    {
        private readonly HttpListener _listener = new HttpListener();

        public HttpListenerServer(HttpConfiguration configuration, int port)
            : base(configuration)
        {
            // "+" matches every host name on the given port.
            _listener.Prefixes.Add("http://+:" + port + "/");
        }

        public void Open()
        {
            _listener.Start();
            // Open must be called once after construction to start the receive chain.
            _listener.BeginGetContext(OnGetContext, null);
        }

        private async void OnGetContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                // EndGetContext fails when the listener has been stopped; the error is logged and
                // context stays null.
                context = _listener.EndGetContext(result);
            }
            catch (Exception ex)
            {
                LogUtil.Error("HTTP服务接收请求错误", ex);
                context = null;
            }
            // This check comes before re-queueing, so a stopped listener gets no new
            // BeginGetContext.
            if (!_listener.IsListening)
            {
                return;
            }
            // The next receive is queued before this request is handled, so a slow request does
            // not hold up new ones.
            _listener.BeginGetContext(OnGetContext, null);
            if (context == null)
            {
                return;
            }
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url))
                {
                    using (var body = new System.IO.MemoryStream())
                    {
                        // The whole body is buffered in memory, so the content can be read again
                        // after binding.
                        context.Request.InputStream.CopyTo(body);
                        request.Content = new ByteArrayContent(body.ToArray());
                    }
                    foreach (string name in context.Request.Headers)
                    {
                        string[] values = context.Request.Headers.GetValues(name);
                        // Headers such as Content-Type are refused by the request header
                        // collection and go to the content headers instead.
                        if (!request.Headers.TryAddWithoutValidation(name, values))
                        {
                            request.Content.Headers.TryAddWithoutValidation(name, values);
                        }
                    }
                    using (HttpResponseMessage response = await SendAsync(request, CancellationToken.None))
                    {
                        byte[] content = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync();
                        context.Response.StatusCode = (int)response.StatusCode;
                        var headers = response.Content == null ? response.Headers : response.Headers.Concat(response.Content.Headers);
                        // Framing headers are skipped because the length is set from the buffered
                        // body below.
                        foreach (var header in headers.Where(h => h.Key != "Content-Length" && h.Key != "Transfer-Encoding"))
                        {
                            foreach (string value in header.Value)
                            {
                                context.Response.AppendHeader(header.Key, value);
                            }
                        }
                        context.Response.ContentLength64 = content.Length;
                        context.Response.OutputStream.Write(content, 0, content.Length);
                    }
                }
                // Close sends the response and releases the connection.
                context.Response.Close();
            }
            catch (Exception ex)
            {
                // 客户端可能已断开，直接断开连接。
                LogUtil.Error("HTTP服务处理请求错误：" + context.Request.Url, ex);
                // Abort drops the connection without sending a response.
                context.Response.Abort();
            }
        }
    }
}
