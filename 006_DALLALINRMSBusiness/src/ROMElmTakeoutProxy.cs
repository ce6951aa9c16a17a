/*
 * Sends takeout-platform shop and order requests to head office through the inherited RemoteCall.
 * Callers reach one lazily created instance through Instance. Each public method gets a request
 * from CreateRequest, which sets the remote method name and the MD5 of the configured shop key.
 * The method then adds its own arguments, keyed by their C# parameter names, and calls RemoteCall
 * with 20 as the second argument. The shop methods deserialize a non-blank reply into OShop and
 * return null on a blank one; the order actions hand back the reply text unchanged.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using static DALLALIN.RMS.DTO.DataDTO.Business.ElmApiResult;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Takeout-platform (Eleme) calls made through head office. Every request carries the MD5 of
    /// the shop key, and the remote method name is the method's own name. Order actions return
    /// the raw reply text, "success" meaning done.
    /// </summary>
    public class ROMElmTakeoutProxy : ROMBase
    {
        /// <summary>
        /// Lock object used only while the single instance is first created.
        /// </summary>
        static object _instanceLock = new object();
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        static ROMElmTakeoutProxy _instance = null;

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain the proxy.
        /// </summary>
        ROMElmTakeoutProxy()
        { }

        public static ROMElmTakeoutProxy Instance
        {
            get
            {
                // Once the instance exists, this check returns it without taking the lock.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        // Checked again under the lock: two threads can both pass the first check,
                        // and only the first to enter creates the instance.
                        if (_instance == null)
                        {
                            _instance = new ROMElmTakeoutProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        //店铺信息
        public OShop ElemeGetShop()
        {
            // A blank or whitespace reply yields null rather than a deserialization attempt.
            var result = RemoteCall(CreateRequest("ElemeGetShop"), 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<OShop>(result);
            }
            return null;
        }

        //设置店铺营业状态
        public OShop ElemeUpdateShop(bool enable)
        {
            var request = CreateRequest("ElemeUpdateShop");
            // The key comes from nameof, so renaming the C# parameter changes the key head office
            // receives.
            request.Parameters.Add(nameof(enable), enable);
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<OShop>(result);
            }
            return null;
        }

        /// <summary>
        /// 待处理订单：Item1 新订单，Item2 取消申请，Item3 退单申请；无数据时为三个空列表
        /// </summary>
        public Tuple<List<OOrder>, List<OOrder>, List<OOrder>> ElemeOrderGetAllOrderCount()
        {
            // The reply is expected to deserialize into a three-list tuple, with new,
            // cancel-request and refund-request orders in that order.
            var result = RemoteCall(CreateRequest("ElemeOrderGetAllOrderCount"), 20);
            Tuple<List<OOrder>, List<OOrder>, List<OOrder>> orders = null;
            if (!string.IsNullOrWhiteSpace(result))
            {
                orders = DeserializeObject<Tuple<List<OOrder>, List<OOrder>, List<OOrder>>>(result);
            }
            // Each missing list becomes an empty one, so callers can iterate without null checks.
            // For example, a reply whose Item2 is null gives (Item1, empty, Item3), and a blank
            // reply gives three empty lists.
            return new Tuple<List<OOrder>, List<OOrder>, List<OOrder>>(
                orders?.Item1 ?? new List<OOrder>(),
                orders?.Item2 ?? new List<OOrder>(),
                orders?.Item3 ?? new List<OOrder>());
        }

        //接单
        public string ElemeConfirmOrderLite(string orderId, long rmsOrderId)
        {
            var request = CreateRequest("ElemeConfirmOrderLite");
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(rmsOrderId), rmsOrderId);
            // Only the reply text goes back to the caller; the confirmation is judged by comparing
            // it with "success".
            return RemoteCall(request, 20);
        }

        //取消订单
        public string ElemeCancelOrderLite(string orderId, string type, string remark)
        {
            var request = CreateRequest("ElemeCancelOrderLite");
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(type), type);
            request.Parameters.Add(nameof(remark), remark);
            return RemoteCall(request, 20);
        }

        //同意退单
        public string ElemeAgreeRefundLite(string orderId)
        {
            var request = CreateRequest("ElemeAgreeRefundLite");
            request.Parameters.Add(nameof(orderId), orderId);
            return RemoteCall(request, 20);
        }

        //拒绝退单
        public string ElemeDisagreeRefundLitee(string orderId, string reason)
        {
            // The remote name is sent exactly as written. It must match the name head office
            // expects, even if the C# method is renamed.
            var request = CreateRequest("ElemeDisagreeRefundLitee");
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(reason), reason);
            return RemoteCall(request, 20);
        }

        //自配送：开始配送
        public string StartDeliveryBySelf(string orderId, string phone)
        {
            var request = CreateRequest("StartDeliveryBySelf");
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(phone), phone);
            return RemoteCall(request, 20);
        }

        //自配送：配送完成
        public string CompleteDeliveryBySelf(string orderId, string phone)
        {
            var request = CreateRequest("CompleteDeliveryBySelf");
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(phone), phone);
            return RemoteCall(request, 20);
        }

        /// <summary>
        /// The shop key goes in first, and callers add their own entries after it. Dictionary.Add
        /// throws on a duplicate key, so no caller may add another "shopKey".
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
