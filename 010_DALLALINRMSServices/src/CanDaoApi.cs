/*
 * Wraps a remote ordering platform's open API: each public method names one remote action,
 * serializes its arguments to JSON, signs that with BuildParam and posts it through Request.
 * Request parses the reply envelope, checks its status and hands back only the data part. Callers
 * turn that data back into JSON text and deserialize it into a result type. The access key and
 * secret are checked once in the constructor and used to sign every later call. The endpoint
 * address is read from configuration each time a request is built.
 */
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace DALLALIN.RMS.Services
{
    public class CanDaoApi
    {
        /// <summary>
        /// 餐道接口地址
        /// </summary>
        public static string CanDaoApiUrl
        {
            // Read on every access, so a configuration change takes effect on the next request.
            // When the CanDao_URL key is missing or empty, a built-in default address is used.
            get
            {
                string url = ConfigUtil.GetConfig("CanDao_URL");
                if (string.IsNullOrEmpty(url))
                {
                    url = "http://open6.can-dao.com/OpenAction";
                }
                return url;
            }
        }

        /// <summary>
        /// 商户在平台上的唯一标识
        /// </summary>
        string _accessKey = string.Empty;

        /// <summary>
        /// 商户私钥
        /// </summary>
        string _secret = string.Empty;

        /// <summary>
        /// An instance is bound to one key pair for its whole life. CanDaoApiService builds a new
        /// instance for each remote call.
        /// </summary>
        public CanDaoApi(string accessKey, string secret)
        {
            this._accessKey = accessKey;
            this._secret = secret;

            // The fields are assigned before the check, but a null or whitespace-only key or
            // secret throws MessageException, so no instance with blank credentials escapes the
            // constructor.
            if (string.IsNullOrWhiteSpace(this._accessKey) || string.IsNullOrWhiteSpace(this._secret)) 
            {
                throw new MessageException("accessKey或secret不能为空");  
            }
        }

      	/// <summary>
      	/// 获取门店
      	/// </summary>
        /// <returns></returns>
        public List<DTO.DataModel.CanDao.Stores.Store> GetStores()
        {
            // The remaining methods follow the same order: action name, anonymous content object,
            // JSON text, signed envelope from BuildParam, POST through Request, then deserialize
            // the returned data.
            var actionName = "candao.storeStandard.getStores";

            // One request is sent with a page size of 100 and no page index, so Rows holds only
            // what that single response carries.
            var contentObj = new { pageSize = 100 };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            // Request returns the envelope's data member as a plain object. ToString turns it back
            // into JSON text so it can be deserialized into the typed root.
            var res = this.Request(CanDaoApiUrl, param).ToString();

            var storeRoot = JsonConvert.DeserializeObject<DTO.DataModel.CanDao.Stores.Root>(res);

            return storeRoot.Rows;
        }


        /// <summary>
        /// 获取门店信息
        /// </summary>
        /// <param name="storeId">门店ID</param>
        /// <returns></returns>
        public DTO.DataModel.CanDao.GetStoreInfoResult.Root GetStoreInfo(int storeId)
        {
            var actionName = "candao.storeStandard.getStoreInfo";

            // The store id goes out as a JSON number here, while GetProductMenu sends it as a
            // string.
            var contentObj = new { storeId = storeId };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            var res = this.Request(CanDaoApiUrl, param).ToString();

            return JsonConvert.DeserializeObject<DTO.DataModel.CanDao.GetStoreInfoResult.Root>(res);
        }

        /// <summary>
        /// 商家处理退款
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="status"></param>
        /// <param name="refuseReason"></param>
        public void MerHandleOrderRefund(long orderId, int status, string refuseReason)
        {
            var actionName = "candao.orderStandard.merHandleOrderRefund";

            // The meaning of status is set by the callers: CanDaoApiService sends 3 to agree and 4
            // to refuse, with an empty reason when agreeing.
            var contentObj = new { orderId = orderId, status = status, refuseReason = refuseReason };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            // Uses the default throwing mode, so a reply whose status is not 1 raises
            // MessageException. The returned data is not used.
            var res = this.Request(CanDaoApiUrl, param) as string;
        }

        /// <summary>
        /// 忙碌设置
        /// </summary>
        /// <param name="storeId">门店ID</param>
        /// <param name="busy">忙碌状态 true有忙 false恢复</param>
        public void UpdateBusy(int storeId,bool busy)
        {
            var actionName = "candao.storeStandard.updateBusy";

            //platformGroups20餐道 21可视化
            var contentObj = new { storeIds = new List<int>() { storeId }, busy = busy, platformGroups = new List<int> { 20,21 }, appletPlatforms = new List<int> { 1001 } };
            // storeIds is always a one-element list built from the single store passed in. The
            // platform and applet lists are fixed in every call.
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            this.Request(CanDaoApiUrl, param);
        }

        /// <summary>
        /// 获取菜品(目前只取外卖菜单中已绑定的菜品)
        /// </summary>
        /// <param name="storeId">门店ID</param>
        /// <returns></returns>
        public DTO.DataModel.CanDao.GetProductMenuResult.Root GetProductMenu(string storeId)
        {
            var actionName = "candao.product.getProductMenu";

            bool isDetail = false;//（true返回详细的分类、菜品信息，包括厨房、商品价格与餐道对应关系等字段，false只返回菜品与分类对应关系，一般只需要false即可）
            int selectType = 1;//外卖
            bool v2 = false;//多价格首次匹配

            // The storeId stays a string. detail, selectType and v2 are fixed, so every call asks
            // for the takeout menu in the short form.
            var contentObj = new { storeId = storeId, detail = isDetail, selectType = selectType, v2 = v2 };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            var res = this.Request(CanDaoApiUrl, param).ToString();

            return JsonConvert.DeserializeObject<DTO.DataModel.CanDao.GetProductMenuResult.Root>(res);
        }

        /// <summary>
        /// 获取未读订单
        /// </summary>
        /// <param name="type">取类型 0.全部订单 1.新订单  2.商家已读 3.商家接单 4.商家拒绝接单 5.备餐完成 6.骑士接单 7.送餐完成 15.退单申请中 16.退单成功 17.退单驳回 18.下单失败（餐道）  22.约时单   23约时单预出餐（错峰出餐）24，退款成功 25线下已支付 26已催单 27预结算（老格式） 28预结算新（骑士信息）</param>
        /// <returns></returns>
        public DTO.DataModel.CanDao.GetUnReadOrderResult.Root GetUnreadOrder(int type, string storeId, DateTime lastRequestDate)
        {
            var actionName = "candao.orderStandard.getUnreadOrder";

            // DateTime.MinValue acts as "never pulled": the window then starts one hour before
            // RMSDateTime.Now. Any other value is sent as given, formatted as year-month-day with
            // a 24-hour clock.
            var lastRequestDateTxt = lastRequestDate == DateTime.MinValue ? RMSDateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss") : lastRequestDate.ToString("yyyy-MM-dd HH:mm:ss");//上次拉取订单的时间
            // Only the single bound store is queried, wrapped in a one-element list.
            var contentObj = new { type = type, lastRequestDate = lastRequestDateTxt, storeIds = new List<string> { storeId } };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            var res = this.Request(CanDaoApiUrl, param).ToString();

            return JsonConvert.DeserializeObject<DTO.DataModel.CanDao.GetUnReadOrderResult.Root>(res);
        }

        /// <summary>
        /// 获取订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public DTO.DataModel.CanDao.GetOrderResult.Root GetOrder(string orderId)
        {
            var actionName = "candao.orderStandard.getOrder";

            var contentObj = new { orderId = orderId };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            var res = this.Request(CanDaoApiUrl, param).ToString();

            return JsonConvert.DeserializeObject<DTO.DataModel.CanDao.GetOrderResult.Root>(res);
        }

        /// <summary>
        /// 反馈订单已读
        /// </summary>
        /// <param name="type">取类型 1.新订单 6.骑士接单 7.送餐完成 15.退单申请中 16.退单成功 17.退单驳回 20.催单 25线下支付</param>
        /// <param name="orderIds">订单ID列表</param>
        /// <returns></returns>
        public void OrderReadCallback(int type, List<string> orderIds)
        {
            var actionName = "candao.orderStandard.orderReadCallback";

            var contentObj = new { type = type, orderIds = orderIds };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            // Passes false, so a business status other than 1 is ignored and the call returns
            // quietly. Network, HTTP and parse failures still throw, because Request's catch block
            // rethrows them.
            var res = this.Request(CanDaoApiUrl, param, false) as string;
        }

        /// <summary>
        /// 外卖取消订单
        /// </summary>
        /// <param name="orderId">外卖订单号</param>
        /// <param name="cancelReason">取消原因</param>
        public void ExtApiCancelOrder(string orderId, string cancelReason)
        {
            var actionName = "candao.orderStandard.extApiCancelOrder";

            var contentObj = new { orderId = orderId, cancelReason = cancelReason };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            // Non-throwing mode, so a rejected cancellation is only visible in the debug log
            // written by Request.
            this.Request(CanDaoApiUrl, param, false);
        }

        /// <summary>
        /// 拉取退款单
        /// </summary>
        /// <returns></returns>
        public DTO.DataModel.CanDao.GetRefundApplyResult.Root GetRefundApplyByBrandId(string storeId, DateTime lastRequestDate)
        {
            var actionName = "candao.orderStandard.getRefundApplyByBrandId";

            // Uses the same one-hour fallback window as GetUnreadOrder when lastRequestDate is
            // DateTime.MinValue.
            var lastRequestDateTxt = lastRequestDate == DateTime.MinValue ? RMSDateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss") : lastRequestDate.ToString("yyyy-MM-dd HH:mm:ss");//上次拉取订单的时间
            var contentObj = new { lastRequestDate = lastRequestDateTxt, storeIds = new List<string> { storeId } };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            var res = this.Request(CanDaoApiUrl, param).ToString();

            return JsonConvert.DeserializeObject<DTO.DataModel.CanDao.GetRefundApplyResult.Root>(res);
        }

        /// <summary>
        /// 外部订单平台-接单接口
        /// </summary>
        /// <param name="orderId">餐道订单号</param>
        public void ExtAcceptOrder(long orderId)
        {
            var actionName = "candao.orderStandard.extAcceptOrder";

            var contentObj = new { orderId = orderId };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            // Non-throwing mode: a refused accept is not reported to the caller, only logged.
            var res = this.Request(CanDaoApiUrl, param, false) as string;
        }

        /// <summary>
        /// 外部订单平台-备餐完成
        /// </summary>
        /// <param name="orderId">餐道订单号</param>
        public void ExtFinishOrder(long orderId)
        {
            var actionName = "candao.orderStandard.extFinishOrder";

            var contentObj = new { orderId = orderId };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            // Non-throwing mode, like ExtAcceptOrder.
            var res = this.Request(CanDaoApiUrl, param, false) as string;
        }

        /// <summary>
        /// 设置订单备餐完成时间
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="isExtId"></param>
        /// <param name="readyTime"></param>
        /// <returns></returns>
        public void SetReadyTime(string orderId, bool isExtId, DateTime readyTime)
        {
            var actionName = "candao.orderStandard.setReadyTime";            

            // readyTime is sent as text in the same 24-hour format as the pull windows. isExtId is
            // passed through unchanged.
            var contentObj = new { orderId = orderId, isExtId = isExtId, readyTime = readyTime.ToString("yyyy-MM-dd HH:mm:ss") };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            // Non-throwing mode, so a rejected ready time does not surface as an exception.
            var res = this.Request(CanDaoApiUrl, param, false) as string;
        }

        /// <summary>
        /// 获取备注分组
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="menuId"></param>
        /// <param name="pid"></param>
        public DTO.DataModel.CanDao.GetGroupDataResult.Root GetGroupData(int storeId, int menuId, int pid)
        {
            var actionName = "candao.product.getGroupData";

            var contentObj = new { storeId = storeId, menuId = menuId, pid = pid };
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            var res = this.Request(CanDaoApiUrl, param).ToString();

            return JsonConvert.DeserializeObject<DTO.DataModel.CanDao.GetGroupDataResult.Root>(res);
        }

        /// <summary>
        /// 推送骑手信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="deliverName"></param>
        /// <param name="deliverPhone"></param>
        public void ReceiveDeliveryInfo(long orderId,string deliverName,string deliverPhone)
        {
            var actionName = "candao.rider.receiveDeliveryInfo";

            // The rider id is a fixed text, and deliverPlatform and biz are fixed numbers. Only
            // the order id, name and phone vary per call.
            var contentObj = new { orderId = orderId,deliverPlatform = 100 ,riderId = "门店骑手",riderName = deliverName,riderPhone = deliverPhone,biz=7};
            var content = JsonConvert.SerializeObject(contentObj);
            var param = this.BuildParam(actionName, content);

            // Non-throwing mode: a failed rider push does not interrupt the caller.
            var res = this.Request(CanDaoApiUrl, param, false) as string;
        }


        /// <summary>
        /// 构造请求参数
        /// </summary>
        /// <param name="actionName">餐道请求方法名</param>
        /// <param name="content">请求业务数据(json)</param>
        /// <returns></returns>
        private string BuildParam(string actionName, string content)
        {
            // Builds the timestamp in milliseconds since the Unix epoch. The epoch is moved into
            // local time and subtracted from local now, so the offset cancels.
            DateTime dateStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime localDateStart = TimeZone.CurrentTimeZone.ToLocalTime(dateStart);
            DateTime now = DateTime.Now;
            // Ticks are 100 ns units, so dividing by 10000 yields milliseconds. For example, 1.5 s
            // after the epoch is 15,000,000 ticks, which gives 1500.
            var timeStamp = (now.Ticks - localDateStart.Ticks) / 10000;

            //令牌计算 accessToken+actionName+secret+timestamp+content md5小写
            var token = SecurityUtil.ConvertToMD5(_accessKey + actionName + _secret + timeStamp.ToString() + (string.IsNullOrWhiteSpace(content) ? "" : content));

            // The business JSON is embedded as a string field, so it ends up JSON-encoded twice.
            // brandId carries the access key. The signature covers the exact content text sent, so
            // content must not be changed after signing.
            var param = new
            {
                brandId = _accessKey, 
                actionName = actionName,
                content = content,
                timestamp = timeStamp,
                secureToken = token
            };

            // The returned text is the whole request body that Request posts.
            return JsonConvert.SerializeObject(param);
        }

        /// <summary>
        /// 请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private object Request(string url, string content, bool throwBussinessException = true)
        {
            // Timed only so the debug log can report how long the round trip took.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            StreamWriter writer = null;
            StreamReader reader = null;

            try
            {
                // The scheme check ignores case. The callback is assigned to the static
                // ServicePointManager, so it applies to every later HTTPS request in the process,
                // not just this one.
                if (url.ToLower().StartsWith("https"))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                }

                // The 10000 ms timeout is 10 seconds. Turning off Expect100Continue makes the body
                // go out with the headers instead of waiting for a 100 reply.
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json;charset=UTF-8";
                request.Timeout = 10000;
                request.ServicePoint.Expect100Continue = false;
                // StreamWriter over a stream writes UTF-8 without a byte-order mark, which matches
                // the declared charset.
                writer = new StreamWriter(request.GetRequestStream());
                writer.Write(content);
                writer.Flush();

                // GetResponse throws WebException on a non-success HTTP status or a timeout, and
                // that exception lands in the catch block below.
                reader = new StreamReader(request.GetResponse().GetResponseStream());

                string responseText = reader.ReadToEnd();

                // The log line includes the full signed request and the raw reply, written before
                // any status check.
                LogUtil.Debug($"请求{url},参数：{content},返回{responseText},timespan={sw.ElapsedMilliseconds}ms");

                // The reply is expected to be an envelope with status, msg and data. Only status 1
                // counts as success.
                var result = JsonConvert.DeserializeObject<DTO.DataModel.CanDao.ApiResult>(responseText);
                if (result.status != 1)
                {
                    // When throwBussinessException is false, a failed status falls through and
                    // data is returned anyway, whatever the reply holds.
                    if (throwBussinessException)
                    {
                        throw new MessageException("请求错误:" + result.msg);
                    }
                }
                return result.data;
            }
            catch (Exception ex)
            {
                // Every exception is logged with its stack and rethrown as a new MessageException
                // that keeps only the message. This includes the business error thrown above, so
                // callers see the message text alone.
                LogUtil.Error("请求" + url + "错误", ex);
                throw new MessageException(ex.Message);
            }
            finally
            {
                // Streams are closed on both success and failure, and each is guarded for the case
                // where setup failed before it was created.
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }

                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }

                sw = null;
            }
        }

        /// <summary>
        /// Accepts a server certificate only when the TLS stack reported no policy errors at all.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
