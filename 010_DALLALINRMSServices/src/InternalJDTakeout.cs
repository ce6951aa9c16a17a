/*
 * Wraps JdTakeoutApiService and creates a fresh instance for every call. Init reads the store's
 * open state and the auto-accept setting. GetNeedHandleOrders fetches the new, cancelled and
 * refund order lists and converts them to view models. The remaining methods each send a single
 * order action and treat any reply other than the text "success" as failure, throwing a
 * MessageException that carries the reply. ConfirmOrder differs: it also accepts an
 * already-confirmed reply and throws only when asked to. Init and GetNeedHandleOrders retry their
 * remote call a fixed number of times and log failures instead of throwing.
 */
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 京东外卖服务
    /// </summary>
    public class InternalJDTakeout : InternalTakeout
    {
        /// <summary>
        /// 新外卖订单
        /// </summary>
        public List<JdReceiveOrderViewModel> NewOrders { get; private set; } = new List<JdReceiveOrderViewModel>();

        /// <summary>
        /// 新退款订单
        /// </summary>
        public List<JdReceiveOrderViewModel> RefundOrders { get; private set; } = new List<JdReceiveOrderViewModel>();

        /// <summary>
        /// 已取消订单
        /// </summary>
        public List<JdReceiveOrderViewModel> CancelOrders { get; private set; } = new List<JdReceiveOrderViewModel>();

        /// <summary>
        /// 过期的订单
        /// </summary>
        public List<string> RemoveNewOrders { get; private set; } = new List<string>();


        /// <summary>
        /// 初始化服务
        /// </summary>
        public void Init()
        {
            try
            {
                JdStoreInfoResult storeInfo = null;
                var retryTime = 0;
                // retryTime is incremented before each attempt, so the loop makes at most six
                // attempts (retryTime 1 to 6) and stops at the first one that returns.
                while (retryTime <= 5)
                {
                    retryTime++;
                    try
                    {
                        storeInfo = new JdTakeoutApiService().ElemeGetShop();
                        break;
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"第{retryTime}次初始化京东外卖错误", ex);
                    }
                }
                // When every attempt fails, storeInfo stays null and the failure is logged. The
                // read of closeStatus below then throws into the outer catch, which leaves IsOpen
                // and IsAutoConfirmOrder unchanged.
                if (storeInfo == null)
                {
                    LogUtil.Error("京东外卖初始化失败！请检查网络是否正常!");
                }
                IsInit = true;

                // A closeStatus of 0 counts as open. Auto-accept is on only when the stored
                // EnabledJdAutoAcceptOrder value is exactly "1".
                IsOpen = storeInfo.closeStatus == 0;

                var service = new SystemKeyValueCollect();
                IsAutoConfirmOrder = service["EnabledJdAutoAcceptOrder"] == "1";
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化京东外卖错误", ex);
            }
        }

        /// <summary>
        /// 设置自动接单
        /// </summary>
        public void SetAutoConfirmOrder(bool enable)
        {
            // Only sends the setting to the remote service; IsAutoConfirmOrder is not updated
            // here.
            new JdTakeoutApiService().SetJdIsAutoTakeOrder(enable);
        }

        /// <summary>
        /// 设置是否营业
        /// </summary>
        public void SetIsOpen(bool enable)
        {
            new JdTakeoutApiService().JdUpdateShopCloseStatus(enable);
        }

        /// <summary>
        /// 获取业务列表
        /// </summary>
        public List<JdReceiveOrderViewModel> GetNeedHandleOrders()
        {
            try
            {
                Tuple<List<JdOrderInfo>, List<JdOrderInfo>, List<JdOrderInfo>> data = null;
                var retry = 3;
                // retry counts down once per attempt and is forced to 0 on success, so there are
                // at most three attempts. If all of them fail, data stays null and an empty list
                // is returned.
                while (retry > 0)
                {
                    try
                    {
                        retry--;
                        data = new JdTakeoutApiService().JdTakeoutOrderGetAllOrderCount();
                        retry = 0;
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"获取京东数据错误", ex);
                    }
                }
                var list = new List<JdReceiveOrderViewModel>();
                InitCounts();
                if (data != null)
                {
                    // Item1, Item2 and Item3 are read as new, cancelled and refund orders. The
                    // counts come from the raw lists before conversion.
                    NewOrderCount = data.Item1.Count;
                    CancelOrderCount = data.Item2.Count;
                    ReturnOrderCount = data.Item3.Count;

                    NewOrders = data.Item1.Select(m => ConvertToJdTakeoutViewModel(m)).ToList();
                    CancelOrders = data.Item2.Select(m => ConvertToJdTakeoutViewModel(m)).ToList();
                    RefundOrders = data.Item3.Select(m => ConvertToJdTakeoutViewModel(m)).ToList();

                    // The combined list runs new, then refund, then cancelled, which differs from
                    // the order of the assignments above.
                    list.AddRange(NewOrders);
                    list.AddRange(RefundOrders);
                    list.AddRange(CancelOrders);
                }
                return list;
            }
            catch (Exception ex)
            {
                LogUtil.Error($"获取京东数据错误", ex);
            }
            return new List<JdReceiveOrderViewModel>();
        }

        private JdReceiveOrderViewModel ConvertToJdTakeoutViewModel(JdOrderInfo jdOrder)
        {
            // Copies the matching fields, sets orderId from JdOrderId, parses the Product JSON
            // text into product view models and divides each product's skuJdPrice by 100 in place.
            var result = ObjectCopyUtil.CopyFrom<JdOrderInfo, JdReceiveOrderViewModel>(jdOrder);
            result.orderId = jdOrder.JdOrderId;
            result.Products = JsonConvert.DeserializeObject<List<JdOrderProductViewModel>>(jdOrder.Product);
            result.Products.ForEach(m=>m.skuJdPrice = m.skuJdPrice/100);
            return result;
        }

        /// <summary>
        /// 接受订单
        /// </summary>
        /// <param name="orderId"></param>
        public static void ConfirmOrder(long orderId, long rmsOrderId, bool throwError = false)
        {
            try
            {
                var data = new JdTakeoutApiService().JdTakeoutConfirmOrder(orderId, rmsOrderId);
                // A reply containing the already-confirmed message is treated like success, so
                // confirming an order twice does not raise an error.
                if (data != "success" && !data.Contains("订单已经确认过了"))
                {
                    throw new MessageException(data);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("京东接单错误！", ex);
                // With throwError false, every failure is only logged, including a rejected reply.
                if (throwError)
                    throw ex;
            }
        }

        /// <summary>
        /// 拒绝订单
        /// </summary>
        /// <param name="orderId"></param>
        public void RejectOrder(long orderId, long rmsOrderId = 0)
        {
            var data = new JdTakeoutApiService().JdTakeoutRejectOrder(orderId, rmsOrderId);
            if (data != "success")
            {
                throw new MessageException(data);
            }
        }


        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="orderId"></param>
        public void CancelOrder(long orderId, string remark = "")
        {
            var info = new JdTakeoutApiService().CancelOrder(orderId, remark);
            if (info != "success")
            {
                throw new MessageException(info);
            }
        }
        /// <summary>
        /// 京东同意退款
        /// </summary>
        /// <param name="orderId"></param>
        public void JdAgreeRefund(long orderId)
        {
            var info = new JdTakeoutApiService().AgreeRefund(orderId);
            if (info != "success")
            {
                throw new MessageException(info);
            }
        }

        /// <summary>
        /// 京东拒绝退款
        /// </summary>
        /// <param name="orderId"></param>
        public void JdRejectRefund(long orderId, string remark = "")
        {
            // Only an empty string is replaced by the default remark; a null remark is passed on
            // unchanged.
            if (remark == string.Empty)
            {
                remark = "拒绝退款";
            }
            var info = new JdTakeoutApiService().DisagreeRefund(orderId, remark);
            if (info != "success")
            {
                throw new MessageException(info);
            }
        }

        /// <summary>
        /// 自配送
        /// </summary>
        public static void OrderSerllerDelivery(long orderId, string @operator)
        {
            var info = new JdTakeoutApiService().OrderSerllerDelivery(orderId, @operator);
            if (info != "success")
            {
                throw new MessageException(info);
            }
        }

        public static void DeliveryComplete(long orderId)
        {
            // As with the other actions, any reply except "success" is thrown as a
            // MessageException.
            var info = new JdTakeoutApiService().DeliveryComplete(orderId);
            if (info != "success")
            {
                throw new MessageException(info);
            }
        }
    }
}
