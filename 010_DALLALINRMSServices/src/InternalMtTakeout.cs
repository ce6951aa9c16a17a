/*
 * Wraps the Meituan takeout calls, all sent through the shared ROMMtTakeoutProxy.Instance, and
 * keeps shop flags, counts and order lists on the instance. Init retries the shop read and also
 * copies the expiry message. MeituanOrderRemindCount refreshes four counts and four lists,
 * including confirmed orders not yet synced, and returns nothing, so callers read the properties
 * afterwards. Order ids are longs here. The confirm methods log and optionally rethrow, the refund
 * and cancel actions fill a default remark and throw on failure, and the sync-status setters only
 * log errors.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using static DALLALIN.RMS.DTO.DataModel.MtApiResult;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 美团外卖服务
    /// </summary>
    public class InternalMtTakeout : InternalTakeout
    {
        #region Fields

        /// <summary>
        /// 新订单 未处理
        /// </summary>
        public List<MTOrderViewModel> NewOrders { get; private set; } = new List<MTOrderViewModel>();



        /// <summary>
        /// Orders waiting on a refund decision, replaced by each MeituanOrderRemindCount call that
        /// gets a non-null result.
        /// </summary>
        public List<MTOrderViewModel> RefundOrders { get; private set; } = new List<MTOrderViewModel>();

        /// <summary>
        /// 取消订单
        /// </summary>
        public List<MTOrderViewModel> CancelOrders { get; private set; } = new List<MTOrderViewModel>();

        /// <summary>
        /// 已确认订单
        /// </summary>
        public List<MTOrderViewModel> ConfirmedOrders { get; private set; } = new List<MTOrderViewModel>();

        /// <summary>
        /// 美团外卖已接新订单取消的订单
        /// </summary>
        public List<string> RemoveNewOrders { get; private set; } = new List<string>();

        #endregion
        /// <summary>
        /// Does no work; the shop flags and ExprieMessage are set only by Init.
        /// </summary>
        public InternalMtTakeout()
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            try
            {
                // Stays null until a shop call returns, which the check after the loop relies on.
                Config shopResult = null;
                // Makes up to six calls, for i from 0 through 5, and leaves at the first one that
                // returns.
                for (int i = 0; i <= 5; i++)
                {
                    try
                    {
                        shopResult = ROMMtTakeoutProxy.Instance.MeituanShopInfo();
                        break;
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"第{i + 1}次初始化美团外卖错误", ex);
                    }
                }
                //如果没有初始化成功, 就记录网络问题日志
                if (shopResult == null)
                {
                    // Reached only when all six calls threw; this step adds only a log line.
                    LogUtil.Error("美团外卖初始化失败！请检查网络是否正常!");
                }

                //设置为已初始化
                this.IsInit = true;

                // Only the value 1 counts as open.
                this.IsOpen = shopResult.IsOpen == 1;
                this.IsAutoConfirmOrder = shopResult.IsAutoConfirmOrder;
                // The expiry message from the shop reply is stored with the other flags.
                ExprieMessage = shopResult.ExpireMessage;
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化美团外卖错误", ex);
            }
        }

        /// <summary>
        /// 设置自动接单状态
        /// </summary>
        /// <returns></returns>
        public void SetAutoConfirmOrder(bool enable)
        {
            // Forwards the auto-accept setting without changing the local IsAutoConfirmOrder flag.
            ROMMtTakeoutProxy.Instance.SetMeituanIsAutoTakeOrder(enable);
        }

        /// <summary>
        /// 设置营业状态
        /// </summary>
        /// <returns></returns>
        public void SetIsOpen(bool enable)
        {
            // Forwards the open state; IsOpen is changed only by Init.
            ROMMtTakeoutProxy.Instance.SetMeituanShopOpenStatus(enable);
        }


        /// <summary>
        /// 获取美团外卖 各种状态數量和信息
        /// </summary>
        /// <returns></returns>
        public void MeituanOrderRemindCount()
        {
            MTOrderCount result = null;
            // A single call with no retry and no catch, so a proxy exception goes straight to the
            // caller.
            result = ROMMtTakeoutProxy.Instance.MeituanOrderRemindCountV2();
            LogUtil.Debug("美团_MeituanOrderRemindCount:" + CommonUtil.ToJSON2(result));
            // The counts are reset after the fetch and before the null check. When the result is
            // null, every count is reset while the four lists keep their previous contents.
            InitCounts();
            //未处理订单
            if (result != null)
            {
                // Besides the three usual counts, this also fills ConfirmedOrderCount from the
                // unsynced-confirmed total.
                NewOrderCount = result.UnConfirmCount;
                CancelOrderCount = result.UnCancleSyncCount;
                ReturnOrderCount = result.WaiteRefundCount;
                ConfirmedOrderCount = result.UnSyncConfirmedCount;
                // The lists are the result's own list objects, assigned as they are with no copy
                // or mapping step.
                NewOrders = result.UnProcessConfirmOrders;
                RefundOrders = result.UnProcessRefundOrders;
                CancelOrders = result.CancleOrders;
                ConfirmedOrders = result.UnSyncConfrimedOrders;
            }
        }

        /// <summary>
        /// 确认美团外卖订单
        /// </summary>
        /// <param name="orderId"></param>
        public static void ConfirmOrder(long orderId, long rmsOrderId, bool throwError = false)
        {
            // Static; every call goes through the shared proxy instance.
            try
            {
                var result = ROMMtTakeoutProxy.Instance.MeituanConfirmOrder(orderId, rmsOrderId);
                // An order that was already confirmed is not an error. A "success" reply passes,
                // and so does a reply containing the already-confirmed text, so confirming twice
                // stays quiet.
                if (result != "success" && !result.Contains("订单已经确认过了"))
                {
                    throw new Evt.Framework.Common.MessageException(result);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("美团接单错误！", ex);
                // The failure is always logged, and it is rethrown only when throwError is true.
                if (throwError)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 处理已接单的美团订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="rmsOrderId"></param>
        /// <param name="throwError"></param>
        /// <exception cref="Evt.Framework.Common.MessageException"></exception>
        public static void HandleConfirmedOrder(long orderId, long rmsOrderId, bool throwError = false)
        {
            try
            {

                // Passes the platform order id and the local order id together, as ConfirmOrder
                // does.
                var result = ROMMtTakeoutProxy.Instance.MeituanHandleConfirmedOrder(orderId, rmsOrderId);
                // Unlike ConfirmOrder, only an exact "success" counts here.
                if (result != "success")
                {
                    throw new Evt.Framework.Common.MessageException(result);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("处理美团已确认订单错误！", ex);
                if (throwError)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 获取待接单的外卖美团订单
        /// </summary>
        /// <returns></returns>
        public List<MTOrderListQueryModel> GetNewOrders()
        {
            // The status text "NEW" is passed with the fixed arguments 1 and 500, and only the
            // Data list of the reply is returned.
            return ROMMtTakeoutProxy.Instance.MeituanOrders("NEW", 1, 500).Data;
        }

        /// <summary>
        /// 获取等待取消的外卖订单
        /// </summary>
        /// <returns></returns>
        public List<MTOrderListQueryModel> GetCancelOrders()
        {
            // Same call shape as GetNewOrders, with the status text "CANCLE" spelled as the proxy
            // expects it.
            return ROMMtTakeoutProxy.Instance.MeituanOrders("CANCLE", 1, 500).Data;
        }

        /// <summary>
        /// 获取等待退款的外卖订单
        /// </summary>
        /// <returns></returns>
        public List<MTOrderListQueryModel> GetRefundOrders()
        {
            // Same call shape, with the status text "REFUND".
            return ROMMtTakeoutProxy.Instance.MeituanOrders("REFUND", 1, 500).Data;
        }



        /// <summary>
        /// 根据订单Id获取订单详细
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public MTOrderViewModel GetDetailById(long orderId)
        {
            // Returns the proxy's detail model directly, with no error handling.
            return ROMMtTakeoutProxy.Instance.MeituanOrderDetail(orderId);
        }

        /// <summary>
        /// 设置美团外卖取消订单状态
        /// </summary>
        /// <returns></returns>
        public void SetMeituanCancleOrderSyncStatus(long orderId)
        {
            // Errors are logged and swallowed, so the caller cannot tell whether the cancel sync
            // status was recorded.
            try
            {
                ROMMtTakeoutProxy.Instance.SetMeituanCancleOrderSyncStatus(orderId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("设置美团外卖取消状态错误", ex);
            }
        }

        /// <summary>
        /// 设置美团外卖已经确认订单
        /// </summary>
        /// <returns></returns>
        public void SetMeituanOrderSyncStatus(long orderId)
        {
            // Marks the confirmed order as synced; a failure is logged and not passed on.
            try
            {
                ROMMtTakeoutProxy.Instance.SetMeituanOrderSyncStatus(orderId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("设置美团外卖取消状态错误", ex);
            }
        }

        /// <summary>
        /// 同意退款
        /// </summary>
        /// <param name="orderId"></param>
        public void MeituanAgreeRefund(long orderId, string remark)
        {
            // Only an exactly empty remark is replaced with the default text; a null remark is
            // passed on unchanged.
            if (remark == string.Empty)
            {
                remark = "同意退款";
            }
            // Throws with the reply text when the proxy answers anything other than "success".
            var result = ROMMtTakeoutProxy.Instance.MeituanAgreeRefund(orderId, remark);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }

        /// <summary>
        /// 拒绝退款
        /// </summary>
        /// <param name="orderId"></param>
        public void MeituanRejectRefund(long orderId, string remark)
        {
            // Uses the same empty-remark default as refund approval, with refusal wording.
            if (remark == string.Empty)
            {
                remark = "拒绝退款";
            }
            var result = ROMMtTakeoutProxy.Instance.MeituanRejectRefund(orderId, remark);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="orderId"></param>
        public void MeituanCancleOrder(long orderId, string reasonCode, string remark)
        {
            // An empty remark gets a default text. The reason code is passed through unchanged as
            // a string.
            if (remark == string.Empty)
            {
                remark = "取消订单";
            }
            // A reply other than "success" is thrown as a MessageException for the caller to
            // handle.
            var result = ROMMtTakeoutProxy.Instance.MeituanCancleOrder(orderId, reasonCode, remark);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }
    }
}
