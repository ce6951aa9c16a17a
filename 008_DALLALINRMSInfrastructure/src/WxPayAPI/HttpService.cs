/*
 * Sends XML POST and plain GET requests through HttpWebRequest and returns the response body read
 * as UTF-8, trimmed of surrounding whitespace. Both methods first change process-wide
 * ServicePointManager settings: the connection limit and, for https addresses, a server
 * certificate check. Post can also attach a client certificate loaded from a file. Failures are
 * logged through LogUtil and rethrown as HttpException. A thread abort is the exception: it is
 * reset, and the method returns the still-empty result.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.IO;
using System.Threading;
using System.Web;

namespace DALLALIN.RMS.Infrastructure.WxPayAPI
{
    public class HttpService
    {
        /// <summary>
        /// Installed as the server certificate callback; it returns true only when SslPolicyErrors
        /// is None, so a name mismatch or an untrusted chain rejects the connection.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors) { return errors == System.Net.Security.SslPolicyErrors.None; } //仅接受有效的服务器证书  
        
        /**
         * HTTP请求（支持HTTP QSSL双向认证）
         * WxPayException API请求异常类
         * @param string xml 提交的XML数据
         * @param string url 微信API地址
         * @param bool isUseCert 是否使用证书
         * @param int timeout 请求超时时间（秒）
         * @param string certPwd cert pwd
         * @param string certPath cert path
         */
        public static string Post(string xml, string url, bool isUseCert, int timeout, string certPwd = "", string certPath = "")
        {
            // Runs a full, blocking garbage collection before every request.
            System.GC.Collect();
            // Stays empty when a thread abort is caught and reset, because that path returns
            // without reading a response.
            string result = "";//返回结果  

            HttpWebRequest request = null;
            HttpWebResponse response = null;

            try
            {
                // This is process-wide: it sets the per-host concurrent connection limit for every
                // later HttpWebRequest, not only this one.
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;

                //设置https验证方式  
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // Replaces the callback for the whole process, so after any https call, all
                    // later requests in the process use CheckValidationResult.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                }
                /***************************************************************  
                * 下面设置HttpWebRequest的相关属性  
                * ************************************************************/
                request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "POST";
                // Timeout is given in seconds and converted to milliseconds; for example, 6
                // becomes 6000.
                request.Timeout = timeout * 1000;

                //设置POST的数据类型和长度  
                request.ContentType = "text/xml";
                byte[] data = System.Text.Encoding.UTF8.GetBytes(xml);
                // The length is the UTF-8 byte count, not the character count; a Chinese character
                // counts as three bytes.
                request.ContentLength = data.Length;

                //是否使用证书  
                if (isUseCert)
                {
                    string path = certPath;
                    LogUtil.Info("path=" + path + ";" + "pwd=******");
                    // Loads the certificate and its private key from certPath with certPwd into
                    // the machine key store. A wrong path or password throws here, and the general
                    // catch rethrows it as an HttpException.
                    X509Certificate2 cert = new X509Certificate2(path, certPwd, X509KeyStorageFlags.MachineKeySet);
                    request.ClientCertificates.Add(cert);
                    LogUtil.Debug("WxPayApi:PostXml used cert");
                }

                //往服务器写入数据  
                Stream reqStream = request.GetRequestStream();
                // The body must be written and the stream closed before GetResponse, which
                // completes the request and waits for the reply.
                reqStream.Write(data, 0, data.Length);
                reqStream.Close();

                //获取服务端返回  
                response = (HttpWebResponse)request.GetResponse();

                //获取服务端返回数据  
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                result = sr.ReadToEnd().Trim();
                sr.Close();
            }
            catch (System.Threading.ThreadAbortException e)
            {
                LogUtil.Error("HttpService Thread - caught ThreadAbortException - resetting.");
                LogUtil.Error(string.Format("Exception message: {0}", e.Message));
                // Cancels the pending abort so the thread keeps running; the method then returns
                // the empty result instead of throwing.
                System.Threading.Thread.ResetAbort();
            }
            catch (WebException ex)
            {
                LogUtil.Error("HttpService" + ex.ToString());
                // Only a ProtocolError carries an HTTP response, so the status code and
                // description are read only in this case.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    LogUtil.Error("HttpService StatusCode : " + ((HttpWebResponse)ex.Response).StatusCode);
                    LogUtil.Error("HttpService StatusDescription : " + ((HttpWebResponse)ex.Response).StatusDescription);
                }
                // Callers get a fixed message; the original exception details appear only in the
                // log.
                throw new HttpException("微信请求失败，可能是网络异常！");
            }
            catch (Exception ex)
            {
                LogUtil.Error("HttpService" + ex.ToString());
                throw new HttpException(ex.Message);
            }
            finally
            {             
                // Errors during cleanup are swallowed here so they cannot replace the result or
                // the exception from the try block.
                try
                {
                    if (response != null)
                    {
                        response.Close();
                    }
                    if (request != null)
                    {
                        request.Abort();
                    }
                }
                catch { }
            }
            return result;
        }

        /*
         * HTTP GET请求URL
         * @param string url GET请求的URL
         */
        public static string Get(string url)
        {
            System.GC.Collect();
            string result = "";//返回结果  

            HttpWebRequest request = null;
            HttpWebResponse response = null;

            try
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;

                //设置https验证方式  
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                }

                /***************************************************************  
                * 下面设置HttpWebRequest的相关属性  
                * ************************************************************/
                request = (HttpWebRequest)WebRequest.Create(url);

                // No timeout is set, so the HttpWebRequest default of 100 seconds applies.
                request.Method = "GET";

                //获取服务端返回  
                response = (HttpWebResponse)request.GetResponse();

                //获取服务端返回数据  
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                result = sr.ReadToEnd().Trim();
                sr.Close();
            }
            catch (System.Threading.ThreadAbortException e)
            {
                LogUtil.Error("HttpServiceThread - caught ThreadAbortException - resetting.");
                LogUtil.Error(string.Format("Exception message: {0}", e.Message));
                System.Threading.Thread.ResetAbort();
            }
            catch (WebException ex)
            {
                LogUtil.Error("HttpService" + ex.ToString());
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    LogUtil.Error("HttpServiceStatusCode : " + ((HttpWebResponse)ex.Response).StatusCode);
                    LogUtil.Error("HttpServiceStatusDescription : " + ((HttpWebResponse)ex.Response).StatusDescription);
                }
                // Unlike Post, the full exception text, including the stack trace, becomes the
                // HttpException message.
                throw new HttpException(ex.ToString());
            }
            catch (Exception ex)
            {
                LogUtil.Error("HttpService" + ex.ToString());
                throw new HttpException(ex.ToString());
            }
            finally
            {
                // Unlike the cleanup in Post, an exception from Close or Abort here is not caught
                // and reaches the caller.
                if (response != null)
                {
                    response.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
            }
            return result;
        }
    }
}
