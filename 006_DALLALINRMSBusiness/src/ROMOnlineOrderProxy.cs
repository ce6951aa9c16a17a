/*
 * Wraps the remote online-order operations for the current shop behind one lazily created shared
 * instance. Each public method builds a BusinessRequest from a remote method name and a parameter
 * dictionary, including the shop key passed through SecurityUtil.ConvertToMD5, and hands it to a
 * ROMBase call helper. Calls that carry every field in one request go through RemoteCallWCT.
 * Others use RemoteCall with a second BusinessRequest, or with a URL for order detail. Response
 * strings become DTOs through DeserializeObject, and a blank response maps to an empty model, an
 * empty list, an empty string or null, depending on the method.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using System.Net.Http;
using System.Security.AccessControl;
using DALLALIN.RMS.DTO.DataDTO;

namespace DALLALIN.RMS.Business
{
    public class ROMOnlineOrderProxy : ROMBase
    {
        /// <summary>
        /// The private constructor leaves Instance as the only way to get an object, so all callers
        /// share the ROMBase state of one proxy.
        /// </summary>
        private ROMOnlineOrderProxy() { }

        private static object _instanceLock = new object();

        private static ROMOnlineOrderProxy _instance = null;

        public static ROMOnlineOrderProxy Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, and the inner check
                // under the lock stops a second thread that also passed the outer check from
                // building another instance.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMOnlineOrderProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Parameters are sent under the exact keys written below, so orderNumId goes out as
        /// OlOrderId, and diningTableType and orderType go out as DiningTableType and OrderType;
        /// renaming a key changes what the remote operation receives.
        /// </summary>
        public PosOrderVModel GetOrders(string orderNum, int pageSize, int pageIndex, int orderNumId, int diningTableType, int orderType)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetOrders";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("orderNum", orderNum);
            request.Parameters.Add("pageSize", pageSize);
            request.Parameters.Add("pageIndex", pageIndex);
            request.Parameters.Add("OlOrderId", orderNumId);
            request.Parameters.Add("DiningTableType", diningTableType);
            request.Parameters.Add("OrderType", orderType);
            var res = RemoteCallWCT(request);
            PosOrderVModel result = null;
            // A null, empty or whitespace-only response skips deserialization and leaves result
            // null.
            if (!string.IsNullOrWhiteSpace(res))
            {
                result = DeserializeObject<DTO.DataDTO.PosOrderVModel>(res);
            }
            // Unless an exception is thrown, callers get a non-null model: a blank response, or
            // one that deserializes to null, yields an empty Orders list with RecordCount 0, so
            // paging code can read it without null checks.
            if (result != null)
            {
                return result;
            }
            else
            {
                return new PosOrderVModel()
                {
                    Orders = new List<OnlineOrderVModel>(),
                    RecordCount = 0,
                };
            }
        }

        /// <summary>
        /// 微信预点单
        /// </summary>
        public PosOrderVModel GetWxPreOrders(string orderNum, int pageSize, int pageIndex, int orderNumId, int diningTableType, int orderType)
        {
            // The parameters and the empty-model fallback copy GetOrders, and only the remote
            // method name differs, so a change made to one method's parameter set is not carried
            // over to the other.
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetWxPreOrders";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("orderNum", orderNum);
            request.Parameters.Add("pageSize", pageSize);
            request.Parameters.Add("pageIndex", pageIndex);
            request.Parameters.Add("OlOrderId", orderNumId);
            request.Parameters.Add("DiningTableType", diningTableType);
            request.Parameters.Add("OrderType", orderType);
            var res = RemoteCallWCT(request);
            PosOrderVModel result = null;
            if (!string.IsNullOrWhiteSpace(res))
            {
                result = DeserializeObject<DTO.DataDTO.PosOrderVModel>(res);
            }
            if (result != null)
            {
                return result;
            }
            else
            {
                return new PosOrderVModel()
                {
                    Orders = new List<OnlineOrderVModel>(),
                    RecordCount = 0,
                };
            }
        }

        /// <summary>
        /// The response is not inspected and there is no try/catch, so any exception from
        /// RemoteCallWCT reaches the caller.
        /// </summary>
        public void DeleteOrder(uint orderId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "DeleteOrder";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("OnlineOrderId", orderId);
            RemoteCallWCT(request);
        }

        /// <summary>
        /// Fetches from a caller-supplied URL instead of a BusinessRequest, with a null parameter
        /// dictionary and the default headers; unlike GetOrders it returns null on a blank
        /// response, so callers must check.
        /// </summary>
        public OnlineOrderVModel GetOrderDetail(string url)
        {
            var res = (string)RemoteCall(url, (Dictionary<string, string>)null, withDefaultHeader: true);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<DTO.DataDTO.OnlineOrderVModel>(res);
            }
            return null;
        }

        /// <summary>
        /// The response text is returned as it is, and only a null or whitespace-only response is
        /// replaced with string.Empty, so a response of three spaces comes back as an empty string.
        /// </summary>
        public string ImportOrder(string shopCode, uint onlineOrderId, Int64 diningOrderId, int diningTableId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "ImportOrder";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("OnlineOrderId", onlineOrderId);
            request.Parameters.Add("DiningOrderId", diningOrderId);
            request.Parameters.Add("diningTableId", diningTableId);
            var res = RemoteCallWCT(request);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return res;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The remote method name is GetOrderPayments. The shop key travels in request, while
        /// onlineOrderId travels in a separate BusinessRequest passed as the second argument to
        /// RemoteCall.
        /// </summary>
        public List<OnlinePayVModel> GetPosOrderPayments(int onlineOrderId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetOrderPayments";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            BusinessRequest business = new BusinessRequest();
            business.Parameters = new Dictionary<string, object>();
            business.Parameters.Add("onlineOrderId", onlineOrderId);
            var res = RemoteCall(request, business);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<List<OnlinePayVModel>>(res);
            }
            else
            {
                // A blank response yields an empty list rather than null.
                return new List<OnlinePayVModel>();
            }
        }

        /// <summary>
        /// 提单催单通知
        /// </summary>
        public void PickupRemindNotify(Int64 diningOrderId)
        {
            // As in GetPosOrderPayments, the shop key and diningOrderId travel in two separate
            // requests, and exceptions from RemoteCall are not caught here.
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "PickupRemindNotify";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            BusinessRequest business = new BusinessRequest();
            business.Parameters = new Dictionary<string, object>();
            business.Parameters.Add("diningOrderId", diningOrderId);
            var res = RemoteCall(request, business);
        }
        /// <summary>
        /// 将线上订单设置为不允许享受会员优惠
        /// </summary>
        public void SetOnlineOrderUseMemberPreferential(Int64 diningOrderId,int useType=1)
        {
            // Any exception from building or sending the request is logged through LogUtil.Error
            // and then swallowed, so the caller cannot tell success from failure; useType is 1
            // when the caller omits it.
            try
            {
                BusinessRequest request = new BusinessRequest();
                request.MethodName = "SetOnlineOrderUseMemberPreferential";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                request.Parameters.Add("diningOrderId", diningOrderId);
                request.Parameters.Add("useType", useType);
                var res = RemoteCallWCT(request);
            }
            catch (Exception ex)
            {
                LogUtil.Error($"将线上订单设置为不允许享受会员优惠异常", ex);
            }
        }
    }
}
