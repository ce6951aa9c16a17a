/*
 * Client for a remote order API that takes every action as a signed JSON POST to one configurable
 * URL. The constructor loads the app id and secret into static fields that all instances share.
 * BuildParam wraps each action's JSON content with the app id, shop code, a random string, a
 * millisecond timestamp and an MD5 signature. Request posts that body and unwraps the
 * status/result envelope. The public methods either fetch new orders and order details,
 * deserializing the returned result, or acknowledge receipt and cancellation. Callers see failures
 * of any kind as MessageException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using System.Diagnostics;

namespace DALLALIN.RMS.Services
{
    public class WeMallApi
    {
        private static string _appId = string.Empty;
        private static string _secret = string.Empty;

        /// <summary>
        /// The setting is read on every use, so a change to WeMall_URL applies to the next request.
        /// An empty setting falls back to the built-in address.
        /// </summary>
        public static string Url
        {
            get
            {
                string weMalls = ConfigUtil.GetConfig("WeMall_URL");
                if (string.IsNullOrEmpty(weMalls))
                {
                    weMalls = "https://aggregate.example/api";
                }
                return weMalls;
            }

        }

        /// <summary>
        /// 构造函数，用于初始化Appid和Secret
        /// </summary>
        public WeMallApi()
        {
            // The credentials are static. The first instance that finds them empty loads them from
            // ROMConfig, and later instances reuse them. Construction throws if either one is
            // still blank after loading.
            if (string.IsNullOrWhiteSpace(_appId) || string.IsNullOrWhiteSpace(_secret))
            {
                _appId = ROMConfig.JWLSc;
                _secret = ROMConfig.JWLSecret;
            }
            if (string.IsNullOrWhiteSpace(_appId) || string.IsNullOrWhiteSpace(_secret))
            {
                throw new MessageException("appid或secret不能为空");
            }
        }

        /// <summary>
        /// 判断当前商户是否已经绑定
        /// </summary>
        /// <returns></returns>
        public bool IsBind()
        {
            return !string.IsNullOrWhiteSpace(_appId) && !string.IsNullOrWhiteSpace(_secret);
        }

        #region http
        /// <summary>
        /// 构造请求字符串
        /// </summary>
        /// <param name="actionName">请求接口</param>
        /// <param name="content">请求数据</param>
        /// <returns></returns>
        private string BuildParam(string actionName, string content)
        {
            // The timestamp is milliseconds since 1970-01-01 in local time. Ticks are 100 ns, so
            // dividing the difference by 10000 gives milliseconds; for example, one second is
            // 10,000,000 ticks and becomes 1000.
            DateTime Jan1st1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            DateTime DateTimeNow = DateTime.Now;
            long lResult = (DateTimeNow.Ticks - Jan1st1970.Ticks) / 10000;
            string rand_str = Guid.NewGuid().ToString("n");

            // The signature is the MD5 of action, app id, shop code, random string, timestamp,
            // content (empty when blank) and secret, joined in that order. Changing the order or
            // any part changes the hash. The body carries every part except the secret.
            string sign = SecurityUtil.ConvertToMD5(actionName + _appId + ShopConfig.Instance.ShopCode + rand_str + lResult.ToString() + (string.IsNullOrWhiteSpace(content) ? "" : content) + _secret);
            return JsonConvert.SerializeObject(new
            {
                app_id = _appId,
                action = actionName,
                shop_code = ShopConfig.Instance.ShopCode,
                rand_str = rand_str,
                content = content,
                timestamp = lResult,
                signature = sign
            });
        }

        /// <summary>
        /// 请求到聚量方服务器
        /// </summary>
        /// <param name="url"></param>
        /// <param name="content"></param>
        /// <param name="throwBussinessException">是否对业务错误抛出异常</param>
        /// <returns></returns>
        private object Request(string url, string content, bool throwBussinessException = true)
        {
            Stopwatch stopTime = new Stopwatch();
            stopTime.Start();
            StreamWriter sw = null;
            StreamReader sr = null;
            try
            {
                // The callback is set on ServicePointManager, so it applies process-wide to later
                // HTTPS requests, not just this one.
                if (url.ToLower().StartsWith("https"))
                {
                    //控制证书效验
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
                }

                var request = WebRequest.Create(url) as HttpWebRequest;

                request.Method = "POST";
                request.ContentType = "application/json;charset=UTF-8";
                // Timeout is in milliseconds, so a request gives up after 10 seconds.
                request.Timeout = 10000;
                request.ServicePoint.Expect100Continue = false; //加快载入速度
                sw = new StreamWriter(request.GetRequestStream());
                sw.Write(content);
                sw.Flush();
                sr = new StreamReader(request.GetResponse().GetResponseStream());
                string result = sr.ReadToEnd();
                LogUtil.Debug("请求" + url + ",参数：" + content + ",返回" + result + $",timespan={stopTime.ElapsedMilliseconds}ms");

                var data = JsonConvert.DeserializeObject<WeMallApiResult>(result);

                // A nonzero status is a business error. It throws when throwBussinessException is
                // true; otherwise result is returned as it is.
                if (data.status != 0)
                {
                    if (throwBussinessException)
                    {
                        throw new MessageException("请求错误:" + (data?.result?.ToString()));
                    }
                }

                return data.result;
            }
            catch (Exception ex)
            {
                // Every exception, including the business error above, is logged and rethrown as a
                // MessageException that keeps only the message.
                LogUtil.Error("请求" + url + "错误", ex);
                throw new MessageException(ex.Message);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw = null;
                }
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
                stopTime = null;
            }
        }

        /// <summary>
        /// 控制证书效验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the certificate only when the platform reported no SSL policy errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        #endregion
        /// <summary>
        /// 获取新订单
        /// </summary>
        /// <param name="lastRequestDate"></param>
        /// <returns></returns>
        public ApiOrderResponseSimpleModel GetNewOrder(DateTime lastRequestDate)
        {
            var actionName = "order.getNewOrders";
            var content = BuildParam(actionName, JsonConvert.SerializeObject(new
            {
                lastRequestDate = lastRequestDate.ToString("yyyy-MM-dd HH:mm:ss")
            }));
            // Request returns the envelope's result as an object, which is turned back into text
            // and deserialized into the response model.
            var result = Request(Url, content);
            return JsonConvert.DeserializeObject<ApiOrderResponseSimpleModel>(result.ToString());
        }
        /// <summary>
        /// 获取一笔订单详情
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public ApiOrderModel GetOrderDetail(long orderId)
        {
            var actionName = "order.getOrderDetail";
            var content = BuildParam(actionName, JsonConvert.SerializeObject(new
            {
                orderId = orderId
            }));
            var result = Request(Url, content);
            return JsonConvert.DeserializeObject<ApiOrderModel>(result.ToString());
        }

        /// <summary>
        /// 通知聚微量方订单已经接收
        /// </summary>
        /// <param name="orderId"></param>
        public void ConfirmReceive(long orderId)
        {
            var actionName = "order.receiveConfirm";
            var content = BuildParam(actionName, JsonConvert.SerializeObject(new { orderId = orderId }));
            // The result is not inspected; a failure surfaces only as the MessageException thrown
            // by Request.
            var result = Request(Url, content);
        }

        /// <summary>
        /// 通知聚微量方已经接受取消订单
        /// </summary>
        /// <param name="orderId"></param>
        public void ConfirmCancel(long orderId)
        {
            var actionName = "order.cancelConfirm";
            var content = BuildParam(actionName, JsonConvert.SerializeObject(new
            {
                orderId = orderId
            }));
            var result = Request(Url, content);
        }
    }
}
