/*
 * Wraps the Douyin takeout calls made through DyApiService and keeps shop flags, order counts and
 * order lists on the instance for callers to read. Init reads the shop once to set IsInit, IsOpen
 * and IsAutoConfirmOrder. GetNeedHandleOrders is then polled to refresh the counts and the new,
 * refund and cancel lists, and it returns all three merged. The remaining methods forward one
 * order action to the service and treat any reply other than "success" as an error. ConfirmOrder
 * logs that error and rethrows it only on request, while the other actions throw a
 * MessageException straight away.
 */
using DALLALIN.RMS.DTO.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DALLALIN.RMS.DTO.DataDTO.Business;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure.Util;
using System.Timers;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 抖音外卖服务
    /// </summary>
    public class InternalDyTakeout : InternalTakeout
    {
        #region Fields

        /// <summary>
        /// 抖音外卖新订单（需要接单的）
        /// </summary>
        public List<DyReceiveOrderViewModel> NewOrders { get; private set; } = new List<DyReceiveOrderViewModel>();

        /// <summary>
        /// 抖音外卖退款订单
        /// </summary>
        public List<DyReceiveOrderViewModel> RefundOrders { get; private set; } = new List<DyReceiveOrderViewModel>();

        /// <summary>
        /// 抖音外卖取消订单
        /// </summary>
        public List<DyReceiveOrderViewModel> CancelOrders { get; private set; } = new List<DyReceiveOrderViewModel>();


        /// <summary>
        /// 抖音外卖已接新订单取消的订单
        /// </summary>
        public List<string> RemoveNewOrders { get; private set; } = new List<string>();

        #endregion
        /// <summary>
        /// Does no work; the shop flags keep their defaults until Init runs.
        /// </summary>
        public InternalDyTakeout()
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // A failing shop call is logged by the catch below and leaves IsInit, IsOpen and
            // IsAutoConfirmOrder unchanged, because they are set only after the call returns.
            try
            {
                DALLALIN.RMS.DTO.DataDTO.Business.DyApiResult.OShopResult shopResult = new DyApiService().DouyinGetShop();

                //设置为已初始化
                this.IsInit = true;

                // The shop reports its open state as a number, and only the value 1 counts as
                // open.
                this.IsOpen = shopResult.IsOpen == 1;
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
            // Sends the auto-accept setting to the service; the local IsAutoConfirmOrder flag is
            // not changed here, so it reflects the new value only after Init runs again.
            new DyApiService().SetDyIsAutoTakeOrder(enable);
        }

        /// <summary>
        /// 设置营业状态
        /// </summary>
        /// <returns></returns>
        public void SetIsOpen(bool enable)
        {
            // Sends the open state to the service without changing IsOpen locally.
            new DyApiService().DouyinUpdateShop(enable);
        }


        /// <summary>
        /// 获取抖音 各种状态數量和信息
        /// </summary>
        /// <returns></returns>
        public List<DyReceiveOrderViewModel> GetNeedHandleOrders()
        {
            //调用抖音外卖接口获取订单统计数量
            try
            {
                // Stays null if every attempt below throws, and then the whole refresh block
                // further down is skipped.
                DALLALIN.RMS.DTO.DataDTO.Business.DyApiResult.OOrderResult.OOrderCount result = null;
                // Allows up to three attempts: tryCount is lowered before each call and forced to
                // zero on success. With one failure and then a success, it goes 3, 2, 0 and no
                // third call is made.
                int tryCount = 3;
                while (tryCount > 0)
                {
                    try
                    {
                        tryCount--;
                        result = new DyApiService().DouyinOrderGetAllOrderCount();
                        tryCount = 0;
                    }
                    catch (Exception ex)
                    {
                        // A failed attempt is only logged; the loop retries while tryCount is
                        // still above zero.
                        LogUtil.Error("获取饿了么数据错误", ex);
                    }

                }

                List<DyReceiveOrderViewModel> allOrders = new List<DyReceiveOrderViewModel>();

                // The inherited counts are reset even when no result came back, but the three
                // lists keep whatever the last successful refresh left in them.
                InitCounts();

                if (result != null)
                {

                    // The counts come from the service's totals, not from the lengths of the lists
                    // copied below, so the two can differ.
                    NewOrderCount = result.UnprocessOrdersCount;
                    CancelOrderCount = result.CancelOrdersCount;
                    ReturnOrderCount = result.RefundOrdersCount;

                    //未处理订单
                    NewOrders = result.NewOrders.Select(m =>
                    {
                        // Each platform order is copied into a view model by ObjectCopyUtil, and
                        // the property is given a new list rather than having the old one changed
                        // in place.
                        return ObjectCopyUtil.CopyFrom<DALLALIN.RMS.DTO.DataDTO.Business.DyApiResult.OOrder, DyReceiveOrderViewModel>(m);
                    }).ToList();


                    //退款订单
                    RefundOrders = result.RefundOrders.Select(m =>
                    {
                        return ObjectCopyUtil.CopyFrom<DALLALIN.RMS.DTO.DataDTO.Business.DyApiResult.OOrder, DyReceiveOrderViewModel>(m);
                    }).ToList();


                    //取消订单
                    CancelOrders = result.CancelOrders.Select(m =>
                    {
                        return ObjectCopyUtil.CopyFrom<DALLALIN.RMS.DTO.DataDTO.Business.DyApiResult.OOrder, DyReceiveOrderViewModel>(m);

                    }).ToList();

                    //汇总所有订单
                    allOrders.AddRange(NewOrders);
                    // The merged result holds new orders first, then refunds, then cancellations.
                    allOrders.AddRange(RefundOrders);
                    allOrders.AddRange(CancelOrders);
                }

                return allOrders;
            }
            catch (Exception ex)
            {
                // An error after the retries, such as a failing copy, is logged and answered with
                // an empty list instead of an exception.
                LogUtil.Error("获取饿了么数据错误", ex);
            }

            return new List<DyReceiveOrderViewModel>();
        }

        /// <summary>
        /// 确认抖音外卖订单
        /// </summary>
        /// <param name="orderId"></param>
        public static void ConfirmOrder(string orderId, long rmsOrderId, bool throwError = false)
        {
            // Static, so it needs no initialised instance; each call builds its own DyApiService.
            try
            {
                var result = new DyApiService().DouyinConfirmOrderLite(orderId, rmsOrderId);
                // Only the exact reply "success" counts as accepted; any other reply text becomes
                // the message of the thrown exception.
                if (result != "success")
                {
                    throw new Evt.Framework.Common.MessageException(result);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("饿了么接单错误！", ex);
                // The error is always logged but rethrown only when throwError is true, so by
                // default a failed confirmation returns silently.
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
        public void DouyinAgreeRefund(string orderId)
        {
            // Unlike ConfirmOrder, this has no catch. A failure reaches the caller either as the
            // service's own exception or as a MessageException carrying the reply.
            var result = new DyApiService().DouyinAgreeRefundLite(orderId);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="orderId"></param>
        public void DouyinCancelOrder(string orderId, int reasonCode, string reasonDesc)
        {
            // The reason code and text pass through to the service unchanged, and any reply other
            // than "success" is thrown.
            var result = new DyApiService().DouyinCancelOrderLite(orderId, reasonCode, reasonDesc);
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
            // Static like ConfirmOrder, with the same "success" check but no logging, so the
            // caller must handle the exception.
            var result = new DyApiService().StartDeliveryBySelf(orderId, phone);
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
            // Uses the same reply check as starting self-delivery. Nothing here checks that
            // StartDeliveryBySelf was called first.
            var result = new DyApiService().CompleteDeliveryBySelf(orderId, phone);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }


        /// <summary>
        /// 拒绝退款
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="reasonCode"></param>
        /// <param name="reasonDesc"></param>
        public void DouyinDisagreeRefund(string orderId, int reasonCode, string reasonDesc)
        {
            // Refusing a refund passes the reason code and text through and throws on any reply
            // other than "success".
            var result = new DyApiService().DouyinDisagreeRefundLitee(orderId, reasonCode, reasonDesc);
            if (result != "success")
            {
                throw new Evt.Framework.Common.MessageException(result);
            }
        }
    }
}
