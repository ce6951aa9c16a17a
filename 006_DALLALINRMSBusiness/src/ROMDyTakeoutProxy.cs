/*
 * Sends takeout operations for the Douyin channel to the remote business service and returns its
 * replies. Each method builds a BusinessRequest with a method name and parameters, adds the MD5 of
 * the shop key as shopKey, and calls RemoteCall with 8. Most return the raw reply string, or null
 * when it is blank. DouyinOrderGetAllOrderCount instead fetches orders, saves them to the local
 * database, acknowledges their sync ids through UpdateSyncStatus, and returns them split by
 * business type after ConvertToDyOrder has turned them into OOrder objects.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
using static DALLALIN.RMS.DTO.DataDTO.Business.DyApiResult;

namespace DALLALIN.RMS.Business
{
    public class ROMDyTakeoutProxy : ROMBase
    {
        private static object _instanceLock = new object();
        private static ROMDyTakeoutProxy _instance = null;

        private ROMDyTakeoutProxy()
        {

        }

        /// <summary>
        /// Lazy singleton with double-checked locking, the same pattern as the other ROM proxies.
        /// </summary>
        public static ROMDyTakeoutProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMDyTakeoutProxy();
                        }
                    }
                }

                return _instance;
            }
        }


        /// <summary>
        /// Returns null when the reply is blank or deserializes to null; otherwise the parsed
        /// OShopResult is returned as is.
        /// </summary>
        public OShopResult DouyinGetShop()
        {
            BusinessRequest req = new BusinessRequest();
            req.MethodName = "DouyinGetShop";
            req.Parameters = new Dictionary<string, object>();
            // In this request and every one below, the shop key is sent as its MD5 hash rather
            // than the key itself.
            req.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string resultStr = RemoteCall(req, 8);
            if (!string.IsNullOrWhiteSpace(resultStr))
            {
                var result = JsonConvert.DeserializeObject<OShopResult>(resultStr);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// A blank reply gives null, and a reply that is not valid JSON for OShop makes
        /// DeserializeObject throw.
        /// </summary>
        public OShop DouyinUpdateShop(bool enable)
        {
            BusinessRequest req = new BusinessRequest();
            req.MethodName = "DouyinUpdateShop";
            req.Parameters = new Dictionary<string, object>();
            req.Parameters.Add("enable", enable);
            req.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string resultStr = RemoteCall(req, 8);
            if (!string.IsNullOrWhiteSpace(resultStr))
            {
                return JsonConvert.DeserializeObject<OShop>(resultStr);
            }
            return null;
        }

        /// <summary>
        /// Both the string orderId and the numeric rmsOrderId are sent. The reply is returned
        /// unparsed, so the caller must read success or failure from it.
        /// </summary>
        public string DouYinWMConfirmOrder(string orderId, long rmsOrderId)
        {
            BusinessRequest req = new BusinessRequest();
            req.MethodName = "DouYinWMConfirmOrder";
            req.Parameters = new Dictionary<string, object>();
            req.Parameters.Add("orderId", orderId);
            req.Parameters.Add("rmsOrderId", rmsOrderId);
            req.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string resultStr = RemoteCall(req, 8);
            if (!string.IsNullOrWhiteSpace(resultStr))
            {
                return resultStr;
            }
            return null;
        }

        /// <summary>
        /// Cancelling is done by sending the DouYinWMRejectOrder method with the reason code and
        /// text.
        /// </summary>
        public string DouyinCancelOrderLite(string orderId, int reasonCode, string reasonDesc)
        {
            BusinessRequest req = new BusinessRequest();
            req.MethodName = "DouYinWMRejectOrder";
            req.Parameters = new Dictionary<string, object>();
            req.Parameters.Add("orderId", orderId);
            req.Parameters.Add("reasonCode", reasonCode);
            req.Parameters.Add("reasonDesc", reasonDesc);
            req.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string resultStr = RemoteCall(req, 8);
            if (!string.IsNullOrWhiteSpace(resultStr))
            {
                return resultStr;
            }
            return null;
        }

        public string DouyinAgreeRefundLite(string orderId)
        {
            BusinessRequest req = new BusinessRequest();
            req.MethodName = "DouYinWMAgreeRefund";
            req.Parameters = new Dictionary<string, object>();
            req.Parameters.Add("orderId", orderId);
            req.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string resultStr = RemoteCall(req, 8);
            if (!string.IsNullOrWhiteSpace(resultStr))
            {
                return resultStr;
            }
            return null;
        }

        /// <summary>
        /// Sends the refund refusal with its reason code and text; a blank reply becomes null.
        /// </summary>
        public string DouyinDisagreeRefundLitee(string orderId, int reasonCode, string reasonDesc)
        {
            BusinessRequest req = new BusinessRequest();
            req.MethodName = "DouYinWMDisagreeRefund";
            req.Parameters = new Dictionary<string, object>();
            req.Parameters.Add("orderId", orderId);
            req.Parameters.Add("reasonCode", reasonCode);
            req.Parameters.Add("reasonDesc", reasonDesc);
            req.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string resultStr = RemoteCall(req, 8);
            if (!string.IsNullOrWhiteSpace(resultStr))
            {
                return resultStr;
            }
            return null;
        }

        /// <summary>
        /// The phone and deliveryStatus are forwarded as given, with no checks here.
        /// </summary>
        public string UpdateDeliveryBySelf(string orderId, string phone, int deliveryStatus)
        {
            BusinessRequest req = new BusinessRequest();
            req.MethodName = "DouYinWMDeliveryBySelf";
            req.Parameters = new Dictionary<string, object>();
            req.Parameters.Add("orderId", orderId);
            req.Parameters.Add("phone", phone);
            req.Parameters.Add("deliveryStatus", deliveryStatus);
            req.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string resultStr = RemoteCall(req, 8);
            if (!string.IsNullOrWhiteSpace(resultStr))
            {
                return resultStr;
            }
            return null;
        }

        /// <summary>
        /// Always returns a tuple of three lists, never null, holding orders with businessType 1, 2
        /// and 3 in that order. A blank reply, a null list or an empty list all yield three empty
        /// lists.
        /// </summary>
        public Tuple<List<OOrder>, List<OOrder>,List<OOrder>> DouyinOrderGetAllOrderCount()
        {
            BusinessRequest req = new BusinessRequest();
            req.MethodName = "DouyinOrderGetAllOrderCount";
            req.Parameters = new Dictionary<string, object>();
            req.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string resultStr = RemoteCall(req, 8);
            if (!string.IsNullOrWhiteSpace(resultStr))
            {
                //业务类型1-配送 2-自提 3-快递
                var result = JsonConvert.DeserializeObject<List<DyOrderInfo>>(resultStr);
                if (result != null && result.Count > 0)
                {
                    //记录到本地数据库
                    var sql = new DataAccessExtend<DyOrderInfo>(DbUtil.DataManager).ConstructReplaceIntoSql(result);
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                    // Every received order is acknowledged, including any whose businessType is
                    // not 1, 2 or 3. Such orders are stored locally but left out of the returned
                    // tuple.
                    UpdateSyncStatus(result.Select(t => t.syncId).ToList());
                    return new Tuple<List<OOrder>, List<OOrder>,List<OOrder>>(result.Where(t=>t.businessType == 1).Select(t => {return ConvertToDyOrder(t); }).ToList(),
                        result.Where(t=>t.businessType == 2).Select(t => {return ConvertToDyOrder(t); }).ToList(),
                        result.Where(t=>t.businessType == 3).Select(t=> { return ConvertToDyOrder(t); }).ToList());
                }
            }
            return new Tuple<List<OOrder>, List<OOrder>, List<OOrder>>(new List<OOrder>(), new List<OOrder>() ,new List<OOrder>());
        }
        /// <summary>
        /// Copies the DyOrderInfo fields into an OOrder, using orderId for both id and orderId.
        /// products arrives as a JSON string and is parsed into product objects.
        /// </summary>
        private OOrder ConvertToDyOrder(DyOrderInfo t)
        {
            var r=  new OOrder()
            {
                id = t.orderId,
                orgId = t.orgId,
                poiId=t.poiId,
                orderId=t.orderId,
                certificateCount=t.certificateCount,
                certificates=t.certificates,
                shopNumber=t.shopNumber,
                isBook=t.isBook,
                isSelfDeliver=t.isSelfDeliver,
                sysExpectTime=t.sysExpectTime,
                remark=t.remark,
                receiverName=t.receiverName,
                receiverPhone=t.receiverPhone,
                secretNumber=t.secretNumber,
                province=t.province,
                city=t.city,
                district=t.district,
                town=t.town,
                locationAddress=t.locationAddress,
                deliveryStatus=t.deliveryStatus,
                riderName=t.riderName,
                riderPhone=t.riderPhone,
                deliveryUpdateTime=t.deliveryUpdateTime,
                products=Newtonsoft.Json.JsonConvert.DeserializeObject<List<OOrder.Product>>(t.products),
                payAmount=t.payAmount,
                originAmount=t.originAmount,
                merchantDiscountAmount=t.merchantDiscountAmount,
                platformDiscountAmount=t.platformDiscountAmount,
                productOriginAmount=t.productOriginAmount,
                payDiscountAmount=t.payDiscountAmount,
                originDeliverFee=t.originDeliverFee,
                payDeliverFee=t.payDeliverFee,
                orderCreateTime=t.orderCreateTime,
                orderPayTime=t.orderPayTime,
                orderUpdateTime=t.orderUpdateTime,
                orderStatus=t.orderStatus,
                cancelApplySource=t.cancelApplySource,
                cancelReasons=t.cancelReasons,
                poiCancelReasons=t.poiCancelReasons,
                rejectReasons=t.rejectReasons,
                refuseAuditReasons=t.refuseAuditReasons,
                isRefundPass=t.isRefundPass,
                status=t.Status,
                refundStatus=t.RefundStatus,
            };
            // Divides the two product amounts and each commodity item's price by 100, skipping
            // null commodity or item lists at any level. Order-level amounts such as payAmount are
            // copied without scaling.
            if (r!=null && r.products!=null)
            {
                r.products.ForEach(product =>
                {
                    product.origin_amount = product.origin_amount / 100;
                    product.product_origin_amount = product.product_origin_amount / 100;
                    if (product.commodities != null)
                    {
                        product.commodities.ForEach(c =>
                        {
                            if (c.items != null)
                            {
                                c.items.ForEach(i =>
                                {
                                    i.price = i.price / 100;
                                });
                            }
                        });
                    }
                });
            }
            return r;
        }

        /// <summary>
        /// The reply is discarded, so the caller learns of a failure only if RemoteCall throws.
        /// </summary>
        public void UpdateSyncStatus(List<int> syncIds)
        {
            BusinessRequest req = new BusinessRequest();
            req.MethodName = "UpdateDouYinOrderSyncStatus";
            req.Parameters = new Dictionary<string, object>();
            req.Parameters.Add("syncIds", syncIds);
            req.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            RemoteCall(req, 8);
        }
    }
}
