/*
 * Reads and writes third-party takeout order rows and their event rows through SqlSugar, always
 * using the client returned by BaseBusiness.GetDb. FindOrderList loads recent active orders and
 * maps them into view models, turning the stored integer status columns into enums. UpsertOrder
 * creates new orders with every status column set to zero, while for an existing order it rewrites
 * only the stored order JSON. The five Update*Status methods each write one status column for a
 * single order id, so status progress is kept apart from order content. All methods except
 * FindOrderList catch exceptions and return false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using SqlSugar;

namespace DALLALIN.RMS.Business.Dals
{
    public class ThirdTakeoutBusiness : BaseBusiness
    {
        public ThirdTakeoutBusiness()
        {
        }

        /// <summary>
        /// Uses a caller-supplied SqlSugarClient, handed to BaseBusiness through SetDbClient.
        /// </summary>
        public ThirdTakeoutBusiness(SqlSugarClient db)
        {
            this.SetDbClient(db);
        }

        /// <summary>
        /// 查询订单列表
        /// </summary>
        /// <param name="days">查询最近天数</param>
        /// <returns></returns>
        public async Task<List<ThirdTakeoutOrderVModel>> FindOrderList(int days = 3)
        {
            // The cutoff is midnight at the start of the day `days` days ago. For example, with
            // days = 3 at 15:00 on the 10th it is 00:00 on the 7th. Because the filter is a strict
            // CreatedOn > cutoff, a row stamped exactly at that midnight is excluded.
            DateTime effectiveDate = DateTime.Now.AddDays(-days).Date;
            // Only rows with StatusCode 1 are returned, newest Id first. The whole result is
            // loaded before mapping, so a large `days` value loads that many days of orders into
            // memory.
            var orderInfos = await GetDb().Queryable<TpThirdTakeoutOrderInfo>()
                .Where(t => t.StatusCode == 1 && t.CreatedOn > effectiveDate)
                .OrderByDescending(x => x.Id)
                .ToListAsync();
            // The integer status columns are cast straight to their enums without range checks. A
            // stored value that has no enum member still casts and passes through unchanged.
            // ExpectTime, TotalActualAmount and CreatedOn are exposed under different view-model
            // names.
            List<ThirdTakeoutOrderVModel> orderList = orderInfos
                .Select(x => new ThirdTakeoutOrderVModel()
                {
                    Id = x.Id,
                    ThirdPlatformType = (ThirdPlatformType)x.ThirdPlatformType,
                    ThirdOrderId = x.ThirdOrderId,
                    ThirdOrderSerial = x.ThirdOrderSerial,
                    ThirdDaySeq = x.ThirdDaySeq,
                    ConsumptionId = x.ConsumptionId,
                    ConsumptionSerialNumber = x.ConsumptionSerialNumber,
                    DeliveryType = x.DeliveryType,
                    ReceiverName = x.ReceiverName,
                    ReceiverPhone = x.ReceiverPhone,
                    DeliveryAddress = x.DeliveryAddress,
                    IsBooking = x.IsBooking,
                    ExpectedDeliveryTime = x.ExpectTime,
                    OrderStatus = (ThirdTakeoutOrderStatus)x.OrderStatus,
                    AcceptStatus = (ThirdTakeoutAcceptStatus)x.AcceptStatus,
                    CookStatus = (ThirdTakeoutCookStatus)x.CookStatus,
                    MealStatus = (ThirdTakeoutMealStatus)x.MealStatus,
                    DeliveryStatus = (ThirdTakeoutDeliveryStatus)x.DeliveryStatus,
                    RefundStatus = (ThirdTakeoutRefundStatus)x.RefundStatus,
                    TotalAmount = x.TotalActualAmount,
                    OrderTime = x.CreatedOn,
                    OrderInfoJson = x.OrderInfoJson
                })
                .ToList();

            return orderList;
        }


        /// <summary>
        /// 保存或插入订单
        /// </summary>
        /// <param name="order">订单实体</param>
        /// <returns></returns>
        public async Task<bool> UpsertOrder(TpThirdTakeoutOrderInfo order)
        {
            try
            {
                // A null order is rejected before any database call, which also keeps the catch
                // block's log line from reading order.Id on null.
                if (order == null)
                {
                    return false;
                }

                SqlSugarClient db = GetDb();
                // 根据主键查询订单
                var existingOrder = await db.Queryable<TpThirdTakeoutOrderInfo>()
                    .Where(o => o.Id == order.Id)
                    .FirstAsync();

                // Existence is decided by primary key Id alone. The update path writes only
                // OrderInfoJson, so statuses set through the updaters below survive a repeated
                // upsert of the same order.
                if (existingOrder != null)
                {
                    // 如果订单存在，只更新订单信息JSON
                    int updateResult = await db.Updateable<TpThirdTakeoutOrderInfo>(order)
                        .UpdateColumns(m => new { m.OrderInfoJson })
                        .ExecuteCommandAsync();
                    return updateResult > 0;
                }
                else
                {
                    // 如果订单不存在，执行插入操作
                    order.DeliveryStatus = 0;
                    // The chained assignment runs right to left and zeroes five statuses; together
                    // with DeliveryStatus, a new row starts with all six at 0 whatever the caller
                    // passed in.
                    order.RefundStatus = order.MealStatus = order.CookStatus = order.AcceptStatus = order.OrderStatus = 0;
                    // Returns true only if the insert affected at least one row.
                    int insertResult = await db.Insertable<TpThirdTakeoutOrderInfo>(order)
                        .ExecuteCommandAsync();
                    return insertResult > 0;
                }
            }
            catch (Exception ex)
            {
                // 记录异常日志
                LogUtil.Error($"外卖订单[{order.Id}]插入或插入失败", ex);
                // This method logs failures through LogUtil, while the status updaters below only
                // print to the console.
                return false;
            }
        }



        /// <summary>
        /// 更新订单状态
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="newStatus">新状态</param>
        /// <returns></returns>
        public async Task<bool> UpdateOrderStatus(long orderId, ThirdTakeoutOrderStatus newStatus)
        {
            try
            {
                // Only the OrderStatus column is written, matched by Id. An unknown id affects 0
                // rows and yields false, the same result a database error gives.
                var result = await GetDb().Updateable<TpThirdTakeoutOrderInfo>()
                    .SetColumns(o => new TpThirdTakeoutOrderInfo { OrderStatus = (int)newStatus })
                    .Where(o => o.Id == orderId)
                    .ExecuteCommandAsync();

                return result > 0;
            }
            catch (Exception ex)
            {
                // The exception is printed and swallowed, so a caller cannot tell a failed command
                // from a missing order.
                Console.WriteLine($"UpdateOrderStatus失败: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 更新接单状态
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="newStatus">新接单状态</param>
        /// <returns></returns>
        public async Task<bool> UpdateAcceptStatus(long orderId, ThirdTakeoutAcceptStatus newStatus)
        {
            try
            {
                // Same pattern as UpdateOrderStatus, writing only AcceptStatus; any other columns
                // are untouched.
                var result = await GetDb().Updateable<TpThirdTakeoutOrderInfo>()
                    .SetColumns(o => new TpThirdTakeoutOrderInfo { AcceptStatus = (int)newStatus })
                    .Where(o => o.Id == orderId)
                    .ExecuteCommandAsync();
                return result > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"UpdateAcceptStatus失败: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 更新制作状态
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="newStatus">新制作状态</param>
        /// <returns></returns>
        public async Task<bool> UpdateCookStatus(long orderId, ThirdTakeoutCookStatus newStatus)
        {
            try
            {
                // Writes only CookStatus for the given id; returns false when no row matches.
                var result = await GetDb().Updateable<TpThirdTakeoutOrderInfo>()
                    .SetColumns(o => new TpThirdTakeoutOrderInfo { CookStatus = (int)newStatus })
                    .Where(o => o.Id == orderId)
                    .ExecuteCommandAsync();

                return result > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"UpdateCookStatus失败: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 更新配餐状态
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="newStatus">新配餐状态</param>
        /// <returns></returns>
        public async Task<bool> UpdateMealStatus(long orderId, ThirdTakeoutMealStatus newStatus)
        {
            try
            {
                // Writes only MealStatus for the given id; returns false when no row matches.
                var result = await GetDb().Updateable<TpThirdTakeoutOrderInfo>()
                    .SetColumns(o => new TpThirdTakeoutOrderInfo { MealStatus = (int)newStatus })
                    .Where(o => o.Id == orderId)
                    .ExecuteCommandAsync();

                return result > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"UpdateMealStatus失败: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 更新配送状态
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="newStatus">新配送状态</param>
        /// <returns></returns>
        public async Task<bool> UpdateDeliveryStatus(long orderId, ThirdTakeoutDeliveryStatus newStatus)
        {
            try
            {
                // Writes only DeliveryStatus for the given id; returns false when no row matches.
                var result = await GetDb().Updateable<TpThirdTakeoutOrderInfo>()
                    .SetColumns(o => new TpThirdTakeoutOrderInfo { DeliveryStatus = (int)newStatus })
                    .Where(o => o.Id == orderId)
                    .ExecuteCommandAsync();

                return result > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"UpdateDeliveryStatus失败: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 根据订单ID获取订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <returns></returns>
        public async Task<TpThirdTakeoutOrderInfo> GetOrderById(long orderId)
        {
            try
            {
                // Ids of zero or below return null without a query, the same result as a missing
                // row or a caught exception.
                if (orderId <= 0)
                {
                    return null;
                }
                // FirstAsync yields null when no order has this id.
                var result = await GetDb().Queryable<TpThirdTakeoutOrderInfo>()
                                          .Where(o => o.Id == orderId)
                                          .FirstAsync();

                return result;
            }
            catch (Exception ex)
            {
                // 记录异常日志
                Console.WriteLine($"GetOrderByIdAsync失败: 订单ID={orderId}, 异常信息={ex.Message}");
                return null;
            }
        }


        /// <summary>
        /// 获取最新的订单事件
        /// </summary>
        /// <returns></returns>
        public async Task<TpThirdTakeoutOrderEventInfo> GetLastOrderEvent()
        {
            try
            {
                // The row with the highest Id is taken as the latest event, so ordering depends on
                // Ids growing with insertion. An empty event table yields null.
                var result = await GetDb().Queryable<TpThirdTakeoutOrderEventInfo>()
                                          .OrderByDescending(e => e.Id)
                                          .FirstAsync();
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"GetLastOrderEvent失败: {ex.Message}");
                return null;
            }
        }


    }
}
