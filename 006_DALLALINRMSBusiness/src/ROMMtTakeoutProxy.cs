/*
 * Wraps the shop's Meituan takeout operations as remote calls. Each method packs its arguments and
 * a hashed shop key into a BusinessRequest named after the executing method, then sends it through
 * the inherited RemoteCall with 20 as the second argument. Depending on the method, a reply is
 * deserialized into a typed object, returned as the raw string, or reduced to a bool by comparing
 * it with "success". A null or blank reply becomes null, false or an empty list, again by method.
 * The class keeps no state beyond its lazily created single instance, so it imposes no order
 * between calls.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System.Reflection;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;
using static DALLALIN.RMS.DTO.DataModel.MtApiResult;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private.
    /// </summary>
    public class ROMMtTakeoutProxy : ROMBase
    {
        static object _instanceLock = new object();
        static ROMMtTakeoutProxy _instance = null;

        ROMMtTakeoutProxy()
        { }

        public static ROMMtTakeoutProxy Instance
        {
            get
            {
                // Double-checked creation: the first test avoids taking the lock once the instance
                // exists, and the second keeps racing threads from creating two instances.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMMtTakeoutProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        //门店配置信息验证
        public Config MeituanShopInfo()
        {
            // GetCurrentMethod().Name makes the request name "MeituanShopInfo". The only parameter
            // is the hashed shop key.
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // This two-argument RemoteCall overload is used directly as a string, with no cast,
            // throughout this class.
            var result = RemoteCall(request, 20);
            // A reply of only spaces counts as blank and gives null, the same as a null reply.
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<Config>(result);
            }
            return null;
        }

        //获取美团待处理订单数量
        public MTOrderCount MeituanOrderRemindCount()
        {
            // The request matches the V2 method below in every respect except its name:
            // "MeituanOrderRemindCount" here and "MeituanOrderRemindCountV2" there. Both replies
            // are read into the same MTOrderCount type.
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<MTOrderCount>(result);
            }
            return null;
        }

        //获取美团待处理订单数量 V2
        public MTOrderCount MeituanOrderRemindCountV2()
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<MTOrderCount>(result);
            }
            return null;
        }

        //设置美团自动接单
        public string SetMeituanIsAutoTakeOrder(bool isEnable)
        {
            // isEnable is sent as a bool under the key "isEnable", because nameof yields the
            // parameter name.
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(isEnable), isEnable);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var result = RemoteCall(request, 20);
            // A non-blank reply is returned unparsed, so the caller must interpret it. A
            // whitespace-only reply becomes null.
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return null;
        }

        //设置配送端门店营业状态
        public string SetMeituanShopOpenStatus(bool isEnable)
        {
            // Sends the same parameter set as SetMeituanIsAutoTakeOrder; only the method name
            // differs.
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(isEnable), isEnable);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return null;
        }

        //查询门店订单
        public MTOrderQueryResult MeituanOrders(string type, int pageIndex, int pageSize)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            // type, pageIndex and pageSize are forwarded with no range or null check, so any
            // paging limits are enforced only by the receiving side.
            request.Parameters.Add(nameof(type), type);
            request.Parameters.Add(nameof(pageIndex), pageIndex);
            request.Parameters.Add(nameof(pageSize), pageSize);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<MTOrderQueryResult>(result);
            }
            return null;
        }

        //查询订单详情
        public MTOrderViewModel MeituanOrderDetail(long orderId)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            // orderId is a long, so identifiers beyond the int range pass through unchanged.
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return DeserializeObject<MTOrderViewModel>(result);
            }
            return null;
        }

        //自配送骑手取货
        public string MeituanDelivering(long orderId,string courierName,string courierPhone)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(orderId), orderId);
            // These keys are literals that happen to match the parameter names, so renaming
            // courierName or courierPhone will not change the keys sent.
            request.Parameters.Add("courierName", courierName);
            request.Parameters.Add("courierPhone", courierPhone);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return null;
        }

        //自配送骑手送达
        public string MeituanDelived(long orderId)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // The reply is returned raw, with the same blank-to-null rule as the other
            // status-changing calls.
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return null;
        }

        //餐厅手动接单
        public string MeituanConfirmOrder(long orderId,long rmsOrderId)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(orderId), orderId);
            // Both orderId and rmsOrderId are sent under their parameter names.
            request.Parameters.Add(nameof(rmsOrderId), rmsOrderId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return null;
        }

        //已接单订单处理
        public string MeituanHandleConfirmedOrder(long orderId, long rmsOrderId)
        {
            // Sends the same parameters as MeituanConfirmOrder; the method name is the only
            // difference in the request.
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(rmsOrderId), rmsOrderId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return null;
        }

        //退单
        public string MeituanCancleOrder(long orderId,string reasonCode,string remark)
        { 
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(orderId), orderId);
            // reasonCode and remark are added as given, so a null remark is still sent under its
            // key.
            request.Parameters.Add(nameof(reasonCode), reasonCode);
            request.Parameters.Add(nameof(remark), remark);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return null;
        }

        //退款协商同意
        public string MeituanAgreeRefund(long orderId, string remark)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            // Agree and reject send identical parameter sets and differ only in the method name
            // from GetCurrentMethod.
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(remark), remark);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return null;
        }

        //退款协商拒绝
        public string MeituanRejectRefund(long orderId, string remark)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add(nameof(remark), remark);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return null;
        }

        //退单时操作同步
        public bool SetMeituanCancleOrderSyncStatus(long orderId)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                // Only the exact, case-sensitive string "success" yields true. "Success", "
                // success" or any other text gives false, as does a blank reply.
                return result == "success"?true:false;
            }
            return false;
        }

        //订单同步或对账
        public bool SetMeituanOrderSyncStatus(long orderId)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add(nameof(orderId), orderId);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                // Same rule as the cancel sync above: true only for the exact reply "success".
                return result == "success" ? true : false;
            }
            return false;
        }

        //下载美团结算数据
        public List<MeituanSettlementInfo> DownLoadMeituanSettleData(List<string> ids)
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            // The key "orderIds" is a literal that differs from the parameter name ids, so
            // renaming the parameter leaves the key alone. The list object itself is placed in the
            // parameters.
            request.Parameters.Add("orderIds", ids);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            var result = RemoteCall(request, 20);
            if (!string.IsNullOrWhiteSpace(result))
            {
                // Uses JsonConvert directly instead of the inherited DeserializeObject. A reply of
                // the JSON literal null would therefore yield null, not a list.
                return JsonConvert.DeserializeObject<List<MeituanSettlementInfo>>(result);
            }
            // A blank reply yields an empty list rather than null, so callers can iterate the
            // result on that path without a null check.
            return new List<MeituanSettlementInfo>();
        }

        public string CheckThirdTakeoutRemainQuota()
        {
            var request = new BusinessRequest();
            request.MethodName = MethodBase.GetCurrentMethod().Name;
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
             
            // Returns RemoteCall's reply without the blank check the other methods apply, so a
            // null or whitespace reply reaches the caller unchanged.
            return RemoteCall(request, 20);
        }
    }
}
