/*
 * Wraps the Eleme takeout calls made through ElmApiService and keeps shop flags, order counts and
 * order lists on the instance for callers to read. Init retries the shop read several times before
 * setting IsInit, IsOpen and IsAutoConfirmOrder. GetNeedHandleOrders is polled after that to
 * refresh the counts and the new, refund and cancel lists, and it returns them merged. The order
 * actions each build a fresh service, forward one call and treat any reply other than "success" as
 * an error. ConfirmOrder logs that error and rethrows it only on request, while the others throw a
 * MessageException directly.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataDTO.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 饿了么外卖服务
    /// </summary>
    public class InternalElmTakeout : InternalTakeout
    {
        #region Fields

        /// <summary>
        /// 饿了么外卖新订单（需要接单的）
        /// </summary>
        public List<ElmReceiveOrderViewModel> NewOrders { get; private set; } = new List<ElmReceiveOrderViewModel>();

        /// <summary>
        /// 饿了么外卖退款订单
        /// </summary>
        public List<ElmReceiveOrderViewModel> RefundOrders { get; private set; } = new List<ElmReceiveOrderViewModel>();

        /// <summary>
        /// 饿了么外卖取消订单
        /// </summary>
        public List<ElmReceiveOrderViewModel> CancelOrders { get; private set; } = new List<ElmReceiveOrderViewModel>();


        /// <summary>
        /// 饿了么外卖已接新订单取消的订单
        /// </summary>
        public List<string> RemoveNewOrders { get; private set; } = new List<string>();

        #endregion
        /// <summary>
        /// Does no work; IsInit, IsOpen and IsAutoConfirmOrder are filled only by Init.
        /// </summary>
        public InternalElmTakeout()
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            try
            {
                // Stays null until one shop call returns, which is what the check after the loop
                // tests.
                DALLALIN.RMS.DTO.DataDTO.Business.OShopResult shopResult = null;
                // The loop runs for i from 0 to 5, so there are up to six calls. The first call
                // that returns ends it through break.
                for (int i = 0; i <= 5; i++)
                {
                    try
                    {
                        shopResult = new ElmApiService().ElemeGetShop();
                        break;
                    }
                    catch (Exception ex)
                    {
                        // The attempt number is logged as i + 1, so the attempts appear as 1 to 6.
                        LogUtil.Error($"第{i + 1}次初始化饿了么外卖错误", ex);
                    }
                }

                //如果没有初始化成功, 就记录网络问题日志
                if (shopResult == null)
                {
                    // Reached only when all six attempts threw; this step adds just a log line
                    // about the network.
                    LogUtil.Error("饿了么外卖初始化失败！请检查网络是否正常!");
                }

                //设置为已初始化
                this.IsInit = true;

                // The open state is read from the nested OShop object of the reply, and only the
                // value 1 counts as open.
                this.IsOpen = shopResult.OShop.isOpen == 1;
                // The auto-accept flag is taken as the service reports it.
                this.IsAutoConfirmOrder = shopResult.IsAutoTakeOrder;

                
            }
            catch (Exception ex)
            {
                LogUtil.Error("初始化饿了么外卖错误", ex);
            }
        }

        /// <summary>
        /// 设置自动接单状态
        /// </summary>
        /// <returns></returns>
        public void SetAutoConfirmOrder(bool enable)
        {
            // Sends the auto-accept setting to the service without changing the local
            // IsAutoConfirmOrder flag.
            new ElmApiService().SetElmIsAutoTakeOrder(enable);
        }

        /// <summary>
        /// 设置营业状态
        /// </summary>
        /// <returns></returns>
        public void SetIsOpen(bool enable)
        {
            // Sends the open state to the service; IsOpen here changes only when Init runs again.
            new ElmApiService().ElemeUpdateShop(enable);
        }


        /// <summary>
        /// 获取饿了么 各种状态數量和信息
        /// </summary>
        /// <returns></returns>
        public List<ElmReceiveOrderViewModel> GetNeedHandleOrders()
        {
            //调用饿了么外卖接口获取订单统计数量
            try
            {
                // Stays null if all attempts below throw, which skips the refresh block and leaves
                // the lists as they were.
                DALLALIN.RMS.DTO.DataDTO.Business.OOrderResult.OOrderCount result = null;
                // Allows up to three attempts. tryCount drops before each call and is set to zero
                // on success, so with three failures it goes 3, 2, 1, 0 and the loop ends with
                // result still null.
                int tryCount = 3;
                while (tryCount > 0)
                {
                    try
                    {
                        tryCount--;
                        result = new ElmApiService().ElemeOrderGetAllOrderCount();
                        tryCount = 0;
                    }
                    catch (Exception ex)
                    {
                        // A failed attempt is only logged, and the loop continues while tryCount
                        // is above zero.
                        LogUtil.Error("获取饿了么数据错误", ex);
                    }

                }

                List<ElmReceiveOrderViewModel> allOrders = new List<ElmReceiveOrderViewModel>();

                // The counts are reset whether or not a result arrived, so a failed refresh shows
                // zero counts while the lists keep their previous contents.
                InitCounts();

                if (result != null)
                {

                    // The counts are the service's totals, not the sizes of the lists built below.
                    NewOrderCount = result.UnprocessOrdersCount;
                    CancelOrderCount = result.CancelOrdersCount;
                    ReturnOrderCount = result.RefundOrdersCount;

                    //未处理订单
                    NewOrders = result.NewOrders.Select(m =>
                    {
                        // Each Eleme order is copied into a view model by ObjectCopyUtil, and the
                        // property gets a new list on every successful refresh.
                        return ObjectCopyUtil.CopyFrom<DALLALIN.RMS.DTO.DataDTO.Business.ElmApiResult.OOrder, DALLALIN.RMS.DTO.DataModel.ElmReceiveOrderViewModel>(m);
                    }).ToList();


                    //退款订单
                    RefundOrders = result.RefundOrders.Select(m =>
                    {
                        return ObjectCopyUtil.CopyFrom<DALLALIN.RMS.DTO.DataDTO.Business.ElmApiResult.OOrder, DALLALIN.RMS.DTO.DataModel.ElmReceiveOrderViewModel>(m);
                    }).ToList();


                    //取消订单
                    CancelOrders = result.CancelOrders.Select(m =>
                    {
                        return ObjectCopyUtil.CopyFrom<DALLALIN.RMS.DTO.DataDTO.Business.ElmApiResult.OOrder, DALLALIN.RMS.DTO.DataModel.ElmReceiveOrderViewModel>(m);

                    }).ToList();

                    //汇总所有订单
                    allOrders.AddRange(NewOrders);
                    // The merged list keeps the order new, then refund, then cancel.
                    allOrders.AddRange(RefundOrders);
                    allOrders.AddRange(CancelOrders);
                }

                return allOrders;
            }
            catch (Exception ex)
            {
                // An error outside the retry loop is logged and turned into an empty list, so
                // callers never see an exception from this method.
                LogUtil.Error("获取饿了么数据错误", ex);
            }

            return new List<ElmReceiveOrderViewModel>();
        }

        /// <summary>
        /// 确认饿了么外卖订单
        /// </summary>
        /// <param name="orderId"></param>
        public static void ConfirmOrder(string orderId, long rmsOrderId, bool throwError = false)
        {
            // Static, so confirming needs no initialised instance; each call creates its own
            // ElmApiService.
            try
            {
                var result = new ElmApiService().ElemeConfirmOrderLite(orderId, rmsOrderId);
                // Any reply other than exactly "success" is raised as a MessageException whose
                // message is the reply text.
                if (result != "success")
                {
                    throw new Evt.Framework.Common.MessageException(result);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("饿了么接单错误！", ex);
                // The failure is always logged, and it reaches the caller only when throwError is
                // true.
                if (throwError)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 同意退款
        /// </summary>
        /// <param name="orderId"></param>
        public void ElemeAgreeRefund(string orderId)
        {
            // Has no catch, so a failed refund approval always reaches the caller.
            var result = new ElmApiService().ElemeAgreeRefundLite(orderId);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="orderId"></param>
        public void ElemeCancelOrder(string orderId, string type, string remark)
        {
            // The type and remark strings go to the service unchanged; a reply other than
            // "success" is thrown.
            var result = new ElmApiService().ElemeCancelOrderLite(orderId, type, remark);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }
        
        /// <summary>
        /// 自配送开始配送
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="phone"></param>
        /// <exception cref="Evt.Framework.Common.MessageException"></exception>
        public static void StartDeliveryBySelf(string orderId, string phone)
        {
            // Static and unlogged: a failed start of self-delivery is thrown to the caller as a
            // MessageException.
            var result = new ElmApiService().StartDeliveryBySelf(orderId, phone);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }

        /// <summary>
        /// 自配送完成配送
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="phone"></param>
        /// <exception cref="Evt.Framework.Common.MessageException"></exception>
        public static void CompleteDeliveryBySelf(string orderId, string phone)
        {
            // Same check as starting self-delivery; nothing here checks that delivery was started
            // first.
            var result = new ElmApiService().CompleteDeliveryBySelf(orderId, phone);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }


        /// <summary>
        /// 拒绝退款
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="reason"></param>
        public void ElemeDisagreeRefund(string orderId, string reason)
        {
            // Passes the single reason text through and throws on any reply other than "success".
            var result = new ElmApiService().ElemeDisagreeRefundLitee(orderId, reason);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }
    }
}
