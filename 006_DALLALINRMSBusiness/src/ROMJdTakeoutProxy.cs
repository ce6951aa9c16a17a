/*
 * Sends takeout-platform store and order requests to head office through the inherited RemoteCall.
 * Callers reach one lazily created instance through Instance. Each public method gets a request
 * from CreateRequest, which sets the remote method name and the MD5 of the configured shop key.
 * The method then adds its arguments, keyed by their C# parameter names, and calls RemoteCall with
 * 20 as the second argument. Order ids are sent as long values. Only the store query deserializes
 * its reply (null on blank), and every other method, including the open/close switch, returns the
 * reply text unchanged.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Takeout-platform (JD) calls made through head office. Every request carries the MD5 of the
    /// shop key, and the remote method name is the method's own name. Order actions return the raw
    /// reply text, "success" meaning done.
    /// </summary>
    public class ROMJdTakeoutProxy : ROMBase
    {
        /// <summary>
        /// Lock object used only while the single instance is first created.
        /// </summary>
        static object _instanceLock = new object();
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        static ROMJdTakeoutProxy _instance = null;

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain the proxy.
        /// </summary>
        ROMJdTakeoutProxy()
        { }

        public static ROMJdTakeoutProxy Instance
        {
            get
            {
                // Once the instance exists, this check returns it without taking the lock.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        // Checked again under the lock, so two threads that both saw null still
                        // produce only one instance.
                        if (_instance == null)
                        {
                            _instance = new ROMJdTakeoutProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        //门店信息
        public JdStoreInfoResult JdGetStoreInfo()
        {
            var result = RemoteCall(CreateRequest("JdGetStoreInfo"), 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                // Deserialized only when the reply has content; otherwise the caller gets null.
                return DeserializeObject<JdStoreInfoResult>(result);
            }
            return null;
        }

        //设置门店营业状态
        public string JdUpdateShopCloseStatus(bool enable)
        {
            var request = CreateRequest("JdUpdateShopCloseStatus");
            // The key comes from nameof; renaming the parameter changes the key sent.
            request.Parameters.Add(nameof(enable), enable);
            return RemoteCall(request, 20);
        }

        /// <summary>
        /// 待处理订单：Item1 新订单，Item2 取消申请，Item3 退单申请；无数据时为三个空列表
        /// </summary>
        public Tuple<List<JdOrderInfo>, List<JdOrderInfo>, List<JdOrderInfo>> GetAllJdTakeoutOrderCount()
        {
            // The reply is expected as a three-list tuple: new orders, cancel requests, then
            // refund requests.
            var result = RemoteCall(CreateRequest("GetAllJdTakeoutOrderCount"), 20);
            Tuple<List<JdOrderInfo>, List<JdOrderInfo>, List<JdOrderInfo>> orders = null;
            if (!string.IsNullOrWhiteSpace(result))
            {
                orders = DeserializeObject<Tuple<List<JdOrderInfo>, List<JdOrderInfo>, List<JdOrderInfo>>>(result);
            }
            // Missing lists become empty ones. For example, a blank reply gives three empty lists,
            // and a reply with only Item3 null keeps Item1 and Item2.
            return new Tuple<List<JdOrderInfo>, List<JdOrderInfo>, List<JdOrderInfo>>(
                orders?.Item1 ?? new List<JdOrderInfo>(),
                orders?.Item2 ?? new List<JdOrderInfo>(),
                orders?.Item3 ?? new List<JdOrderInfo>());
        }

        //接单（isAgree 为 false 时拒单）
        public string JdTakeoutConfirmOrder(long orderId, long rmsOrderId, bool isAgree)
        {
            var request = CreateRequest("JdTakeoutConfirmOrder");
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(rmsOrderId), rmsOrderId);
            // One remote method serves both accepting and rejecting, chosen by this flag.
            request.Parameters.Add(nameof(isAgree), isAgree);
            return RemoteCall(request, 20);
        }

        //取消订单
        public string JdTakeoutCancelOrder(long orderId, string remark)
        {
            var request = CreateRequest("JdTakeoutCancelOrder");
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(remark), remark);
            return RemoteCall(request, 20);
        }

        //同意退单
        public string JdTakeoutAgreeRefund(long orderId)
        {
            var request = CreateRequest("JdTakeoutAgreeRefund");
            request.Parameters.Add(nameof(orderId), orderId);
            return RemoteCall(request, 20);
        }

        //拒绝退单
        public string JdTakeoutDisagreeRefund(long orderId, string reason)
        {
            var request = CreateRequest("JdTakeoutDisagreeRefund");
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(reason), reason);
            return RemoteCall(request, 20);
        }

        //商家自送：开始配送
        public string JdTakeoutOrderSerllerDelivery(long orderId, string @operator)
        {
            var request = CreateRequest("JdTakeoutOrderSerllerDelivery");
            request.Parameters.Add(nameof(orderId), orderId);
            // nameof(@operator) yields "operator" without the @, so that is the key head office
            // receives.
            request.Parameters.Add(nameof(@operator), @operator);
            return RemoteCall(request, 20);
        }

        //商家自送：配送完成
        public string JdTakeoutDeliveryComplete(long orderId)
        {
            var request = CreateRequest("JdTakeoutDeliveryComplete");
            request.Parameters.Add(nameof(orderId), orderId);
            return RemoteCall(request, 20);
        }

        /// <summary>
        /// The shop key is added first. A caller adding "shopKey" again would make Dictionary.Add
        /// throw.
        /// </summary>
        private BusinessRequest CreateRequest(string methodName)
        {
            var request = new BusinessRequest();
            request.MethodName = methodName;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            return request;
        }
    }
}
