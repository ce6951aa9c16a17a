/*
 * Detaches orders from a linked-table group into bills of their own, removes refund dish groups
 * from the combined bill, and adds a service fee. The static method does its work in one unit of
 * work. It loads the group's consumption service and the cached table list, then rewrites each
 * detached order and its consumption row and repoints child rows by raw SQL. Finally it recomputes
 * and saves the group's consumption totals and commits. The instance methods hand a delegate to
 * ExecuteAmountLogic, which supplies the consumption logic and transaction; the second argument is
 * false for group removal and true for the fee.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Business.Dals;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SqlSugar;
using System;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 移除桌台关联，独立成账单
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="orderIds"></param>
        /// <param name="dbTran"></param>
        /// <returns></returns>
        public static async Task RemoveOrdersLinkConsumptionServiceAsync(long consumptionId, List<long> orderIds, SqlSugarClient dbTran, bool checkRemoveMainOrder)
        {
            var dalOrder = new OrderBusiness(dbTran);
            var db = dalOrder.GetDb();
            // SqlSugar starts a new transaction here only when the client has none open, so a
            // transaction already running on dbTran is joined rather than nested.
            var uow = db.CreateContext(db.Ado.IsNoTran());

            try
            {
                // The group's service is loaded once before the loop, so its in-memory order items
                // can be pruned as each order leaves and the totals recomputed at the end.
                var mainService = await CreateConsumptionServiceByConsumptionId(consumptionId, db).ConfigureAwait(false);
                // Each requested orderId must match the current OrderId of a table in this cached
                // list, or the call fails.
                var tables = await dalOrder.FindTableOrderList(isCache: true).ConfigureAwait(false);

                foreach (var orderId in orderIds)
                {
                    var table = tables.FirstOrDefault(t => t.OrderId == orderId);
                    // Only a grouped, non-main order on an occupied table can be detached:
                    // GroupSerial 0 means it is not grouped, and IsGroupMain 1 marks the main
                    // order, which this path rejects.
                    if (table == null || table.IsEmpty || table.CurrentOrder.GroupSerial == 0 || table.CurrentOrder.IsGroupMain == 1)
                    {
                        throw new MessageException($"桌台状态错误");
                    }

                    // An order linked to a different bill is rejected, even though it passed the
                    // group checks above.
                    if (table.ConsumptionId != consumptionId)
                    {
                        throw new MessageException($"桌台状态错误");
                    }

                    // The standalone bill is the consumption row whose Id equals the order's own
                    // Id; if that row is missing the order cannot be separated.
                    var newConsumption = dalOrder.GetById<PosConsumptionInfo>(table.CurrentOrder.Id);
                    if (newConsumption == null)
                    {
                        throw new MessageException($"桌台[{table.TableName}]订单数据异常，无法从联台移除");
                    }

                    newConsumption.ConsumptionStatus = (int)table.CurrentOrder.OrderStatus;
                    newConsumption.StatusCode = 1;
                    newConsumption.BusinessDate = table.CurrentOrder.BusinessDate;
                    // Pointing MainOrderId at the order itself makes it the main order of its own
                    // bill.
                    newConsumption.MainOrderId = table.OrderId;
                    await dalOrder.UpdateAsync(newConsumption).ConfigureAwait(false);

                    var newOrder = dalOrder.GetById<PosOrderInfo>(table.CurrentOrder.Id);
                    // The order moves to the standalone bill and drops its group, member and card
                    // fields, so no membership data carries over. IsGroupMain 1 then marks it as
                    // the main order of that bill.
                    newOrder.ConsumptionId = newConsumption.Id;
                    newOrder.SerialNumber = newConsumption.SerialNumber;
                    newOrder.GroupName = string.Empty;
                    newOrder.GroupSerial = 0;
                    newOrder.MemberMobile = "";
                    newOrder.MemberName = "";
                    newOrder.CardExtra = string.Empty;
                    newOrder.CardId = 0L;
                    newOrder.CardNo = "";
                    newOrder.CardTypeId = 0L;
                    newOrder.CardTypeName = "";
                    newOrder.MemberId = 0L;
                    newOrder.LevelId = 0L;
                    newOrder.LevelName = string.Empty;
                    newOrder.EquitiesCardId = 0L;
                    newOrder.EquitiesCardName = string.Empty;
                    newOrder.IsGroupMain = 1;
                    await dalOrder.UpdateAsync(newOrder).ConfigureAwait(false);

                    // Log, operation-log, promo, dish and fee rows are moved to the new bill's id,
                    // serial number and business date so that they follow the order.
                    await db.Ado.ExecuteCommandAsync(@"
UPDATE `pos_order_log` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId  WHERE order_id = @orderId;
UPDATE `pos_order_operation_log` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId  WHERE order_id = @orderId;
UPDATE `pos_consumption_promo` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId WHERE order_id = @consumptionId;
UPDATE `pos_order_dish` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId  WHERE order_id = @orderId;
UPDATE `pos_order_fee` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId WHERE order_id = @orderId;
", new
                    {
                        serialNumber = newConsumption.SerialNumber,
                        businessDate = newConsumption.BusinessDate.ToDateString(),
                        consumptionId = newConsumption.Id,
                        orderId = newOrder.Id
                    }).ConfigureAwait(false);
                    // Dropping the detached order's items from the group's in-memory logic keeps
                    // them out of the totals recomputed after the loop.
                    mainService.OrderLogic.OrderItems.RemoveAll(t => t.OrderId == orderId);

                    // This runs after the row updates, so the service built for the detached order
                    // reads its new consumption id.
                    await CreateConsumptionServiceByOrderId(orderId, db).ConfigureAwait(false);
                }

                //检查是否还存在关联订单
                if (checkRemoveMainOrder)
                {
                    // Orders still under the group's consumption are counted after the loop. If a
                    // group of 3 loses 2 orders, the count is 1, and the remaining main order is
                    // un-grouped below.
                    var orderCount = await db.Queryable<PosOrderInfo>().Where(t => t.ConsumptionId == consumptionId).CountAsync().ConfigureAwait(false);
                    if (orderCount <= 1)
                    {
                        mainService.OrderLogic.MainOrder.Order.IsGroupMain = 1;
                        mainService.OrderLogic.MainOrder.Order.GroupSerial = 0;
                        mainService.OrderLogic.MainOrder.Order.GroupName = string.Empty;
                        // The main order's row is rebuilt from the in-memory logic and selected by
                        // the main order's CurrentOrder.Id before it is saved.
                        var orderInfo = ConvertToOrders(mainService.OrderLogic).FirstOrDefault(t => t.Id == mainService.OrderLogic.MainOrder.CurrentOrder.Id);
                        await dalOrder.UpdateAsync(orderInfo).ConfigureAwait(false);
                    }
                }

                // The cart is refreshed and the consumption data re-initialised before conversion,
                // so the saved totals reflect only the orders that remain. Only the
                // ConsumptionDataProps columns are written.
                await mainService.RefreshStandShopCart(consumptionId, db, mainService.OrderLogic).ConfigureAwait(false);
                mainService.OrderLogic.InitConsumptionData();
                var consmptionInfo = ConvertToConsumption(mainService.OrderLogic);
                dalOrder.Update(consmptionInfo, ConsumptionLogic.ConsumptionDataProps);
                // Any exception thrown earlier skips Commit; the finally block still disposes the
                // unit of work.
                uow.Commit();
            }
            finally
            {
                if (uow != null) uow.Dispose();
            }
        }

        /// <summary>
        /// 总账单移除退菜组
        /// </summary>
        /// <param name="groupUniFlags"></param>
        /// <returns></returns>
        public async Task RemoveRefundGroupAsync(IEnumerable<string> groupUniFlags)
        {
            await ExecuteAmountLogic(async (consumeLogic, dbTran) =>
            {
                // A null or empty sequence returns without touching any group. Count() may
                // enumerate the sequence once before the loop enumerates it again.
                if (groupUniFlags == null || groupUniFlags.Count() == 0)
                {
                    return;
                }
                foreach (var groupUniFlag in groupUniFlags)
                {
                    // A MessageException for one group is swallowed so that the remaining groups
                    // are still processed; any other exception is rethrown and ends the whole
                    // call.
                    try
                    {
                        // Every group in the batch is removed with the same consumption logic and
                        // transaction, passing false as the final argument.
                        await RemoveRefundGroupAsync(dbTran, groupUniFlag, consumeLogic, false).ConfigureAwait(false);
                    }
                    catch (MessageException)
                    {
                        //不处理，避免中断循环
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }, false);
        }

        /// <summary>
        /// 总账单移除退菜组
        /// </summary>
        /// <param name="groupUniFlags"></param>
        /// <returns></returns>
        public async Task RemoveRefundGroupAsync(List<string> groupUniFlags)
        {
            await ExecuteAmountLogic(async (consumeLogic, dbTran) =>
            {
                // This overload behaves like the IEnumerable one but reads the list's Count
                // property instead of enumerating.
                if (groupUniFlags == null || groupUniFlags.Count == 0)
                {
                    return;
                }
                // A MessageException is caught per item, so a failing group is skipped and the
                // rest are still removed.
                foreach (var groupUniFlag in groupUniFlags)
                {
                    try
                    {
                        await RemoveRefundGroupAsync(dbTran, groupUniFlag, consumeLogic, false).ConfigureAwait(false);
                    }
                    catch (MessageException)
                    {
                        //不处理，避免中断循环
                    }

                    catch (Exception)
                    {
                        throw;
                    }
                }
            }, false);
        }

        /// <summary>
        /// 总账单移除退菜组
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <returns></returns>
        public async Task RemoveRefundGroupAsync(string groupUniFlag)
        {
            await ExecuteAmountLogic(async (consumeLogic, dbTran) =>
            {
                // With no catch here, a MessageException for this single group reaches the caller.
                // The final argument is left at its default rather than false.
                await RemoveRefundGroupAsync(dbTran, groupUniFlag, consumeLogic).ConfigureAwait(false);
            }, false);
        }

        /// <summary>
        /// 增加服务费
        /// </summary>
        /// <param name="feeId"></param>
        /// <returns></returns>
        public async Task AddServiceFeeAsync(long feeId)
        {
            // The fee is added to the consumption logic synchronously inside the amount-logic
            // wrapper, which is called with true here, unlike the group-removal calls.
            await ExecuteAmountLogic((consumeLogic, dbTran) =>
            {
                consumeLogic.ConsumptionLogic.AddFee(feeId);
                return Task.CompletedTask;
            }, true);
        }
    }
}
