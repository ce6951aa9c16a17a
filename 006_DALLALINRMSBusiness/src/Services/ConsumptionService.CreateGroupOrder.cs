/*
 * Joins two or more table orders into one group order under a single transaction context. Each
 * requested table is checked against the live table-order list, and empty tables get new orders.
 * The first entry in param.Tables is the main table: its order gets or keeps a group serial, and
 * every other order is folded onto the main order's consumption. Logs, dishes and fees move to
 * that consumption and the old cart rows are dropped. Cart items are then refreshed (adding to a
 * group) or rebuilt from the collected per-order carts (new group). Finally consumption data is
 * recomputed, saved and committed.
 */
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using System.Collections.Concurrent;
using static DALLALIN.RMS.BusinessLogicCommon.Defaults.DefaultConstants;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using SqlSugar;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using static Godx.LogDepot;
using static SqlSugar.DbConst;
using static System.Net.Mime.MediaTypeNames;
using Contract = DALLALIN.RMS.Models.Entitys.Contract;
using LogData = DALLALIN.RMS.Models.LogData;
using Member = DALLALIN.RMS.Models.Entitys.Member;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Returns the main table's order id. dbTran may be null; OrderBusiness takes it, and the
        /// client from GetDb is used for every query and update below, so all the work runs through
        /// one context.
        /// </summary>
        public static async Task<long> API33_CreateGroupOrder(GroupOrdersParamVModel param, SqlSugarClient dbTran = null)
        {
            var orderBiz = new OrderBusiness(dbTran);
            var db = orderBiz.GetDb();
            // Fewer than two tables cannot form a group, so the call fails before any database
            // work.
            if (param.Tables.IsNullOrEmpty() || param.Tables.Count < 2)
            {
                throw new MessageException("联台参数错误！");
            }

            var tables = param.Tables;
            // In add mode the first table is the existing group's main order, so it must already
            // carry an order id.
            if (param.IsAddOrder && tables.FirstOrDefault().OrderId == 0)
            {
                throw new MessageException("参数错误，主台状态错误");
            }

            long orderId = 0;
            // The context is created with the client's IsNoTran state. Commit near the end makes
            // the work final, and the finally block disposes the context whether or not an
            // exception was thrown, so an exception before Commit skips it.
            var ibizTran = db.CreateContext(db.Ado.IsNoTran());
            try
            {
                // The table-order snapshot is fetched once, and every requested table is matched
                // against it by TableId.
                var tableOrders = await orderBiz.FindTableOrderList(true).ConfigureAwait(false);
                List<long> emptyTableIds = new List<long>();
                foreach (var table in param.Tables)
                {
                    var item = tableOrders.FirstOrDefault(t => t.TableId == table.TableId);
                    // Tables whose order is shared with another party are rejected outright.
                    if (item.HasShareOrder)
                    {
                        throw new MessageException($"参数错误，桌台[{item.DisplayTableName}]存在拼桌");
                    }

                    if (!item.IsEmpty)
                    {
                        // For an occupied table, the caller's OrderId must still match the table's
                        // current order. This catches a table that changed between selection and
                        // submit.
                        if (item.OrderId != table.OrderId)
                        {
                            throw new MessageException($"参数错误，桌台[{item.DisplayTableName}]订单已发生变化");
                        }

                        // isAdd is true only for the first table. In add mode that main table must
                        // already be grouped (GroupSerial > 0), and every other table must not be.
                        var isAdd = table.TableId == tables.FirstOrDefault()?.TableId;
                        if (param.IsAddOrder)
                        {
                            if (isAdd)
                            {
                                if (item.CurrentOrder.GroupSerial <= 0)
                                    throw new MessageException($"参数错误，桌台[{item.DisplayTableName}]已不是联台");
                            }
                            else
                            {
                                if (item.CurrentOrder.GroupSerial > 0)
                                    throw new MessageException($"参数错误，桌台[{item.DisplayTableName}]存在联台");
                            }
                        }

                        // Banquet orders are rejected in both modes, including the main table when
                        // adding.
                        if (item.CurrentOrder.BanquetType > 0)
                        {
                            throw new MessageException($"桌台【{item.CurrentOrder.DisplayTableName}】为宴席，不能联台");
                        }
                        // Every order that will be merged into another consumption must be
                        // ungrouped and free of payments, paid promos and deposits. That means all
                        // tables for a new group, or only the non-main tables when adding.
                        if (!param.IsAddOrder || !isAdd)
                        {
                            if (item.CurrentOrder.GroupSerial > 0)
                                throw new MessageException($"参数错误，桌台[{item.DisplayTableName}]存在联台");
                            if (item.OrderLogic.ExistsPay)
                            {
                                throw new MessageException($"待联台的桌台[{item.DisplayTableName}]有支付，请撤销支付再重试");
                            }

                            if (item.OrderLogic.ConsumptionPromos.Any(t => t.HasPay != 0))
                            {
                                throw new MessageException($"待联台的桌台[{item.DisplayTableName}]有票券优惠，请先撤销再重试");
                            }

                            if (item.OrderLogic.ConsumptionDeposits.Count > 0)
                            {
                                throw new MessageException($"待联台的桌台[{item.DisplayTableName}]有订金，请先撤销再重试");
                            }
                        }

                        // Skips the empty-table collection, so only tables with no current order
                        // reach emptyTableIds.
                        continue;
                    }

                    emptyTableIds.Add(item.TableId);
                }

                if (!emptyTableIds.IsNullOrEmpty())
                {
                    foreach (var tableId in emptyTableIds)
                    {
                        // Each empty table is resolved from the cache; an unknown id aborts the
                        // whole call.
                        var table = DataCache.Instance.GetTableById(tableId);
                        if (table is null)
                        {
                            throw new MessageException("桌台异常，存在不存在的桌台");
                        }

                        // PeopleNum falls back to the table's capacity when the request gives 0 or
                        // less; for example, 0 with TablePeopleNum 4 gives 4. The business
                        // timespan falls back to the current one, then to 0 if none is found.
                        var addParam = new AddOrderVModel()
                        {
                            PeopleNum = param.PeopleNum > 0 ? param.PeopleNum : table.TablePeopleNum,
                            AuthId = param.AuthId,
                            IsBanquet = false,
                            BanquetNum = 0,
                            BanquetTypeId = 0,
                            MemberCard = param.MemberCard,
                            CreateBy = param.OperatorId,
                            OrderSource = OrderSourceType.Manual,
                            BusinessTimespanId = param.BusinessTimespanId > 0
                                ? param.BusinessTimespanId
                                : DataCache.Instance.GetCurrentBusinessTimespan()?.BusinessTimespanId ?? 0,
                            PropertyType = OrderPropertyType.Normal,
                            OrderType = OrderType.Normal,
                            TableCardNo = string.Empty,
                            TableId = tableId,
                            TableRemark = string.Empty,
                            TableRemarkExtra = string.Empty,
                            TableShare = false,
                            WaiterId = 0,
                            OrderRemark = param.OrderRemark,
                            BanquetTypeName = string.Empty
                        };
                        // The returned value is written back as the matching table's OrderId.
                        // Later steps then treat the formerly empty table like any occupied one.
                        var evt = await OrderService.AddOrderBySingle(addParam, db);
                        tables.FirstOrDefault(t => t.TableId == tableId).OrderId = evt;
                    }
                }

                //重置订单为订单信息
                var mainTable = tables.FirstOrDefault();
                // bizConsumption and mainBiz are the same object, holding the main order's logic
                // and its consumption.
                var bizConsumption = await ConsumptionService.CreateConsumptionServiceByOrderId(mainTable.OrderId, db).ConfigureAwait(false);
                orderId = mainTable.OrderId;
                var mainBiz = bizConsumption;
                // Marks the main order as group main in the loaded model.
                mainBiz.OrderLogic.MainOrder.Order.IsGroupMain = 1;
                //没有联台信息的，生成联台信息
                if (mainBiz.OrderLogic.MainOrder.Order.GroupSerial == 0)
                {
                    // The new serial is one more than the highest serial among open grouped orders
                    // (not cleared, property 1, status below 99), or 1 if there are none. For
                    // example, open groups 2 and 5 give 6, and the group name ends in "-6".
                    var groupSerial = await db.Queryable<PosOrderInfo>()
                        .Where(t => t.IsClearTable == 0 && t.OrderProperty == 1 && t.OrderStatus < 99 && t.GroupSerial > 0)
                        .Select(t => t.GroupSerial)
                        .ToListAsync();
                    mainBiz.OrderLogic.MainOrder.Order.GroupSerial = groupSerial.Count > 0
                        ? groupSerial.Max() + 1
                        : 1;
                    mainBiz.OrderLogic.MainOrder.Order.GroupName = $"联台-{mainBiz.OrderLogic.MainOrder.Order.GroupSerial}";
                    // Only the main order's row is taken from ConvertToOrders and saved here, with
                    // the consumption's MainOrderId pointing at it.
                    mainBiz.OrderLogic.Consumption.MainOrderId = mainTable.OrderId;
                    var updateOrder =
                        ConvertToOrders(mainBiz.OrderLogic).FirstOrDefault(t => t.Id == mainTable.OrderId);

                    await orderBiz.UpdateAsync(updateOrder).ConfigureAwait(false);
                }

                // Cart items are captured per order id before the other orders are reassigned. The
                // new-group path below needs them to rebuild the main cart.
                Dictionary<long, List<OrderItemData>> shopCart = new Dictionary<long, List<OrderItemData>>();
                shopCart.Add(mainTable.OrderId, mainBiz.OrderLogic.GetShopCartItems());
                var consumption = mainBiz.OrderLogic.Consumption;
                //主订单不做处理
                foreach (var id in tables.Where(t => t.OrderId > 0 && t.OrderId != mainTable.OrderId).Select(t => t.OrderId).ToList())
                {
                    var bizAmountLogic = await ConsumptionService.CreateConsumptionServiceByOrderId(id, db).ConfigureAwait(false);
                    shopCart.Add(id, bizAmountLogic.OrderLogic.GetShopCartItems());
                    // The merged order's member card is cleared, and its own consumption is saved
                    // with StatusCode 0.
                    bizAmountLogic.OrderLogic.UseMemberCard(null, MemberLoginType.None, false);
                    var cons = ConvertToConsumption(bizAmountLogic.OrderLogic);
                    // 注意：将此消费订单标记为无效
                    cons.StatusCode = 0;
                    await orderBiz.UpdateAsync(cons).ConfigureAwait(false);
                    //使用会员卡，确保使用会员卡的逻辑正确执行(插入会员记录等)
                    bizAmountLogic.OrderLogic.MainOrder.UseMemberCard(mainBiz.OrderLogic.CardInfo,
                        mainBiz.OrderLogic.MainOrder.Order.BusinessExtraVm.MemberFrom, false);
                    // The merged order's first order row is repointed at the main consumption's
                    // id, serial number and business date. It takes the group's name, serial and
                    // status, and is marked as not main.
                    var updateOrder =
                        ConvertToOrders(bizAmountLogic.OrderLogic).FirstOrDefault();
                    updateOrder.ConsumptionId = consumption.Id;
                    updateOrder.ConsumptionSerialNumber = consumption.SerialNumber;
                    updateOrder.BusinessDate = consumption.BusinessDate;
                    updateOrder.GroupName = mainBiz.OrderLogic.MainOrder.Order.GroupName;
                    updateOrder.GroupSerial = mainBiz.OrderLogic.MainOrder.Order.GroupSerial;
                    updateOrder.OrderStatus = (int)mainBiz.OrderLogic.MainOrder.Order.OrderStatus;
                    updateOrder.IsGroupMain = 0;
                    await orderBiz.UpdateAsync(updateOrder).ConfigureAwait(false);
                    //被联台的订单不显示优惠券，直接delete
                    var ids = bizAmountLogic.OrderLogic.ConsumptionPromos
                        .Where(t => t.HasPay == 0)
                        .Select(t => t.ConsumptionPromoId).ToList();
                    if (!ids.IsNullOrEmpty())
                    {
                        await orderBiz.DeleteByIdsAsync<PosConsumptionPromoInfo, long>(ids).ConfigureAwait(false);
                    }

                    var oldConsumption = bizAmountLogic.OrderLogic.Consumption;
                    // Log, operation-log, dish and fee rows are restamped with the main
                    // consumption's id, serial number and business date. Operation-log rows are
                    // matched by order id; the other tables by the old consumption id.
                    await db.Ado.ExecuteCommandAsync(@"
UPDATE `pos_order_log` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId  WHERE consumption_id = @oldConsumptionId;
UPDATE `pos_order_operation_log` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId  WHERE order_id = @orderId;
UPDATE `pos_consumption_promo` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId WHERE consumption_id = @consumptionId;
UPDATE `pos_order_dish` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId  WHERE consumption_id = @oldConsumptionId;
UPDATE `pos_order_fee` SET `consumption_serial_number`=@serialNumber,business_date=@businessDate,consumption_id=@consumptionId WHERE consumption_id = @oldConsumptionId;
",
                        new SugarParameter("@serialNumber", consumption.SerialNumber),
                        new SugarParameter("@businessDate", consumption.BusinessDate.ToDateString()),
                        new SugarParameter("@consumptionId", consumption.Id),
                        new SugarParameter("@oldConsumptionId", oldConsumption.Id),
                        new SugarParameter("@orderId", updateOrder.Id)).ConfigureAwait(false);
                    // The old consumption's cart rows are removed; their items are still held in
                    // shopCart.
                    await db.Ado.ExecuteCommandAsync($"DELETE FROM pos_shop_cart WHERE consumption_id={oldConsumption.Id}").ConfigureAwait(false);
                }

                //刷新账单内部信息
                await TriggerConsumptionSync(consumption, db).ConfigureAwait(false);

                //如果是添加订单，那么要将附加的点菜订单合并到shopcart里面
                if (param.IsAddOrder)
                {
                    // Add mode: the stand cart is refreshed against the main consumption.
                    await bizConsumption.RefreshStandShopCart(consumption.Id, db, bizConsumption.OrderLogic).ConfigureAwait(false);
                    // Only an empty, non-null GroupOrderIds list matches. A null BizExtraVm or
                    // list yields a null count and skips the block.
                    if (bizConsumption.OrderLogic.Consumption.BizExtraVm?.GroupOrderIds?.Count == 0)//如果不存在联台，抹平shopcart的联台
                    {
                        var shopCartItems = bizConsumption.OrderLogic.MainOrder.OrderItems.Where(t => t.ShopCartId > 0).ToList();
                        if (!shopCartItems.IsNullOrEmpty())
                        {
                            // The local function ignores its logic argument and uses the captured
                            // shopCartItems. It detaches those cart rows by setting ConsumptionId
                            // 0, an empty serial and the current time, or returns a completed task
                            // when there are none.
                            Task func(ConsumptionLogic t, SqlSugarClient db)
                            {
                                var ordDishIds = shopCartItems
                                    .Where(t => t.ShopCartId > 0)
                                    .Select(t => t.ShopCartId)
                                    .ToList();
                                if (ordDishIds.Any())
                                {
                                    return db.Updateable<PosOrderDishInfo>()
                                    .SetColumns(t => new PosOrderDishInfo()
                                    {
                                        ConsumptionId = 0,
                                        BusinessDate = DateTime.Now,
                                        ConsumptionSerialNumber = string.Empty
                                    })
                                    .Where(t => ordDishIds.Contains(t.Id))
                                    .ExecuteCommandAsync();
                                }
                                else
                                {
                                    return Task.CompletedTask;
                                }
                            }
                            // The detach runs through ExecuteAmountLogic on the main consumption,
                            // with the flag set to true.
                            await bizConsumption.ExecuteAmountLogic(func, true, db).ConfigureAwait(false);
                        }

                    }
                }
                else //如果是联台，那么要将联台后的shopcart重新设置进去
                {
                    //清空购物车
                    bizConsumption.OrderLogic.ClearShopCart();
                    // New-group path: after the cart is cleared, every captured list, the main
                    // order's included, is restamped with the main consumption's id, serial and
                    // date and appended.
                    foreach (var (id, items) in shopCart)
                    {
                        if (!items.IsNullOrEmpty())
                        {
                            foreach (var item in items)
                            {
                                item.ConsumptionId = consumption.Id;
                                item.ConsumptionSerialNumber = consumption.SerialNumber;
                                item.BusinessDate = consumption.BusinessDate;
                            }

                            bizConsumption.OrderLogic.OrderItems.AddRange(items);
                        }
                    }
                    await bizConsumption.RefreshStandShopCart(consumption.Id, db, bizConsumption.OrderLogic).ConfigureAwait(false);
                }

                // Consumption data is recomputed from the merged logic, and only the
                // ConsumptionDataProps columns are written back.
                bizConsumption.OrderLogic.InitConsumptionData();
                var consumptionInfo = ConvertToConsumption(bizConsumption.OrderLogic);
                orderBiz.Update(consumptionInfo, ConsumptionLogic.ConsumptionDataProps);
                // UploadConsumptionAction, if set, runs only after Commit returns.
                ibizTran.Commit();
                UploadConsumptionAction?.Invoke();
            }
            finally
            {
                if (ibizTran != null)
                {
                    ibizTran.Dispose();
                }
            }

            // This is the main table's order id, including one created above when the first table
            // was empty.
            return orderId;
        }
    }
}
