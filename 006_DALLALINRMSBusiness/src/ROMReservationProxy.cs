/*
 * Handles table reservations for the current shop through ROMBase remote calls, using one lazily
 * created instance. EditOnlineOrder posts the whole booking model as compressed JSON to a URL
 * built from the NewBook operation and a query string that carries the shop key. The other methods
 * build a BusinessRequest with the method name and the shop key passed through
 * SecurityUtil.ConvertToMD5, and most put their business fields in a second BusinessRequest passed
 * to RemoteCall. Methods returning ResponseBookOrderData return null on a blank response, while
 * the list methods return an empty list.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    ///<summary>
    /// ROMReservationProxy 与订单相关的数据获取端代理
    ///</summary>
    public class ROMReservationProxy : ROMBase
    {
        private ROMReservationProxy()
        {
        }

        private static object _instanceLock = new object();
        private static ROMReservationProxy _instance = null;
        public static ROMReservationProxy Instance
        {
            get
            {
                // Double-checked creation: after the first call no lock is taken, and the inner
                // check under _instanceLock keeps concurrent first callers to one instance.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMReservationProxy();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// The model is serialized to JSON and compressed with CommonUtil.Compress, and the
        /// compressed header with value 1 is sent alongside that body, so the header and the
        /// compression step must change together.
        /// </summary>
        public ResponseBookOrderData EditOnlineOrder(PosBookPModel model)
        {
            var json = JsonConvert.SerializeObject(model);
            // The shop key goes into the URL query string, which SignUtil.GetQueryString builds
            // from a sorted dictionary; any keys added later stay in sorted order.
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var url = GetRequestUrl("NewBook", SignUtil.GetQueryString(dic));
            var zipBytes = CommonUtil.Compress(json);

            var res = (string)RemoteCall(url, zipBytes, otherHeaders: new Dictionary<string, string> { { "compressed", "1" } }, withDefaultHeader: true);
            ResponseBookOrderData result = null;
            if (!string.IsNullOrWhiteSpace(res))
            {
                result = DeserializeObject<ResponseBookOrderData>(res);
            }

            // Null when the response was blank; deserialization errors are not caught here.
            return result;
        }
        
        /// <summary>
        /// Sends the phone number under the key Phone and the address flag under IsNeedAddress,
        /// both in the single request, not in a second business request.
        /// </summary>
        public List<CustomerAndTypeModel> QueryReservationCustomers(string mobile, bool isNeedAddress = false)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetCustomers";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("Phone", mobile);
            request.Parameters.Add("IsNeedAddress", isNeedAddress);
            var res = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(res))
            {
                var result = DeserializeObject<List<CustomerAndTypeModel>>(res);
                // Each customer is normalised: a null address list becomes an empty one so later
                // code can iterate it, and every address takes the customer's Phone as its Mobile,
                // overwriting any value from the response. For example, a customer with Phone P
                // and two addresses ends with both addresses holding Mobile P.
                result.ForEach(o =>
                {
                    if (o.CustomerAddress == null)
                    {
                        o.CustomerAddress = new List<CustomerAddressViewModel>();
                    }
                    o.CustomerAddress.ForEach(t =>
                    {
                        t.Mobile = o.Phone;
                    });
                });
                return result;
            }
            else
            {
                // A blank response yields an empty list rather than null.
                return new List<CustomerAndTypeModel>();
            }
        }
        /// <summary>
        /// 查询客户电话List
        /// </summary>
        public List<string> QueryReservationCustomerMobiles(string searchMobile)
        {
            // The search text goes under the key searchMobile, and a blank response yields an
            // empty list rather than null.
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "GetCustomerMobiles";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("searchMobile", searchMobile);
            var res = RemoteCall(request, true);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<List<string>>(res);
            }
            else
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// OnlineOrderId and the yesNo flag from model travel in the second request while the shop
        /// key stays in the first, and the method returns null on a blank response.
        /// </summary>
        public ResponseBookOrderData BookConfirmYes(PosBookConfirmYesPModel model)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "BookConfirmYes";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            BusinessRequest business = new BusinessRequest();
            business.Parameters = new Dictionary<string, object>();
            business.Parameters.Add("OnlineOrderId", model.OnlineOrderId);
            business.Parameters.Add("yesNo", model.yesNo);
            var res = RemoteCall(request, business);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<ResponseBookOrderData>(res);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The cancel reason and the cancelling user travel with OnlineOrderId in the second
        /// request; a null return means a blank response, so callers must check it before reading
        /// fields.
        /// </summary>
        public ResponseBookOrderData CancelBookOrder(int onlineOrderId, int cancelReasonId, int cancelUserId)
        {
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "CancelBookOrder";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            BusinessRequest business = new BusinessRequest();
            business.Parameters = new Dictionary<string, object>();
            business.Parameters.Add("OnlineOrderId", onlineOrderId);
            business.Parameters.Add("CancelReasonId", cancelReasonId);
            business.Parameters.Add("CancelUserId", cancelUserId);
            var res = RemoteCall(request, business);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<ResponseBookOrderData>(res);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 修改负责服务员
        /// </summary>
        public ResponseBookOrderData ChangeSaleman(int onlineOrderId, int salemanId)
        {
            // Same two-request shape as CancelBookOrder, with OnlineOrderId and SalemanId as the
            // business fields and null returned on a blank response.
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "ChangeSaleman";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            BusinessRequest business = new BusinessRequest();
            business.Parameters = new Dictionary<string, object>();
            business.Parameters.Add("OnlineOrderId", onlineOrderId);
            business.Parameters.Add("SalemanId", salemanId);
            var res = RemoteCall(request, business);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<ResponseBookOrderData>(res);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取订单详情
        /// </summary>
        public ResponseBookOrderData GetBookOrderDetail(int onlineOrderId)
        {
            // The remote method name is BookOrderDetail, which differs from this method's name.
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "BookOrderDetail";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            BusinessRequest business = new BusinessRequest();
            business.Parameters = new Dictionary<string, object>();
            business.Parameters.Add("OnlineOrderId", onlineOrderId);
            var res = RemoteCall(request, business);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<ResponseBookOrderData>(res);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 退还预订订金
        /// </summary>
        public ResponseBookOrderData BookRefundAmount(PosBookRefundAmountPModel requestModel)
        {
            // Copies six fields of requestModel into the business parameters under the keys
            // written below, including PayMentPatternId with that casing; requestModel must not be
            // null, or the first property read throws.
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "BookRefundAmount";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            BusinessRequest business = new BusinessRequest();
            business.Parameters = new Dictionary<string, object>();
            business.Parameters.Add("BusinessDate", requestModel.BusinessDate);
            business.Parameters.Add("Deposit", requestModel.Deposit);
            business.Parameters.Add("OnlineOrderId", requestModel.OnlineOrderId);
            business.Parameters.Add("OperatorId", requestModel.OperatorId);
            business.Parameters.Add("PayMentPatternId", requestModel.PayMentPatternId);
            business.Parameters.Add("TerminalId", requestModel.TerminalId);

            var res = RemoteCall(request, business);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<ResponseBookOrderData>(res);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 预订入座
        /// </summary>
        public ResponseBookOrderData BookTableSeat(uint onlineOrderId, Int64 diningOrderId)
        {
            // Here onlineOrderId is uint while CancelBookOrder takes int, and the value goes into
            // the parameter dictionary boxed with its own type; diningOrderId is a 64-bit value,
            // as in ImportOrder.
            BusinessRequest request = new BusinessRequest();
            request.MethodName = "BookTableSeat";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            BusinessRequest business = new BusinessRequest();
            business.Parameters = new Dictionary<string, object>();
            business.Parameters.Add("OnlineOrderId", onlineOrderId);
            business.Parameters.Add("DiningOrderId", diningOrderId);
            var res = RemoteCall(request, business);
            if (!string.IsNullOrWhiteSpace(res))
            {
                return DeserializeObject<ResponseBookOrderData>(res);
            }
            else
            {
                return null;
            }
        }
    }
}
