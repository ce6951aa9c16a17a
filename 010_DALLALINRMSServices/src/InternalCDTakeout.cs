/*
 * Pulls takeout orders and refund applications through CanDaoApiService and saves each one in its
 * own database transaction through CdTakeoutBiz. It then rebuilds the in-memory lists and
 * per-platform counts from the unhandled orders in the local store. PullOrders runs these three
 * steps in that order, so the lists show whatever the two pulls managed to save. Each pull keeps
 * its own cursor time in a private field and moves it forward only when the whole pass ends
 * without a recorded error, so a failed pass is asked for again from the same point on the next
 * call. Every step logs its exceptions and does not pass them to the caller.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel.CanDao;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 餐道外卖服务
    /// </summary>
    public class InternalCDTakeout : InternalTakeout
    {
        /// <summary>
        /// 新外卖订单
        /// </summary>
        public List<CdOrderViewModel> NewOrders { get; private set; } = new List<CdOrderViewModel>();

        /// <summary>
        /// 新退款订单
        /// </summary>
        public List<CdOrderViewModel> RefundOrders { get; private set; } = new List<CdOrderViewModel>();

        /// <summary>
        /// 已取消订单
        /// </summary>
        public List<CdOrderViewModel> CancelOrders { get; private set; } = new List<CdOrderViewModel>();


        /// <summary>
        /// Per-platform tallies that GetAllOrders recomputes. The Mt counts cover orders whose
        /// FromType is 21 or 31, and the Ele counts cover those whose FromType is 20. Orders of any
        /// other FromType fall in neither.
        /// </summary>
        public int MtNewOrderCount { get; set; }
        public int MtCancelOrderCount { get; set; }
        public int MtReturnOrderCount { get; set; }
        public int EleNewOrderCount { get; set; }
        public int EleCancelOrderCount { get; set; }
        public int EleReturnOrderCount { get; set; }

        public CanDaoApiService Service { get; } = CanDaoApiService.CreateService();

        /// <summary>
        /// Starting cursors taken from RMSDateTime.Now at construction: the first order pull looks
        /// back eight hours and the first refund pull looks back two hours.
        /// </summary>
        private DateTime _lastOrderRequestTime = RMSDateTime.Now.AddHours(-8);
        private DateTime _lastRefundRequesTime = RMSDateTime.Now.AddHours(-2);

        /// <summary>
        /// 拉取订单
        /// </summary>
        public void PullOrders()
        {
            // The two pulls must run before GetAllOrders, because it reads only the local store
            // and not the remote service.
            PullUnReadFromCanDao();
            PullRefundFromCanDao();
            GetAllOrders();
        }
        /// <summary>
        /// 获取业务列表
        /// </summary>
        private void GetAllOrders()
        {
            try
            {
                // Because these are reset before the fetch, a failing fetch leaves the refund and
                // cancel lists and the six platform counts empty. NewOrders, NewOrderCount and
                // ReturnOrderCount keep their previous values in that case.
                RefundOrders = new List<CdOrderViewModel>();
                CancelOrders = new List<CdOrderViewModel>();
                MtNewOrderCount = 0;
                MtCancelOrderCount = 0;
                MtReturnOrderCount = 0;
                EleNewOrderCount = 0;
                EleCancelOrderCount = 0;
                EleReturnOrderCount = 0;


                var orders = CdTakeoutBiz.Instance.GetUnHandleOrders();
                // The three filters are independent, so one order can appear in more than one
                // list. Refunds match any positive IsRefund, while new and cancelled orders need
                // exactly 1.
                NewOrders = orders.FindAll(o => o.IsNew == 1);
                RefundOrders = orders.FindAll(o => o.IsRefund > 0);
                CancelOrders = orders.FindAll(o => o.IsCancel == 1);

                MtNewOrderCount = NewOrders.Count(o => o.Order.FromType == 21 || o.Order.FromType == 31);
                MtCancelOrderCount = CancelOrders.Count(o => o.Order.FromType == 21 || o.Order.FromType == 31);
                MtReturnOrderCount = RefundOrders.Count(o => o.Order.FromType == 21 || o.Order.FromType == 31);
                EleNewOrderCount = NewOrders.Count(o => o.Order.FromType == 20);
                EleCancelOrderCount = CancelOrders.Count(o => o.Order.FromType == 20);
                EleReturnOrderCount = RefundOrders.Count(o => o.Order.FromType == 20);

                NewOrderCount = NewOrders.Count();
                ReturnOrderCount = RefundOrders.Count();
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取订单错误！", ex);
            }
        }
        /// <summary>
        /// 拉取退款单
        /// </summary>
        private void PullRefundFromCanDao()
        {
            try
            {
                var result = Service.GetRefundApply(_lastRefundRequesTime);
                bool isError = false;
                if (result.data != null)
                {
                    foreach (var r in result.data)
                    {
                        // Each refund application gets its own transaction, so a failure rolls
                        // back only that record and the loop goes on with the rest.
                        try
                        {
                            DbUtil.DataManager.BeginTransaction();
                            CdTakeoutBiz.Instance.Create(r);
                            DbUtil.DataManager.CommitTransaction();
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("创建餐道退款申请错误", ex);
                            DbUtil.DataManager.RollbackTransaction();
                            isError = true;
                        }
                    }
                }
                // A failed save keeps the old cursor, so the next pull asks from the same time and
                // receives the already saved records again. An unparsable serverDate falls back to
                // DateTime.Now.
                if (!isError)
                {
                    _lastRefundRequesTime = TryConvertUtil.ToDateTime(result.serverDate, DateTime.Now);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取退款申请错误", ex);
            }
        }

        /// <summary>
        /// 获取新订单
        /// </summary>
        private void PullUnReadFromCanDao()
        {
            var time = _lastOrderRequestTime;

            try
            {
                var orders = new Dictionary<long, int>();

                // The first page starts three seconds before the cursor, which overlaps the
                // previous pass. The dictionary keeps one entry per orderId, with the status of
                // its first occurrence.
                var result = Service.GetUnreadOrder(0, _lastOrderRequestTime.AddSeconds(-3));
                if (result.data != null)
                {
                    foreach (var r in result.data)
                    {
                        if (!orders.ContainsKey(r.orderId))
                        {
                            orders.Add(r.orderId, r.status);
                        }
                    }
                }
                // time holds only the first page's timestamp. The paging loop below does not
                // update it, so this is the value the cursor moves to.
                time = result.timestamp;
                // Further pages are requested for as long as the server sets isContinue, each
                // from the timestamp of the page before.
                while (result.isContinue)
                {
                    result = Service.GetUnreadOrder(0, result.timestamp);
                    if (result.data != null)
                    {
                        foreach (var r in result.data)
                        {
                            if (!orders.ContainsKey(r.orderId))
                            {
                                orders.Add(r.orderId, r.status);
                            }
                        }
                    }
                }
                bool isError = false;
                List<string> readedOrders = new List<string>();
                // Orders are fetched one by one by id. Only a failed GetOrder keeps an id out of
                // readedOrders and sets isError. A failed save is logged and rolled back, but the
                // id is still reported as read.
                foreach (var orderId in orders.Keys)
                {
                    try
                    {
                        var order = Service.GetOrder(orderId.ToString());
                        try
                        {
                            DbUtil.DataManager.BeginTransaction();
                            CdTakeoutBiz.Instance.Create(order);
                            DbUtil.DataManager.CommitTransaction();
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("保存餐道订单数据错误", ex);
                            DbUtil.DataManager.RollbackTransaction();
                        }
                        readedOrders.Add(orderId.ToString());
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("获取餐道订单错误", ex);
                        isError = true;
                    }
                }

                // All fetched ids are marked read in one call after the loop. If that call fails,
                // isError is set and the cursor does not move.
                if (readedOrders.Count > 0)
                {
                    try
                    {
                        Service.OrderReadCallback(0, readedOrders);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("餐道设置已读失败", ex);
                        isError = true;
                    }
                }

                if (!isError)
                {
                    _lastOrderRequestTime = time;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取订单错误", ex);
            }
        }
    }
}
