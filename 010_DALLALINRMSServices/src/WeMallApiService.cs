/*
 * Polls the remote API through WeMallApi for orders since a static cursor and fetches each order's
 * details. Each order is saved in its own transaction through WeMallTakeoutBiz, and the saved
 * records are sorted into new and refund lists returned through out parameters. The cursor is
 * static, so all instances share it. It moves to the server's last_request_time only when every
 * detail fetch and save succeeded. Exceptions are logged, not thrown.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 聚微量
    /// </summary>
    public class WeMallApiService
    {
        /// <summary>
        /// The first pass after the process starts looks back 24 hours.
        /// </summary>
        private static DateTime _lastRequest = DateTime.Now.AddHours(-24);
        public void DisposeOrder(
            out List<WemallTakeoutOrderInfo> newOrders,
            out List<WemallTakeoutOrderInfo> refundOrders)
        {
            // Both out lists are assigned before anything can throw, so callers get empty lists
            // when the pass fails early.
            newOrders = new List<WemallTakeoutOrderInfo>();
            refundOrders = new List<WemallTakeoutOrderInfo>();
            try
            {
                var service = new WeMallApi();
                var d = service.GetNewOrder(_lastRequest);
                bool hasError = false;

                foreach (var o in d.orders)
                {
                    ApiOrderModel n = null;
                    WemallTakeoutOrderInfo savedOrder = null;
                    try
                    {
                        n = service.GetOrderDetail(o.order_id);
                    }
                    catch (Exception ex)
                    {
                        hasError = true;
                        LogUtil.Error("获取外卖详细错误", ex);
                    }
                    // If the detail fetch or the save failed, savedOrder stays null and is not added
                    // to either list below.
                    if (n != null)
                    {
                        try
                        {
                            DbUtil.DataManager.BeginTransaction();

                            savedOrder = WeMallTakeoutBiz.Instance.Create(n);
                            DbUtil.DataManager.CommitTransaction();
                        }
                        catch (Exception ex)
                        {
                            hasError = true;
                            LogUtil.Error("保存聚微量订单数据错误", ex);
                            DbUtil.DataManager.RollbackTransaction();
                        }
                    }
                    if (savedOrder == null)
                    {
                        continue;
                    }
                    // order_type 1 goes to newOrders and 2 goes to refundOrders. A saved order of
                    // any other type stays in the store but is returned in neither list.
                    switch (o.order_type)
                    {
                        case 1:
                            newOrders.Add(savedOrder);
                            break;
                        case 2:
                            refundOrders.Add(savedOrder);
                            break;
                    }
                }

                if (!hasError)
                {
                    // After a failed pass the cursor stays where it was, so the next call asks
                    // again from the same time. An unparsable last_request_time falls back to five
                    // minutes before now.
                    _lastRequest = TryConvertUtil.ToDateTime(d.last_request_time, DateTime.Now.AddMinutes(-5));
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("处理聚微量订单错误", ex);
            }
        }
    }
}
