/*
 * Table-level operations on a dining consumption, meaning the group of orders served together and
 * held in a ConsumptionLogic: open and booking conversions, table moves, splits, merges, switching
 * to LongApart with a chosen main order, group order changes, header edits, status changes, KOT
 * notice printing and manual round-off. Most operations build the logic through OrderFactory from
 * the service's current main order id plus the given order ids, change orders and the consumption
 * header in memory, and repoint orders with ChangeOrderTable. They then call InitConsumptionData
 * and a calculation, and persist through SaveConsumptionDataToDb. That method writes the
 * consumption, the orders, their items and the payment row inside the callback of
 * OrderExecBackendHelper.SaveOrdersToDatabase, and it can run an extra caller-supplied step before
 * the payment change log. Each MessageException in this file is thrown before its method saves
 * anything.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Text.Json;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// 开台，预定转台
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task ChangeConsumptionTable(StandartChangeTableParamVModel param)
    {
        //接口只适合开台/预定转台的逻辑
        if (param.ConvertType != UiConsumptionTableConvertType.OpenTable && param.ConvertType != UiConsumptionTableConvertType.BookingConvertTable)
        {
            throw new MessageException("转台类型异常");
        }

        // Only the two conversion types checked above reach this point. The logic is built around
        // the service's current main order, with param.OrderIds as the other orders of the
        // consumption. It stays uninitialised until InitConsumptionData further down, after the
        // table and status changes are in place.
        OrderFactory orFact = new OrderFactory();
        var logic = await orFact.CreateNotInitOrdersLogic(_orderLogic.MainOrder.Order.Id, param.OrderIds);

        // The status check runs before anything is changed, so a consumption in any other state is
        // rejected with nothing modified. Because only WaitOpenTable and BookingTable pass,
        // exactly one of the two branches below runs and the log message is never left empty.
        if (logic.Consumption.ConsumptionStatus != DiningOrderStatus.WaitOpenTable &&
            logic.Consumption.ConsumptionStatus != DiningOrderStatus.BookingTable)
        {
            throw new MessageException("开台转台，订单需要为预定(待开台)或者开台(预定转台)状态，因此无法转台");
        }

        //获取目标台位的信息
        var tableId = param.TargetTableId;
        // The target table comes from the in-memory cache. An id the cache does not know yields
        // null, and the call stops here before any order is repointed.
        var tableInfo = DataCache.Instance.GetTableInfo(tableId);
        if (tableInfo == null)
        {
            throw new MessageException("转台操作需要指定目标台位");
        }

        //当前消费的全部订单数据
        var orders = logic.Orders;
        //以第一个台位信息为准， 订单拷贝到目标台位里面去
        await ChangeOrderTable(orders, tableInfo.TableInfo);
        // ChangeOrderTable only rewrites table ids and names, so this is still the status that
        // passed the check. The two branches swap the states: BookingTable becomes WaitOpenTable,
        // and WaitOpenTable becomes BookingTable.
        var currConsumptionStatus = logic.Consumption.ConsumptionStatus;
        var prinMsg = "";
        if (currConsumptionStatus == DiningOrderStatus.BookingTable)
        {
            logic.Consumption.ConsumptionStatus = DiningOrderStatus.WaitOpenTable;
            // The {0} placeholder is filled by a plain string Replace with param.Explan when the
            // log is written, not by string.Format.
            prinMsg = "转台({0}) - 状态从预定转台改为待开台";
        }
        else if (currConsumptionStatus == DiningOrderStatus.WaitOpenTable)
        {
            logic.Consumption.ConsumptionStatus = DiningOrderStatus.BookingTable;
            prinMsg = "转台({0}) - 状态从待开台改为预定转台";
        }

        // InitConsumptionData runs after the orders and status are changed and before
        // CalcConsumptionAmount, so the calculation works on the new table and state. Most
        // operations in this file keep this init-then-calculate order.
        logic.InitConsumptionData();
        logic.CalcConsumptionAmount(false, false, false, false);

        await SaveConsumptionDataToDb(logic);

        // This db instance serves only the operation log, which is written after the save from the
        // recalculated logic. The data save above goes through OrderExecBackendHelper with the
        // connection that helper hands to its callback.
        var db = SqlSugarHelper.Instance();
        //操作记录
        await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionStatusChanged_1011003, logic, prinMsg.Replace("{0}", param.Explan));
    }

    public async Task BuildChangeTableParam(SqlSugarClient db, StandartChangeTablesParamVModel param)
    {
        // Banquet tables without a type are handled in one of two ways. When the POS settings make
        // the banquet type mandatory, the request is rejected. Otherwise the type is filled in
        // from the default reserve staff's banquet type.
        if (param.Tables.Any(r => r.IsBanquet && r.BanquetTypeId <= 0))
        {
            if (DataCache.Instance.ProductRuntimeEnviroment.PosSettings.BanquetTypesIsMustSelect)
            {
                throw new MessageException("请选择宴会类型");
            }
            else
            {
                foreach (var item in param.Tables)
                {
                    if (item.IsBanquet && item.BanquetTypeId == 0)
                    {
                        // With no default reserve staff, the id becomes 0. The name is filled only
                        // when the cache finds that banquet type; otherwise BanquetTypeName keeps
                        // whatever the caller sent.
                        item.BanquetTypeId = DataCache.Instance.ProductRuntimeEnviroment.DefaultReserveStaff?.BanquetTypeId ?? 0;
                        var banquetType = DataCache.Instance.GetBanquetTypeById(item.BanquetTypeId);
                        if (banquetType != null)
                        {
                            item.BanquetTypeName = banquetType.BanquetName;
                            continue;
                        }
                    }
                }
            }
        }



        // The main table is the entry whose OrderId equals the service's current main order. Every
        // other entry's OrderId joins the logic as an additional order. A request that leaves the
        // main order out of Tables fails here.
        var mainTable = param.Tables.FirstOrDefault(r => r.OrderId == _orderLogic.MainOrder.Order.Id) ?? throw new MessageException("没有指定主台位信息");

        OrderFactory orFact = new OrderFactory();
        var logic = await orFact.CreateNotInitOrdersLogic(_orderLogic.MainOrder.Order.Id, [.. param.Tables.Where(r => r.OrderId != mainTable.OrderId).Select(r => r.OrderId)]);

        // Unlike ChangeConsumptionTable, this method also accepts a consumption that is already in
        // Intim.
        if (logic.Consumption.ConsumptionStatus != DiningOrderStatus.WaitOpenTable &&
            logic.Consumption.ConsumptionStatus != DiningOrderStatus.BookingTable &&
            logic.Consumption.ConsumptionStatus != DiningOrderStatus.Intim)
        {
            throw new MessageException("开台转台，订单需要为预定(待开台)或者开台(预定转台/自由就餐)状态，因此无法转台");
        }

        var currConsumptionStatus = logic.Consumption.ConsumptionStatus;
        //转台消费状态, 只需要订单状态 + 预定状态， 开台状态
        var convertType = param.MainTableConvertFiledType;

        // The pair of current status and requested conversion field picks the new status. Any pair
        // without an arm yields null and is rejected just below. For example, (BookingTable,
        // Amount) gives WaitOpenTable and (WaitOpenTable, Cust) gives Intim, while (Intim, Cust)
        // has no arm and throws.
        var mainConvertType = (logic.Consumption.ConsumptionStatus, convertType) switch
        {
            (DiningOrderStatus.WaitOpenTable, MainTableConvertFiled.Amount) => DiningOrderStatus.BookingReservations,//预留+ 预定台位数据
            (DiningOrderStatus.WaitOpenTable, MainTableConvertFiled.Cust) => DiningOrderStatus.Intim,//就餐 + 消费台位数据 + 开台信息 （修改状态，改台位 + 开台时间）
            (DiningOrderStatus.BookingTable, MainTableConvertFiled.Amount) => DiningOrderStatus.WaitOpenTable,//正常 + 消费台位数据+订单消费
            (DiningOrderStatus.BookingTable, MainTableConvertFiled.Cust) => DiningOrderStatus.WaitOpenTable,//正常 + 消费台位数据  //改成消费
            (DiningOrderStatus.WaitOpenTable, MainTableConvertFiled.BanquetAndAmount) => DiningOrderStatus.BanquetConsume,//宴会 +消费台位数据
            (DiningOrderStatus.Intim, MainTableConvertFiled.BanquetAndAmount) => DiningOrderStatus.BanquetConsume,//宴会 +消费台位数据
            (DiningOrderStatus.BookingTable, MainTableConvertFiled.BanquetAndAmount) => DiningOrderStatus.WaitOpenTable,//正常 + 消费台位数据+订单消费

            (DiningOrderStatus.WaitOpenTable, MainTableConvertFiled.LongApart) => DiningOrderStatus.BookingTable,//正常 + 消费台位数据+订单消费//长分单
            (DiningOrderStatus.Intim, MainTableConvertFiled.LongApart) => DiningOrderStatus.WaitOpenTable,//正常 + 消费台位数据+订单消费//长分单

            (_, _) => (DiningOrderStatus?)null
        };

        if (mainConvertType == null)
        {
            throw new MessageException("不支持的转台类型");
        }

        // The message is built before the status is overwritten, so it records both the old and
        // the new enum name.
        var logMsg = $"转台({mainTable.Explan}) - 状态从({Enum.GetName(currConsumptionStatus)})变为({Enum.GetName(mainConvertType.Value)})";
        //转换订单状态
        logic.Consumption.ConsumptionStatus = mainConvertType.Value;
        // The new status is already set in memory at this point. A failed table lookup still
        // throws before any save, so none of it is stored.
        var targetTableId = mainTable.TableId;
        var tableInfo = DataCache.Instance.GetTableInfo(targetTableId);
        if (tableInfo == null)
        {
            throw new MessageException("转台操作需要指定目标台位");
        }

        if (currConsumptionStatus == DiningOrderStatus.WaitOpenTable &&
            mainConvertType == DiningOrderStatus.LongApart)
        {
            logic.Consumption.IsHasShopcart = 0;
        }

        // The new status decides which header fields are taken from the main table entry. Intim
        // copies the head counts and open minutes and stamps the open time with the current clock.
        // BanquetConsume copies the people count and banquet fields, and BookingTable and
        // LongApart clear the banquet flag. BookingReservations, which (WaitOpenTable, Amount)
        // produces, falls to the default arm and has its banquet and head-count fields zeroed.
        switch (logic.Consumption.ConsumptionStatus)
        {
            case DiningOrderStatus.WaitOpenTable:
                // WaitOpenTable is reached from BookingTable with Amount, Cust or
                // BanquetAndAmount, and from Intim with LongApart. Banquet fields are copied only
                // for BanquetAndAmount; otherwise the header keeps its previous banquet values.
                if (convertType == MainTableConvertFiled.BanquetAndAmount)
                {
                    logic.Consumption.IsBanquet = 1;
                    logic.Consumption.BanquetType = mainTable.BanquetTypeId;
                    logic.Consumption.BanquetTypeName = mainTable.BanquetTypeName;
                    logic.Consumption.BanquetNum = mainTable.BanquetNum;
                }
                break;
            case DiningOrderStatus.BookingTable:
            case DiningOrderStatus.LongApart:
                logic.Consumption.IsBanquet = 0;
                break;
            case DiningOrderStatus.Intim:
                logic.Consumption.PeopleNum = mainTable.PeopleNum;
                logic.Consumption.AdultNum = mainTable.AdultNum;
                logic.Consumption.CnNum = mainTable.CnNum;
                logic.Consumption.OpenOrderTime = DateTime.Now;//开台
                logic.Consumption.OpenTableMinute = mainTable.OpenTableMinute;
                if (convertType == MainTableConvertFiled.BanquetAndAmount)
                {
                    logic.Consumption.IsBanquet = 1;
                }
                break;
            case DiningOrderStatus.BanquetConsume:
                logic.Consumption.PeopleNum = mainTable.PeopleNum;
                logic.Consumption.IsBanquet = 1;
                logic.Consumption.BanquetType = mainTable.BanquetTypeId;
                logic.Consumption.BanquetTypeName = mainTable.BanquetTypeName;
                logic.Consumption.BanquetNum = mainTable.BanquetNum;
                break;
            default:
                logic.Consumption.BanquetType = 0;
                logic.Consumption.BanquetTypeName = "";
                logic.Consumption.BanquetNum = 0;
                logic.Consumption.PeopleNum = 0;
                logic.Consumption.AdultNum = 0;//默认全部成人
                logic.Consumption.CnNum = 0;
                logic.Consumption.IsBanquet = 0;
                break;
        }

        // Items of the table entries other than the consumption's main order are inserted at the
        // front of the main order's item list, ahead of its own items. The console line only
        // reports the resulting count.
        var newOrderItems = logic.OrderItems.Where(id => param.Tables.Where(r => r.OrderId != logic.Consumption.MainOrderId).Select(r => r.OrderId).Contains(id.OrderId)).ToList();
        if (newOrderItems.Count > 0)
        {
            logic.MainOrder.OrderItems.InsertRange(0, newOrderItems);
            Console.WriteLine("主订单菜品数：{0}", logic.MainOrder.OrderItems.Count);
        }

        // The first entry of Tables is skipped by position, not by id, so callers must list the
        // main table first. Every other entry's order receives deep-cloned copies of the matching
        // shop-cart items. CopyShopCartItems picks those items by order id or by the visual
        // order-id list.
        foreach (var item in param.Tables.Skip(1))
        {
            var order = logic.Orders.FirstOrDefault(id => id.Order.Id == item.OrderId);
            var items = CopyShopCartItems(param.ShopCartItems, order);
            if (items.Count > 0)
            {
                // The copied items are inserted before the amounts are calculated, so they are
                // included in this calculation.
                order.OrderItems.InsertRange(0, items);
            }
        }

        logic.InitConsumptionData();
        //计算金额
        logic.CalcConsumptionAmount(false, false, false, false);

        //主订单菜单
        await SaveConsumptionDataToDb(logic);

        // The log goes through the caller's db, while the data itself was saved through
        // SaveConsumptionDataToDb.
        await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionStatusChanged_1011003, logic, logMsg);
    }

    /// <summary>
    /// 换台(暂时没用到)
    /// </summary>
    /// <param name="db"></param>
    /// <param name="param"></param>
    /// <returns></returns>
    /// <exception cref="MessageException"></exception>
    public async Task ChangeConsumptionTable(SqlSugarClient db, StandartChangeTableParamVModel param)
    {
        // Unlike the overload without a db, this one checks neither the conversion type nor the
        // status. It moves every loaded order to the target table and toggles only between Intim
        // and BookingReservations. A consumption in any other status keeps that status, and the
        // log message stays empty.
        OrderFactory orFact = new OrderFactory();
        var logic = await orFact.CreateNotInitOrdersLogic(_orderLogic.MainOrder.Order.Id, param.OrderIds);

        //获取目标台位的信息
        var copyTableTarget = param.TargetTableId;
        var tInfo = DataCache.Instance.GetTableInfo(copyTableTarget);
        if (tInfo == null)
        {
            throw new MessageException("转台操作需要指定目标台位");
        }

        //当前消费的全部订单数据
        var orders = logic.Orders;
        //以第一个台位信息为准，订单拷贝到目标台位里面去
        await ChangeOrderTable(orders, tInfo.TableInfo);
        var prinMsg = "";
        if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.Intim)
        {
            prinMsg = "换台 - 状态从就餐转换预留";
            logic.Consumption.ConsumptionStatus = DiningOrderStatus.BookingReservations;
        }
        else if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.BookingReservations)
        {
            logic.Consumption.ConsumptionStatus = DiningOrderStatus.Intim;
            // Entering Intim restarts the open time from the current clock; the reverse branch
            // leaves OpenOrderTime as it was.
            logic.Consumption.OpenOrderTime = DateTime.Now;
            prinMsg = "换台 - 状态从预留转换预留和就餐";
        }

        logic.InitConsumptionData();
        logic.CalcConsumptionAmount(false, false, false, false);

        await SaveConsumptionDataToDb(logic);

        await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionTableChanged_1011002, logic, prinMsg);
    }

    /// <summary>
    /// 消费拆台--》订单也拆【长分单】
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task ConsumptionCopy(ConsumptionTableCopyParamVModel param)
    {
        // Splits a consumption onto another table. Items and payments from the orders returned by
        // GetConsumptionAllOrderFreeItems are attached to the main order, and all orders are moved
        // to the target table. The status is then normalised and amounts are recalculated before
        // the logs and the save.
        OrderFactory orFact = new OrderFactory();
        var logic = await orFact.CreateNotInitOrdersLogic(_orderLogic.MainOrder.Order.Id, param.OrderIds);

        //获取目标台位的消费台位信息
        var copyTableTarget = param.TargetTableId;
        var tInfo = DataCache.Instance.GetTableInfo(copyTableTarget);
        if (tInfo == null)
        {
            throw new MessageException("拆单操作需要指定目标台位");
        }

        var logMsg = "";
        // The log text is chosen from the status before it is changed below. Intim,
        // BookingReservations, BanquetConsume and LongApart get one message; every other status
        // gets the other.
        if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.Intim ||
            logic.Consumption.ConsumptionStatus == DiningOrderStatus.BookingReservations ||
            logic.Consumption.ConsumptionStatus == DiningOrderStatus.BanquetConsume ||
            logic.Consumption.ConsumptionStatus == DiningOrderStatus.LongApart)
        {
            logMsg = "拆单-订单分单";
        }
        else
        {
            logMsg = "拆单-订单转消费";
        }

        //当前消费的全部订单数据
        var orders = logic.Orders;

        // currOrder is the logic's main order as found among the loaded orders. It receives the
        // extra items and payments below and supplies the banquet type afterwards.
        var defaultOrder = logic.MainOrder.Order.Id;

        OrderModel currOrder = logic.Orders.FirstOrDefault(id => id.Order.Id == defaultOrder);
        // Items and on-account payments of these orders whose table id is not the target are
        // appended to the main order; a null or empty result skips this step. For example, with
        // target table 12, an item already on table 12 is left out and one on table 7 is appended.
        // The append happens before ChangeOrderTable, so the appended entries are repointed to the
        // target as well.
        var freOrders = logic.GetConsumptionAllOrderFreeItems();
        if (freOrders?.Count > 0)
        {
            //要把原订单锁定的免并菜品给目标订单， 然后将原订单 把这部分菜品全部都去掉
            //将原来订单身上锁定的明细拿走
            var freItemsTag = freOrders.SelectMany(r => r.OrderItems).Where(r => r.StandardFields.ConsumptionTableId != copyTableTarget).ToList();
            //综合
            var onAccountTag = freOrders.SelectMany(r => r.OnAccountPayments).Where(r => r.BaseFields.ConsumptionTableId != copyTableTarget).ToList();

            currOrder.OrderItems.AddRange(freItemsTag);
            currOrder.OnAccountPayments.AddRange(onAccountTag);
        }

        await ChangeOrderTable(orders, tInfo.TableInfo);
        logic.InitConsumptionData();

        //消费状态
        logic.Consumption.BanquetType = currOrder.Order.BanquetType;
        logic.Consumption.BanquetTypeName = currOrder.Order.BanquetTypeName;

        // Intim and BanquetConsume are kept on purpose, which is why those branches are empty. Any
        // other status, including BookingReservations and LongApart, is set to WaitOpenTable.
        if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.Intim)
        {
            //拆单后台位可维持 [就餐]状态
        }
        else if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.BanquetConsume)
        {
            //拆单后台位可维持 [宴会]状态
        }
        else
        {
            //其它所有状态都会变成已消费
            logic.Consumption.ConsumptionStatus = DiningOrderStatus.WaitOpenTable;
        }

        logic.CalcConsumptionAmount(false, false, false, false);

        var currCons = logic.Consumption;
        // AccountWaitPay becomes BillWaitPay rounded to a whole number, with halves rounded away
        // from zero: 12.5 gives 13, -12.5 gives -13 and 12.49 gives 12. It is set after the
        // calculation so it follows the recalculated bill.
        currCons.AccountWaitPay = Math.Round(currCons.BillWaitPay, MidpointRounding.AwayFromZero);

        //操作日志
        await SaveOrderOperationLogByConsumption(param.Db, LogOperationType.ConsumptionTableChanged_1011002, logic, logMsg);
        // The copy change log goes through param.Db, like the operation log just above. Both are
        // written before the consumption data is saved, which is the reverse of the order used by
        // ChangeConsumptionTable.
        await SaveConsumptionChangeLogWithCopy(param.Db, param);

        await SaveConsumptionDataToDb(logic);
        // RefreshPaymentInfos writes the payment row once more after the full save. It uses a new
        // SqlSugarHelper instance and does not apply the custom payment properties that the save
        // applies.
        await RefreshPaymentInfos(logic);
    }

    /// <summary>
    /// 消费合台--》订单也合【长分单】
    /// </summary>
    /// <param name="para"></param>
    /// <returns></returns>
    public async Task ConsumptionMerger(ConsumptionTableCopyParamVModel para)
    {
        // Merges the given orders onto the target table. All orders are repointed, amounts are
        // recalculated and saved, and the merge change log receives the item list taken before the
        // move. This method sets neither the status nor the main order.
        OrderFactory orFact = new OrderFactory();
        var logic = await orFact.CreateNotInitOrdersLogic(_orderLogic.MainOrder.Order.Id, para.OrderIds);

        //获取目标台位的消费台位信息
        var targetTableInfoId = para.TargetTableId;
        var targetTableInfo = DataCache.Instance.GetTableInfo(targetTableInfoId);
        if (targetTableInfo == null)
        {
            throw new MessageException("拆单操作需要指定目标台位");
        }

        // Taken before ChangeOrderTable and handed to the merge change log after the save.
        var copyOldItems = logic.OrderItems;

        await ChangeOrderTable(logic.Orders, targetTableInfo.TableInfo);

        logic.InitConsumptionData();
        logic.CalcConsumptionAmount(false, false, false, false);

        //主订单菜单
        await SaveConsumptionDataToDb(logic);
        await SaveConsumptionChangeLogWithMerger(para.Db, para, copyOldItems);
    }

    /// <summary>
    /// 长分单-仅更换主账号内容，别的不执行操作
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task ConsumptionLongApart(MergeOrCopyTableParamVModel param)
    {
        // Uses the default db instance for the per-order conversions and the change log; the
        // overload below uses the caller's.
        await LongApartLogical(SqlSugarHelper.Instance(), param);
    }

    /// <summary>
    /// 长分单-仅更换主账号内容，别的不执行操作
    /// </summary>
    /// <param name="db"></param>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task ConsumptionLongApart(SqlSugarClient db, MergeOrCopyTableParamVModel param)
    {
        await LongApartLogical(db, param);
    }

    private async Task LongApartLogical(SqlSugarClient db, MergeOrCopyTableParamVModel param)
    {
        // Turns the consumption into LongApart with param.MainOrderId as its main order. Each
        // order is converted separately, and then the logic is loaded again. The orders are moved
        // to the target table and amounts are recalculated. Finally the main order and status are
        // written before the save and the change log.
        OrderFactory orFact = new OrderFactory();
        var logic = await orFact.CreateNotInitOrdersLogic(_orderLogic.MainOrder.Order.Id, param.OrderIds);

        //获取目标台位的消费台位信息
        var targetTableInfoId = param.TargetTableId;
        // A table id unknown to the cache stops the call before any order is converted.
        var targetTableInfo = DataCache.Instance.GetTableInfo(targetTableInfoId);
        if (targetTableInfo == null)
        {
            throw new MessageException("主账号变更操作需要指定目标位数据");
        }

        foreach (var order in param.OrderIds)
        {
            // Each order is converted on its own so that only the designated main order gets
            // PDA-style main-account handling. The logic is loaded again after this loop, so the
            // table move below works on the converted data.
            await ConsumptionTurnToLongAppart([order], db, order == param.MainOrderId);
        }

        logic = await orFact.CreateNotInitOrdersLogic(_orderLogic.MainOrder.Order.Id, param.OrderIds);

        CheckOrConvertMainOrderId(param.MainOrderId);

        await ChangeOrderTable(logic.Orders, targetTableInfo.TableInfo);

        logic.InitConsumptionData();
        logic.CalcConsumptionAmount(false, false, false, false);

        // The main order and status are set after CalcConsumptionAmount. The save therefore writes
        // them, while the calculation ran on the values that were just reloaded.
        logic.Consumption.MainOrderId = param.MainOrderId;
        logic.Consumption.ConsumptionStatus = DiningOrderStatus.LongApart;

        //主订单菜单
        await SaveConsumptionDataToDb(logic);

        // The change log describes the move. The old table name comes from the table of the
        // service's current main order and is empty when that table is not in the cache. String1
        // names the first listed order that is not param.MainOrderId, or 0 when there is none.
        var currentLogic = _orderLogic;
        var selectNewOrderConsumption = param.OrderIds.FirstOrDefault(r => r != param.MainOrderId);
        var curConsumption = currentLogic.MainOrder;

        var currTableName = "";

        if (curConsumption != null)
        {
            var tableInfo = DataCache.Instance.GetTableInfo(curConsumption.Order.ConsumptionTableId);
            currTableName = tableInfo?.FinalDisplayName ?? "";
        }

        var targetTableName = targetTableInfo.FinalDisplayName;

        await SaveLongApartLog(db, new OrderChangeLogModel
        {
            ConsumptionId = curConsumption.Order.ConsumptionId,
            NewMainOrderId = logic.Consumption.MainOrderId,

            OldTableId = currTableName,
            NewTableId = targetTableName,

            OldOrderIds = [],
            NewOrderIds = [],
            OldConsumptionId = 0,
            NewConsumptionId = 0,

            CopyOrMergerOrder = "",
            String1 = "订单：" + selectNewOrderConsumption + "(主账号)",
            ExtraDecimal1 = curConsumption.Order.TableBanquetNum,
            Action = "切[长分单]主账号"
        });
    }

    /// <summary>
    /// 消费转[长分单]
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    /// <exception cref="MessageException"></exception>
    public async Task ConsumptionTurnToLongAppart(OrderIdsParamVModel param)
    {
        // Converts with the default db instance and without the PDA handling.
        await ConsumptionTurnToLongAppart(param.OrderIds, SqlSugarHelper.Instance());
    }

    /// <summary>
    /// 消费转[长分单]
    /// </summary>
    /// <param name="param"></param>
    /// <param name="param_isNotBarrage">是否给订单锁定默认的主账号-这个参数是给PDA进行兼容处理</param>
    /// <returns></returns>
    /// <exception cref="MessageException"></exception>
    public async Task ConsumptionTurnToLongAppart(OrderIdsParamVModel param, bool param_isNotBarrage = false)
    {
        // Same conversion with the default db instance; param_isNotBarrage is passed through as
        // the PDA flag.
        await ConsumptionTurnToLongAppart(param.OrderIds, SqlSugarHelper.Instance(), param_isNotBarrage);
    }

    public async Task ConsumptionTurnToLongAppart(OrderIdsParamVModel param, SqlSugarClient db)
    {
        // Uses the caller's db and no PDA handling.
        await ConsumptionTurnToLongAppart(param.OrderIds, db);
    }

    private async Task ConsumptionTurnToLongAppart(List<long> orderIds, SqlSugarClient db, bool isForPda = false)
    {
        // Sets the consumption to LongApart and spreads the main order's free-tag items (IsFreeTag
        // 1). Each receiving item gets its own deep-cloned copy of each free tag, parented to that
        // item, and the result is recalculated and saved. With isForPda, the first loaded order is
        // made the main order before the free tags are collected.
        OrderFactory orFact = new OrderFactory();
        var logic = await orFact.CreateNotInitOrdersLogic(_orderLogic.MainOrder.Order.Id, orderIds);

        logic.Consumption.ConsumptionStatus = DiningOrderStatus.LongApart;
        var mainFreeTagItems = new List<OrderItemData>();
        // Without isForPda, the free tags are taken from the logic's MainOrder. With it, they come
        // from the first loaded order, which also becomes the consumption's main order (0 when no
        // order is loaded).
        if (isForPda == false) {
            mainFreeTagItems = logic.OrderItems.Where(r => r.OrderId == logic.MainOrder.Order.Id && r.StandardFields.IsFreeTag == 1).ToList();
        }
        else
        {
            //一点点兼容
            logic.Consumption.MainOrderId = logic.Orders.FirstOrDefault()?.Order?.Id ?? 0;
            mainFreeTagItems = logic.OrderItems.Where(r => r.OrderId == logic.Consumption.MainOrderId && r.StandardFields.IsFreeTag == 1).ToList();
        }


        // Nothing is copied when the chosen order has no free tags. Otherwise the branch depends
        // on whether the consumption's main order is still the logic's MainOrder.
        if (mainFreeTagItems.Count > 0)
        {
            // First conversion: free tags are removed from the main order and from each order that
            // has consumption items. Then, for each consumption item, one clone of every free tag
            // is added to that item's order. For example, 3 consumption items in an order and 2
            // free tags add 6 tag clones to that order.
            if (logic.Consumption.MainOrderId == logic.MainOrder.Order.Id)
            {
                //当前消费的主账号首次变为长分单，订单
                logic.MainOrder.OrderItems.RemoveAll(r => r.StandardFields.IsFreeTag == 1);
                //直接采用消费的数据
                var items = logic.Consumption.ConsumptionItems.GroupBy(r => r.OrderId);
                foreach (var item in items)
                {
                    var order = logic.Orders.FirstOrDefault(order => order.Order.Id == item.Key);
                    order.OrderItems.RemoveAll(r => r.StandardFields.IsFreeTag == 1);


                    foreach (var att in item)
                    {
                        foreach (var freeTag in mainFreeTagItems)
                        {
                            var clonedItem = att.DeepClone();
                            var clonedTag = freeTag.DeepClone();

                            // A copy of the free-tag item is re-parented through the indexer by
                            // property name, so each copy points at the item of its own pass.
                            clonedTag[nameof(clonedTag.StandardFields.ParentId)] = clonedItem[nameof(clonedItem.StandardFields.Id)];
                            clonedTag[nameof(clonedTag.StandardFields.ParentIdentifier)] = clonedItem[nameof(clonedItem.StandardFields.Barcode)];


                            // A separate free-tag copy is added once per item, each with its own
                            // parent fields.
                            order.OrderItems.Add(clonedTag);
                        }
                    }
                }
            }
            else
            {
                //消费的主账号已经被改过成长分单--》如果别的账号存在这样的情况直接拼接
                var items = logic.OrderItems.Where(r => r.StandardFields.IsFreeTag != 1);

                // Later conversion: existing free tags stay in place. Every item that is not a
                // free tag gets one clone of each collected free tag in its own order, so 4 such
                // items and 2 tags add 8 clones.
                var groupItems = items.GroupBy(r => r.OrderId);
                foreach (var item in groupItems)
                {
                    var order = logic.Orders.FirstOrDefault(order => order.Order.Id == item.Key);
                    foreach (var att in item)
                    {
                        foreach (var freeTag in mainFreeTagItems)
                        {
                            var clonedItem = att.DeepClone();
                            var clonedTag = freeTag.DeepClone();

                            clonedTag[nameof(clonedTag.StandardFields.ParentId)] = clonedItem[nameof(clonedItem.StandardFields.Id)];
                            clonedTag[nameof(clonedTag.StandardFields.ParentIdentifier)] = clonedItem[nameof(clonedItem.StandardFields.Barcode)];

                            order.OrderItems.Add(clonedTag);
                        }
                    }
                }
            }
        }

        // No operation log is written here; callers such as LongApartLogical write their own
        // change log.
        logic.InitConsumptionData();
        logic.CalcConsumptionAmount(false, false, false, false);
        await SaveConsumptionDataToDb(logic);
    }

    public async Task GroupConsumptionChangeOrder(GroupOrdersTableParamVModel param)
    {
        // Passing null makes the next overload read the items from the shop cart.
        await GroupConsumptionChangeOrder(param, null);
    }

    public async Task GroupConsumptionChangeOrder(GroupOrdersTableParamVModel param, List<OrderItemData>? shopCartItems)
    {
        // A supplied list, even an empty one, is used as is; only null triggers the lookup by
        // param.ShopCartIds. The resulting items are then copied into every order of the group
        // except the first table's.
        var db = SqlSugarHelper.Instance();
        var orderModel = _orderLogic.MainOrder;
      
        //合菜加的菜品
        var newItems = shopCartItems ?? await GetShopCartItems(db, param, orderModel);

        await GroupConsumptionChangeOrderCore(param, newItems, orderModel.Order.Id, SqlSugarHelper.Instance(),param.CalcTableTotalAmount);
    }

    public async Task GroupConsumptionChangeOrder(GroupOrdersTableParamVModel param, SqlSugarClient db)
    {
        var orderModel = _orderLogic.MainOrder;

        //合菜加的菜品
        var newItems = await GetShopCartItems(db, param, orderModel);

        // The caller's db both reads the shop-cart items and is passed to the core for its
        // save-time step.
        await GroupConsumptionChangeOrderCore(param, newItems, orderModel.Order.Id, db, param.CalcTableTotalAmount);
    }

    public async Task ConsumptionChangePeopleNum(StandartChangeOrderInfoParamVModel param)
    {
        var db = SqlSugarHelper.Instance();

        // Edits one order's header and, when that order is the main order, the consumption header
        // too. Only WaitOpenTable and BookingTable consumptions are accepted, and the business
        // timespan must exist in the cache. Both checks throw before anything is saved, although
        // by the timespan check the people count and timespan id are already set in memory.
        var orFact = new OrderFactory();
        var logic = await orFact.CreateOrderLogic(param.OrderId, OrderFactoryCreateLogicType.TableInfo);

        if (logic.Consumption.ConsumptionStatus != DiningOrderStatus.WaitOpenTable && logic.Consumption.ConsumptionStatus != DiningOrderStatus.BookingTable)
        {
            throw new MessageException("订单状态错误");
        }

        var order = logic.Orders.FirstOrDefault(r => r.Order.Id == param.OrderId);
        if (order == null)
        {
            throw new MessageException("订单不存在");
        }

        var isMainOrder = order.Order.Id == logic.MainOrder.Order.Id;

        order.Order.PeopleNum = param.PeopleNum;
        //市别
        order.Order.BusinessTimespanId = param.BusinessTimespanId;
        order.Order.BusinessTimespanName = DataCache.Instance.GetBusinessTimespanById(param.BusinessTimespanId)?.DisplayName ?? "";
        if (order.Order.BusinessTimespanName.IsNullOrWhiteSpace())
        {
            throw new MessageException("选择的市别不存在");
        }

        order.Order.WaiterId = param.WaiterId;
        // An unknown waiter id leaves the name empty instead of failing. IsBanquet becomes 1 only
        // when the parameter is true.
        order.Order.WaiterName = DataCache.Instance.GetStaffById(param.WaiterId)?.StaffDisplayName ?? "";
        order.Order.TableCardNo = param.TableCardNo;
        order.Order.IsBanquet = param.IsBanquet == true ? 1 : 0;
        order.Order.BanquetType = param.BanquetTypeId;
        order.Order.BanquetTypeName = param.BanquetTypeName;
        order.Order.TableBanquetNum = param.BanquetNum;
        order.Order.TableRemark = param.TableRemark;
        order.Order.TableRemarkExtra = param.TableRemarkExtra;

        // Only the main order's timespan and banquet values are mirrored to the consumption; an
        // edit to a joined order stays on that order.
        if (isMainOrder)
        {
            logic.Consumption.BusinessTimespanId = order.Order.BusinessTimespanId;
            logic.Consumption.BusinessTimespanName = order.Order.BusinessTimespanName;
            logic.Consumption.BanquetType = order.Order.BanquetType;
            logic.Consumption.BanquetTypeName = order.Order.BanquetTypeName;
            logic.Consumption.IsBanquet = order.Order.IsBanquet;
        }

        //总人数 = 各订单人数总和，所以这里重新设定总人数
        SetPeopleNum(logic, param.PeopleNum);

        //初始化消费数据
        logic.InitConsumptionData();
        //计算金额
        logic.CalcConsumptionAmount(false, false, false, false);

        // By now SetPeopleNum has stored param.PeopleNum, floored at 0, as the consumption total
        // and re-split adults and children. The log is written from that state before the save.
        await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionPeopleNumChanged_1011007, logic, "", true);

        await SaveConsumptionDataToDb(logic);
    }

    private async Task<List<OrderItemData>> GetShopCartItems(SqlSugarClient db, GroupOrdersTableParamVModel param, OrderModel orderModel)
    {
        // Null or empty ShopCartIds return an empty list without touching the database.
        List<string> ids = param.ShopCartIds;
        if (ids == null || ids.Count == 0)
        {
            return [];
        }
        var newOrderItemTarget = new OrderItemBusiness(db);
        // Loads the cart items by group identifier and maps each one onto the given order.
        // OrderId, OrderBarcode, OrderInfo and TableId come from orderModel, while
        // ConsumptionTableId stays the source item's. Price takes the original price and
        // GroupUniFlag takes the source barcode. The salesperson, average-price and additional-fee
        // fields start empty.
        var items = await newOrderItemTarget.GetItemsByGroupIdentifiersAsync(ids);

        var orderItems = new List<OrderItemData>();
        foreach (var itt in items)
        {
            var itTye = (DiningItemType)itt.BizDataField.ItemType;
            // Combo data is parsed from JSON only when UseExtraInfo is 1. When the parsed data
            // yields a combo type, that type replaces the item's own for ItemType and its text.
            var itemPluComboInfo = itt.BizDataField.UseExtraInfo == 1 ? (itt.BizDataField.ComboMainCategoryInfoJson.JsonToObj<PosComboPluSaleRecordInfo>()) : null;

            // SkuPath is kept only when there is no SKU JSON. With SKU JSON the path is empty and
            // SkuPluInfo is parsed instead.
            orderItems.Add(new BusinessLogicCommon.OrderAmountLogic.OrderItemData
            {
                Id = itt.StandardFields.Id,
                PluFullName = itt.StandardFields.PluFullName,
                PackageType = itt.StandardFields.PackageType,
                PackageNo = itt.StandardFields.PackageNo,
                Price = itt.StandardFields.OriginalPrice,
                Weight = itt.StandardFields.Weight,
                MinUnit = itt.StandardFields.MinUnit,
                MinUnitScale = itt.StandardFields.MinUnitScale,
                MinUnitPrice = itt.StandardFields.MinUnitPrice,
                ExtraAdjustmentTransferInfo = "",
                Times = itt.StandardFields.Times,
                UnitsAmount = itt.StandardFields.UnitsAmount,
                Remark = itt.StandardFields.Remark,
                SalePrice = itt.StandardFields.SalePrice,
                FlashList = itt.BizDataField.FlashList,
                SalespersonId = itt.StandardFields.SalespersonId,
                SalespersonName = itt.StandardFields.SalespersonName,
                SalespersonInfo = new List<SalesPersonItemInfo>(),
                AveragePriceDetail = new List<AverageInfo>(),
                ActivityId = itt.BizDataField.ActivityId,
                ActivityName = itt.BizDataField.ActivityName,
                ActivityType = itt.BizDataField.ActivityType,
                ActivityCategory = itt.BizDataField.ActivityCategory,
                ActivityPrice = itt.BizDataField.ActivityPrice,
                IsPrintTicket = itt.BizDataField.IsPrintTicket,
                IsConsumeCharge = itt.BizDataField.IsConsumeCharge,
                IsPrintMergeTicket = itt.BizDataField.IsPrintMergeTicket,
                IsReplaceTicket = itt.BizDataField.IsReplaceTicket,
                TakeoutRemark = itt.BizDataField.TakeoutRemark,
                IsMergeTicket = itt.BizDataField.IsMergeTicket,
                PlanIds = itt.BizDataField.PlanIds,
                ScaleValue = itt.BizDataField.ScaleValue,
                ScaleSource = itt.BizDataField.ScaleSource,
                SendTime = itt.StandardFields.SendTime,
                CheckLevel = itt.StandardFields.CheckLevel,
                Additional = itt.StandardFields.Additional,
                AdditionalFeeInfo = "",
                LastAdditionalInfo = "",
                OrderId = orderModel.Order.Id,
                OrderBarcode = orderModel.Order.Barcode,
                OrderInfo = orderModel,
                AuthCode = itt.StandardFields.AuthCode,
                GroupUniFlag = itt.StandardFields.Barcode,
                ConsumptionTableId = itt.StandardFields.ConsumptionTableId,
                TableId = orderModel.Order.ConsumptionTableId,
                CartBarcode = itt.BizDataField.CartBarcode,
                ItemData = itt,
                ItemType = itemPluComboInfo?.GetBigintComboType()?.ComboType ?? itt.StandardFields.ItemType,
                ItemTypeText = DataCache.Instance.GetItemTypeText(itemPluComboInfo?.GetBigintComboType()?.ComboType ?? itt.StandardFields.ItemType),
                AmountChangeDesc = itt.BizDataField.AmountChangeDesc,
                IsExactShow = 0,
                MenuAdjustType = (MenuAdjustType)itt.BizDataField.MenuAdjustType,
                DiningType = itt.BizDataField.DiningType,
                SkuPath = itt.BizDataField.SkuPluComboInfoJson.IsNullOrWhiteSpace() ? itt.BizDataField.SkuPath : "",
                SkuPluInfo = itt.BizDataField.SkuPluComboInfoJson.IsNullOrWhiteSpace() ? null : itt.BizDataField.SkuPluComboInfoJson.JsonToObj<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.OrderItemPluId>(),
                ComboPluInfo = itemPluComboInfo,
                ExtraPrice = itt.BizDataField.ExtraPrice,
                ExtraWeight = itt.BizDataField.ExtraWeight,
                GroupPosNo = itt.StandardFields.GroupPosNo,
            });
        }

        return orderItems;
    }

    private async Task GroupConsumptionChangeOrderCore(GroupOrdersTableParamVModel param,
        List<OrderItemData> newOrderItems,
        long firstId,
        SqlSugarClient db,
        bool calcTableAmount = true)
    {
        // The request must name a main order, have tables, and include firstId, the service's
        // current main order. A null Tables also fails: the null-conditional Count test is false,
        // but the FirstOrDefault test becomes null == null and throws.
        var mainTable = param.OrderId;
        var tables = param.Tables;

        //[不正常啥都没有]
        if (mainTable == 0 || tables?.Count == 0
            || tables?.FirstOrDefault(r => r.OrderId == firstId) == null)
        {
            throw new MessageException("主账号切换错误");
        }

        // The logic is built around param.OrderId with every other table's order joined, so its
        // main order may differ from firstId.
        var newJoinOrderIds = tables.Where(r => r.OrderId != mainTable).Select(r => r.OrderId);

        OrderFactory orFact = new OrderFactory();
        var logic = await orFact.CreateNotInitOrdersLogic(param.OrderId, [.. newJoinOrderIds]);

        // These are the item ids before any change. Ids missing from the list taken after the
        // copies mark the items deleted in the save step.
        var lastItems = logic.OrderItems.Select(r => r.StandardFields.Id).ToList();

        // The first table is skipped by position. The copy is forced, so every other order gets a
        // clone of every new item regardless of its order id. With 2 new items and tables A, B and
        // C, orders B and C each get 2 clones at the front of their lists.
        foreach (var item in tables.Skip(1))
        {
            var order = logic.Orders.FirstOrDefault(id => id.Order.Id == item.OrderId);
            var items = ConsumptionLogic.CopyShopCartItems(newOrderItems, order, true);
            if (items.Count > 0)
            {
                order.OrderItems.InsertRange(0, items);
            }
        }

        //再次变更主账号
        ChangeMainTable(logic, mainTable);

        // ChangeMainTable has just put param.OrderId at the head of Orders. All orders then move
        // to the table given in TableConsumptionInfo.
        await ChangeOrderTable(logic.Orders, param.TableConsumptionInfo);

        logic.InitConsumptionData();
        // With calcTableAmount false, the amounts are not recalculated. The same flag is passed to
        // SaveConsumptionDataToDb and on to the save helper.
        if (calcTableAmount == true)
        {
            logic.CalcConsumptionAmount(false, false, false, false);
        }

        // These are the ids after the copies; comparing them with the earlier list gives the items
        // to delete. SetGroupSaveOrderDishRange receives every order of the logic.
        var currentItems = logic.OrderItems.Select(r => r.StandardFields.Id).ToList();
        logic.SetGroupSaveOrderDishRange([.. logic.Orders.Select(r => r.Order.Id)]);

        // The extra save step writes the items and the payment row once more, deletes the vanished
        // items, and pushes the converted consumption through RedisRepository. deleteItems is a
        // lazy query, evaluated when the delete runs.
        await SaveConsumptionDataToDb(logic, async (x, db) =>
        {
            var deleteItems = lastItems.Where(id => !currentItems.Contains(id));

            //保存订单菜单
            await SaveOrderItems(logic);

            //保存支付金额
            await RefreshPaymentInfos(logic);

            //删除订单菜单
            var itemBusiness = new OrderItemBusiness(db);
            await itemBusiness.PreciseDeleteAsync(f => deleteItems.Contains(f.Id));

            var consumption = SqlSugarHelper.ConvertToPosTable(logic.Consumption);
            var recordsList = new List<RecordsBase>();
            recordsList.Add(consumption);

            await RedisRepository.SetConsumptionPushRecord(db, recordsList);
        },calcTableAmount);
    }

    private void ChangeMainTable(ConsumptionLogic logic, long newMainOrderId)
    {
        // Sets the new main order id and moves that order to the front of Orders; the list is
        // unchanged when the order is already first. For orders A, B and C with new main C, the
        // list becomes C, A, B. An id not among the orders throws, with MainOrderId already
        // changed in memory.
        logic.Consumption.MainOrderId = newMainOrderId;

        var newMainTable = logic.Orders.FirstOrDefault(r => r.Order.Id == logic.Consumption.MainOrderId);
        if (newMainTable == null)
        {
            throw new MessageException("主账号变更操作指定位数据不存在");
        }

        if (logic.Consumption.MainOrderId != logic.Orders.FirstOrDefault()?.Order.Id)
        {
            logic.Orders.Remove(newMainTable);
            logic.Orders.Insert(0, newMainTable);
        }
    }

    /// <summary>
    /// 换台
    /// </summary>
    /// <param name="orders"></param>
    /// <param name="targetTableInfo"></param>
    /// <returns></returns>
    private Task ChangeOrderTable(List<OrderModel> orders, DCTableInfoFull targetTableInfo)
    {
        // Repoints every non-null order to the target table. This covers the header's table id and
        // name, and the table id on each item and each on-account payment, both on the object and
        // on its underlying fields, with the has-value flags set. The work is synchronous and
        // returns a completed task; the consumption header and status are not touched.
        foreach (var order in orders)
        {
            if (order == null)
            {
                continue;
            }

            //头表--》修改订单的台位
            order.Order.ConsumptionTableId = targetTableInfo.Id;
            order.Order.ConsumptionTableName = targetTableInfo.TableName;

            //菜品
            if (order.OrderItems?.Count > 0)
            {
                foreach (var item in order.OrderItems)
                {
                    item.ConsumptionTableId = targetTableInfo.Id;
                    item.ExtConsumptionTableInfoHasValue = true;
                    item.StandardFields.ConsumptionTableId = targetTableInfo.Id;
                }
            }

            //支付
            if (order.OnAccountPayments?.Count > 0)
            {
                foreach (var onAccount in order.OnAccountPayments)
                {
                    onAccount.ConsumptionTableId = targetTableInfo.Id;
                    onAccount.ExtConsumptionTableInfoHasValue = true;
                    onAccount.BaseFields.ConsumptionTableId = targetTableInfo.Id;
                }
            }
        }

        return Task.CompletedTask;
    }

    private Task SetPeopleNum(ConsumptionLogic logic, int totalPeopleNum)
    {
        // A negative total is treated as 0 before it is stored and used to split adults and
        // children. The method is synchronous, so callers that do not await it lose nothing.
        if (totalPeopleNum < 0)
        {
            totalPeopleNum = 0;
        }

        logic.Consumption.PeopleNum = totalPeopleNum;
        trunkVariable(logic, totalPeopleNum);

        return Task.CompletedTask;
    }

    private void trunkVariable(ConsumptionLogic logic, int totalPeopleNum)
    {
        // Children are capped at the total and adults take the remainder. With a total of 5 and
        // CnNum 2, the result is 2 children and 3 adults; with CnNum 7, it is 5 children and 0
        // adults.
        var cnNum = logic.Consumption.CnNum;
        if (cnNum > totalPeopleNum)
        {
            cnNum = totalPeopleNum;
        }

        var adultNum = totalPeopleNum - cnNum;
        if (adultNum < 0)
        {
            adultNum = totalPeopleNum;
        }

        // A negative stored CnNum makes the remainder exceed the total (CnNum -1 with a total of 5
        // gives 6), and this cap brings adults back to 5.
        if (adultNum > totalPeopleNum)
        {
            adultNum = totalPeopleNum;
        }

        logic.Consumption.CnNum = cnNum;
        logic.Consumption.AdultNum = adultNum;
    }

    /// <summary>
    /// 消费订单菜品拷贝到另外一个订单
    /// </summary>
    /// <param name="items"></param>
    /// <param name="target"></param>
    /// <param name="isForceCopy">是否强制拷贝，不做任何逻辑判断，只是单纯拷贝使用</param>
    /// <returns></returns>
    public static List<OrderItemData> CopyShopCartItems(List<OrderItemData> items, OrderModel target,
        bool isForceCopy = false, long oldOrderId = 0)
    {
        // An item is selected when any of these holds: its order id equals the target's; it has a
        // table id and its visual order-id list contains the target; its order id equals
        // oldOrderId; or isForceCopy is set. With the default oldOrderId of 0, items carrying
        // order id 0 match too.
        var fineItems =
            items.Where(r => r.StandardFields.OrderId == target.Order.Id ||
                             (
                             string.IsNullOrWhiteSpace(r.TableId) == false
                             && r.VisiualsFields.OrderIds?.Length > 0
                             && r.VisiualsFields.OrderIds.Contains(target.Order.Id))

            //强拷贝将其他订单菜单拷贝到这个订单
            || r.StandardFields.OrderId == oldOrderId || isForceCopy == true).ToList();
        // Selected items are deep-cloned so the source objects stay as they are. Each clone is
        // then stamped with the target order: its OrderId is set to the target's id and a source
        // entry is appended.
        var copyItems = new List<OrderItemData>();
        foreach (var item in fineItems)
        {
            copyItems.Add(item.DeepClone());
        }

        foreach (var item in copyItems)
        {
            MarkOrderItemOrderSourceInfo2(item, target.Order);
            
        }

        return copyItems;
    }

    public static void MarkOrderItemOrderSourceInfo2(OrderItemData item, PosOrderInfo target, bool isResetOrderId = true)
    {
        // The dining-table cache is filled on demand whenever it is found null.
        if (DataCache.Instance.DiningTables == null)
        {
            DataCache.Instance.InitAllCacheModels();
        }

        // A table id missing from the cache gives null. The path name is then skipped, and the
        // source entry's table name is empty.
        var tableInfo = DataCache.Instance.DiningTables.FirstOrDefault(r => r.Id == target.ConsumptionTableId);

        // With isResetOrderId, the item's OrderId becomes the target's. Without it, the order id
        // is kept and the target's table name is appended to the item's table path, with the list
        // created first when null.
        if (isResetOrderId)
        {
            //需要修改菜品的订单信息
            item.OrderId = target.Id;
        }
        else
        {
            if (tableInfo != null)
            {
                if (item.VisiualsFields.TableNamePathInfos == null)
                {
                    item.VisiualsFields.TableNamePathInfos = [];
                    item.ExtTableNamePathInfosHasValue = true;
                }

                item.VisiualsFields.TableNamePathInfos.Add(tableInfo.TableName);
            }
        }

        //本地属性OrderInfo来源
        //菜品mapper时，自动有OrderSelfId和GlobalOrderId
        //修改订单不能容错， 导致OrderInfo为null
        item.VisiualsFields.OrderSourceInfo ??= new List<OrderSourceInfo>();

        // A new source entry is appended on every call, so marking an item twice leaves two
        // entries. Batch info is attached only for online business types other than the normal and
        // PDA kinds.
        item.VisiualsFields.OrderSourceInfo.Add(new OrderSourceInfo
        {
            OrderId = target.Id,
            OrderBarcode = target.Barcode,
            DayOrderNo = target.DayOrderNo,
            ConsumptionTableId = target.ConsumptionTableId,
            OriginalBatchInfo = target.OnlineBusinessType == EnumOnlineBusinessType.正常单 || target.OnlineBusinessType == EnumOnlineBusinessType.PDA ? null : new OriginalBatchInfo
            {
                OrderId = target.Id,
                ConsumptionId = target.ConsumptionId,
                OnlineBusinessType = target.OnlineBusinessType,
                OnlineBusinessPlatformName = target.OnlineBusinessPlatformName,
                OnlineBusinessOrderNo = target.OnlineBusinessOrderNo,
            },
            DayOrderNumber = target.DayOrderNumber,

            //补充字段,桌面的tableName
            TableCharacterName = tableInfo?.TableName ?? ""
        });
    }

    /// <summary>
    /// 中间层-消费内数据像db里边保存
    /// </summary>
    /// <param name="logic"></param>
    /// <returns></returns>
    private async Task SaveConsumptionDataToDb(ConsumptionLogic logic, Func<ConsumptionLogic, SqlSugarClient, Task>? action = null, bool calcTableAmount = true)
    {
        // Persists the logic inside the save helper's callback, in this order. First it fills
        // missing fee info and the timespan and banquet names, then updates the consumption. Next
        // it fills each order's missing additional fee and updates the orders and their items. It
        // switches to Write_off when a coupon write-off is complete, writes the payment row, runs
        // the optional action, and records the payment change for the main order. calcTableAmount
        // is only forwarded to the helper.
        await OrderExecBackendHelper.SaveOrdersToDatabase(logic, async (logic, db) =>
        {
            if (string.IsNullOrWhiteSpace(logic.Consumption.ConsumptionAdditionalFeeInfo))
            {
                logic.Consumption.ConsumptionAdditionalFeeInfo = logic.CalcBillConsumptionAdditionalFee();
            }

            // The timespan name is re-read from the cache on every save, so an id the cache does
            // not know saves an empty name.
            logic.Consumption.BusinessTimespanName = DataCache.Instance.GetBusinessTimespanById(logic.Consumption.BusinessTimespanId)?.DisplayName ?? "";

            // A consumption with neither a banquet type nor a name gets the default reserve
            // staff's banquet type, or 0 and an empty name when there is no default staff.
            if (logic.Consumption.BanquetType == 0 && logic.Consumption.BanquetTypeName.IsNullOrWhiteSpace())
            {
                logic.Consumption.BanquetType = DataCache.Instance.ProductRuntimeEnviroment.DefaultReserveStaff?.BanquetTypeId ?? 0;
                logic.Consumption.BanquetTypeName = DataCache.Instance.ProductRuntimeEnviroment.DefaultReserveStaff?.BanquetTypeName ?? "";
            }

            var tab = new OrderBusiness(db);
            await tab.UpdateAsync(logic.Consumption);

            //保存修改的订单数据
            var orderTable = new TableOrderBusiness(db);

            foreach (var order in logic.Orders)
            {
                if (string.IsNullOrWhiteSpace(order.Order.AdditionalFeeInfo))
                {
                    // The fee JSON is written only when the calculation returns at least one
                    // entry; a non-blank value is kept as it is.
                    var bill = BusinessHelper.CalcBillAdditionalFee(order.Order.Id);
                    if (bill.Count > 0)
                    {
                        order.Order.AdditionalFeeInfo = bill.ObjToJson();
                    }
                }
            }

            await orderTable.UpdateAsync(logic.OrdersWithType);

            //保存修改的订单菜单
            await SaveOrderItems(logic);

            //保存消费实付金额
            var curConsumptionPayment = logic.Consumption.PaymentInfo;

            //如果有券支付完成情况，则设置消费状态为已销账
            if (curConsumptionPayment.InClCouponDetailList?.Count > 0)
            {
                // A completed coupon write-off changes the status after the first update, so the
                // consumption is written a second time to store Write_off.
                if (curConsumptionPayment.InClCouponDetailList.Any(r => r.WriteoffInfo?.IsComplete == true))
                {
                    logic.Consumption.ConsumptionStatus = DiningOrderStatus.Write_off;
                    await tab.UpdateAsync(logic.Consumption);
                }
            }
            // The entries of customPaymentProps are assigned through the payment info's indexer
            // with dynamic binding. A key it cannot take therefore fails at run time rather than
            // at compile time.
            dynamic obj = curConsumptionPayment;
            foreach (var pro in customPaymentProps)
            {
                obj[pro.Key] = pro.Value;
            }

            //保存计算的实际金额
            curConsumptionPayment[nameof(curConsumptionPayment.Id)] = logic.Consumption.Id;
            var paymentTabModel = new ConsumptionPaymentInfoBusiness(db);
            await paymentTabModel.UpdateAsync(curConsumptionPayment);

            // The optional action runs after the payment row is written and before the payment
            // change log, on the db the helper supplies.
            if (action != null)
            {
                await action(logic, db);
            }

            //操作需要及时更新到优选
            await OrderPaymentChangeLog(db, logic.Consumption.MainOrderId);
        }, calcTableAmount);
    }

    /// <summary>
    /// Writes only the payment row, keyed by the consumption id, through a new db instance. It does
    /// not apply customPaymentProps or the Write_off check that the full save does.
    /// </summary>
    private async Task RefreshPaymentInfos(ConsumptionLogic logic)
    {
        //保存消费实付金额
        var curConsumptionPayment = logic.Consumption.PaymentInfo;

        //保存计算的实际金额
        curConsumptionPayment[nameof(curConsumptionPayment.Id)] = logic.Consumption.Id;
        var paymentTabModel = new ConsumptionPaymentInfoBusiness(SqlSugarHelper.Instance());
        await paymentTabModel.UpdateAsync(curConsumptionPayment);
    }

    private async Task SaveOrderDataByOrderId(SqlSugarClient db, long orderId, ConsumptionLogic logic)
    {
        await Task.CompletedTask;
    }

    private async Task SaveConsumptionAndChangeInfo(SqlSugarClient db, PosConsumptionInfo consumption)
    {
        // Updates the consumption with a fresh update time and then refreshes each non-deleted
        // table row of the consumption. Finally it makes sure one table-info row is flagged as
        // main.
        var consumptionTable = new ConsumptionBusiness(db);
        consumption.RecordUpdateTime = DateTime.Now;
        await consumptionTable.UpdateAsync(consumption);

        //改变主账号信息
        var tableInfo = DataCache.Instance.GetTableInfo(consumption.ConsumptionTableId);
        var consumptionTableInfoModel = new ConsumptionTableBusiness(db);
        var currApartTables = await consumptionTableInfoModel.GetListAsync(r => r.ConsumptionId == consumption.ConsumptionId && r.IsDeleted == 0);
        foreach (var t in currApartTables)
        {
            // The condition binds as (row is the main order || status is not LongApart) ? 1 : 0.
            // Outside LongApart every row is main; in LongApart only the row of MainOrderId is.
            t.IsMainOrder = t.OrderId == consumption.MainOrderId || consumption.ConsumptionStatus != DiningOrderStatus.LongApart ? 1 : 0;
            // Rows whose table is not in the cache are skipped before their save, so their
            // IsMainOrder change is not stored.
            var table = DataCache.Instance.GetTableInfo(t.TableId);
            if (table == null)
            {
                continue;
            }
            //市别信息
            var businessTimebiz = DataCache.Instance.GetBusinessTimespanByCopyId(t.CopyId);
            if (businessTimebiz != null)
            {
                t.BusinessTimespanId = businessTimebiz.Id;
                t.BusinessTimespanName = businessTimebiz.DisplayName;
            }

            //宴会类型公用消费头里面的状态
            if (consumption.BanquetType > 0 && consumption.BanquetTypeName.IsNullOrWhiteSpace() == false)
            {
                // Banquet values are copied only when the consumption has both a positive type and
                // a name; otherwise the row keeps its own.
                t.BanquetType = consumption.BanquetType;
                t.BanquetTypeName = consumption.BanquetTypeName;
            }

            t.ConsumptionTableName = consumptionTableInfoModel.GetLongApartTableNameByItemInfo(table);
            t.RecordUpdateTime = DateTime.Now;
            await consumptionTableInfoModel.SaveOrUpdateAsync(t);
        }

        var tableinfoModel = new ConsumptionTableInfoBusiness(db);
        var items = await tableinfoModel.GetListAsync(x => x.ConsumptionId == consumption.ConsumptionId);
        // If no table-info row belongs to the main order, the first row is flagged as main; with
        // no rows, nothing happens.
        if (items.Any(x => x.OrderId == consumption.MainOrderId) == false)
        {
            var item = items.FirstOrDefault();
            if (item != null)
            {
                item.IsMainOrder = 1;
                await tableinfoModel.SaveOrUpdateAsync(item);
            }
        }
    }

    public async Task GroupCaculateAmount()
    {
        // Delegates to BatchCalcAmount with the default db instance.
        await BatchCalcAmount(SqlSugarHelper.Instance());
    }

    public async Task<OrderIdsParamVModel> CalcTableAmountUseCalculateLogic(SqlSugarClient db, long mainOrderId,
        List<long> orderIds)
    {
        // Recalculates the given orders with CalcOrderAmount through the service's own OrderFact
        // and saves them. It returns the entry for the first loaded order, carrying every order
        // id. For example, orders 10, 11 and 12 give OrderId 10, that order's ConsumptionId, and
        // OrderIds [10, 11, 12].
        var listOut = new OrderIdsParamVModel();
        //获取消费数据
        var logic = await _orderLogic.OrderFact.CreateNotInitOrdersLogic(mainOrderId, orderIds);

        //金额计算
        logic.InitConsumptionData();
        //不分摊 每个订单算完立刻全计算 异单叠加
        //强制按账单 弃用每个订单算完立刻全计算 异单叠加
        logic.CalcOrderAmount(false, true, true, true);

        //更新到消费信息/订单中保存
        await SaveConsumptionDataToDb(logic);

        var orderInCons =
            logic.Orders.Select(r =>
                    new OrderIdsParamVModel
                    {
                        OrderId = r.Order.Id,
                        ConsumptionId = r.Order.ConsumptionId,
                    })
                .ToList();
        listOut = orderInCons[0];
        listOut.OrderIds = [.. orderInCons.Select(r => r.OrderId)];

        return listOut;
    }

    public async Task<OrderIdsParamVModel> GroupCaculateAmount(SqlSugarClient db, long mainOrderId,
        List<long> orderIds)
    {
        // Same as CalcTableAmountUseCalculateLogic except for the last CalcOrderAmount flag and an
        // extra save step.
        var listOut = new OrderIdsParamVModel();

        //获取消费数据
        var logic = await _orderLogic.OrderFact.CreateNotInitOrdersLogic(mainOrderId, orderIds);

        //金额计算
        logic.InitConsumptionData();
        //强制按账单 不分摊 每个订单算完立刻全计算 异单叠加
        logic.CalcOrderAmount(false, true, true, false);

        //更新到消费信息中保存
        await SaveConsumptionDataToDb(logic, async (x, db) =>
        {
            // Inside the save callback, x and db are the logic and connection the helper supplies,
            // not this method's db argument. This step runs after the items and payment are
            // written, and it updates only the BusinessExtra column of the converted consumption.
            x.SetGroupSaveOrderDishRange(orderIds);
            var consumption = ConvertToConsumption(x);
            var consumptionTable = new OrderBusiness(db);
            await consumptionTable.UpdateAsync(consumption, ["BusinessExtra"]).ConfigureAwait(false);
        });

        var orderInCons =
            logic.Orders.Select(r =>
                new OrderIdsParamVModel
                {
                    OrderId = r.Order.Id,
                    ConsumptionId = r.Order.ConsumptionId,
                }).ToList();
        listOut = orderInCons[0];
        listOut.OrderIds = [.. orderInCons.Select(r => r.OrderId)];

        return listOut;
    }

    /// <summary>
    /// 转换为消费数据
    /// </summary>
    /// <param name="logic"></param>
    /// <returns></returns>
    public static PosConsumptionInfo ConvertToConsumption(ConsumptionLogic logic)
    {
        // Copies the consumption header field by field into a PosConsumptionInfo. A null
        // OpenOrderTime becomes default(DateTime), AdditionalFeeInfo comes from
        // ConsumptionAdditionalFeeInfo, and BusinessExtra is serialised to JSON.
        // GroupCaculateAmount relies on that JSON when it updates just that column.
        var result = new PosConsumptionInfo();

        var consumptionData = logic.Consumption;

        //消费
        result.Id = consumptionData.Id;
        result.IsBanquet = consumptionData.IsBanquet;
        result.BanquetType = consumptionData.BanquetType;
        result.BanquetTypeName = consumptionData.BanquetTypeName;
        result.BusinessTimespanName = consumptionData.BusinessTimespanName;
        result.BusinessTimespanId = consumptionData.BusinessTimespanId;
        result.WaiterId = consumptionData.WaiterId;
        result.WaiterName = consumptionData.WaiterName;
        result.OpenOrderTime = consumptionData.OpenOrderTime ?? new DateTime();
        result.TableCardNo = consumptionData.TableCardNo;
        result.PeopleNum = consumptionData.PeopleNum;
        result.AdultNum = consumptionData.AdultNum;
        result.CnNum = consumptionData.CnNum;
        result.WxNum = consumptionData.WxNum;
        result.AmountScale = consumptionData.AmountScale;
        result.PrintCount = consumptionData.PrintCount;
        result.ReprintCount = consumptionData.ReprintCount;
        result.IsHasShopcart = consumptionData.IsHasShopcart;
        result.CurrTurnover = consumptionData.CurrTurnover;
        result.PrintBill = consumptionData.PrintBill;
        result.Permission = consumptionData.Permission;
        result.IsAllFree = consumptionData.IsAllFree;
        result.IntimsScheduledOutTime = consumptionData.IntimsScheduledOutTime;
        result.AccountWaitPay = consumptionData.AccountWaitPay;
        result.ConsumptionStatus = consumptionData.ConsumptionStatus;
        result.MasterId = consumptionData.MasterId;
        result.TableRemark = consumptionData.TableRemark;
        result.CancelTableTime = consumptionData.CancelTableTime;
        result.OpenTableMinute = consumptionData.OpenTableMinute;
        result.PreBookingPeopleNum = consumptionData.PreBookingPeopleNum;
        result.PreBookingTimespanId = consumptionData.PreBookingTimespanId;
        result.IsDeleted = consumptionData.IsDeleted;
        result.BarcodeType = consumptionData.BarcodeType;
        result.NextSendCookStatus = consumptionData.NextSendCookStatus;
        result.BillWaitPay = consumptionData.BillWaitPay;
        result.MainOrderId = consumptionData.MainOrderId;
        result.ConsumptionNo = consumptionData.ConsumptionNo;
        result.BanquetMenus = consumptionData.BanquetMenus;
        result.AdditionalFeeInfo = consumptionData.ConsumptionAdditionalFeeInfo;
        result.ComboInfo = consumptionData.ComboInfo;
        result.BanquetNum = consumptionData.BanquetNum;
        result.CopyId = consumptionData.CopyId;
        result.FirstId = consumptionData.FirstId;
        result.BillId = consumptionData.BillId;
        result.ConsumptionExplan = consumptionData.ConsumptionExplan;
        result.BusinessExtra = consumptionData.BusinessExtra.ObjToJson();

        return result;
    }

    public async Task StandartChangeOrderInfo(StandartChangeOrderInfoParamVModel param)
    {
        var db = SqlSugarHelper.Instance();

        // Same steps as ConsumptionChangePeopleNum, except that the operation is logged as an info
        // change rather than a people-number change.
        var orFact = new OrderFactory();
        var logic = await orFact.CreateOrderLogic(param.OrderId, OrderFactoryCreateLogicType.TableInfo);

        if (logic.Consumption.ConsumptionStatus != DiningOrderStatus.WaitOpenTable && logic.Consumption.ConsumptionStatus != DiningOrderStatus.BookingTable)
        {
            throw new MessageException("订单状态错误");
        }

        var order = logic.Orders.FirstOrDefault(r => r.Order.Id == param.OrderId);
        if (order == null)
        {
            throw new MessageException("订单不存在");
        }

        var isMainOrder = order.Order.Id == logic.MainOrder.Order.Id;

        order.Order.PeopleNum = param.PeopleNum;
        //市别
        order.Order.BusinessTimespanId = param.BusinessTimespanId;
        order.Order.BusinessTimespanName = DataCache.Instance.GetBusinessTimespanById(param.BusinessTimespanId)?.DisplayName ?? "";
        if (order.Order.BusinessTimespanName.IsNullOrWhiteSpace())
        {
            throw new MessageException("选择的市别不存在");
        }

        order.Order.WaiterId = param.WaiterId;
        order.Order.WaiterName = DataCache.Instance.GetStaffById(param.WaiterId)?.StaffDisplayName ?? "";
        order.Order.TableCardNo = param.TableCardNo;
        order.Order.IsBanquet = param.IsBanquet == true ? 1 : 0;
        order.Order.BanquetType = param.BanquetTypeId;
        order.Order.BanquetTypeName = param.BanquetTypeName;
        order.Order.TableBanquetNum = param.BanquetNum;
        order.Order.TableRemark = param.TableRemark;
        order.Order.TableRemarkExtra = param.TableRemarkExtra;

        if (isMainOrder)
        {
            logic.Consumption.BusinessTimespanId = order.Order.BusinessTimespanId;
            logic.Consumption.BusinessTimespanName = order.Order.BusinessTimespanName;
            logic.Consumption.BanquetType = order.Order.BanquetType;
            logic.Consumption.BanquetTypeName = order.Order.BanquetTypeName;
            logic.Consumption.IsBanquet = order.Order.IsBanquet;
        }

        //总人数 = 各订单人数总和，所以这里重新设定总人数
        SetPeopleNum(logic, param.PeopleNum);

        //初始化消费数据
        logic.InitConsumptionData();
        //计算金额
        logic.CalcConsumptionAmount(false, false, false, false);

        // SetPeopleNum has already replaced the consumption total with this order's count, floored
        // at 0, before this log and the save.
        await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionInfoChanged_1011004, logic, "", true);

        await SaveConsumptionDataToDb(logic);
    }

    public async Task ChangeTableConsumeStatus(ChangeTableConsumeStatusParamVModel param)
    {
        var db = SqlSugarHelper.Instance();
        OrderFactory orFact = new OrderFactory();
        // Sets a consumption status from a raw integer and adjusts the open and settlement flags.
        // It then recalculates through the named granular functions, logs and saves. For
        // WaitOpenTable it also hands the paid total to the table-cleaning workflow.
        var logic = await orFact.CreateOrderLogic(param.OrderId, OrderFactoryCreateLogicType.TableInfo);

        // Write_off, Clean_Table, RefundSuccess and DeletedOrder pass without the range test, and
        // values numerically from WaitOpenTable to BanquetConsume pass too; anything else throws.
        // Either accepted path ends with the raw value stored as the status just below.
        if (param.ConsumptionStatus == (int)DiningOrderStatus.Write_off ||
            param.ConsumptionStatus == (int)DiningOrderStatus.Clean_Table ||
            param.ConsumptionStatus == (int)DiningOrderStatus.RefundSuccess ||
            param.ConsumptionStatus == (int)DiningOrderStatus.DeletedOrder)
        {
            //维持原样，这里不做处理
        }
        else if (param.ConsumptionStatus <= (int)DiningOrderStatus.BanquetConsume &&
                 param.ConsumptionStatus >= (int)DiningOrderStatus.WaitOpenTable)
        {
            logic.Consumption.ConsumptionStatus = (DiningOrderStatus)param.ConsumptionStatus;
        }
        else
        {
            throw new MessageException("状态变更参数不合法");
        }

        logic.Consumption.ConsumptionStatus = (DiningOrderStatus)param.ConsumptionStatus;
        if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.Intim)
        {
            logic.Consumption.OpenOrderTime = DateTime.Now;//自由就餐意味着开台时间
        }

        var consumptionMsg = DiningOrderStatusHelper.ConsumptionStatusDesc(param.ConsumptionStatus);
        var logMsg = "";

        var currConsumptionStatus = (DiningOrderStatus)logic.Consumption.ConsumptionStatus;

        // Operation settings are serialised and turned into a dictionary so they can be looked up
        // by their display key.
        var json = DataCache.Instance.ProductRuntimeEnviroment.OperationSettings.ObjToJson();
        var params2 = JsonUtils.ConvertToDictionary(json);


        // WaitOpenTable logs a fixed prefix plus the status description; any other status logs the
        // caller's Explan.
        if (currConsumptionStatus == DiningOrderStatus.WaitOpenTable)
        {
            logMsg = "消费状态变更" + consumptionMsg;
        }
        else
        {
            logMsg = param.Explan;

            if (currConsumptionStatus == DiningOrderStatus.Write_off)
            {
                //是否开启优惠券核销自动结帐功能，只有当 自动结帐开启时，通过优惠券 核销后，才自动给订单已结帐状态
                var isAutoPaySelect = params2.ContainsKey("已核销优惠券时触发自动结帐");
                // When this setting exists, a value of 2 clears IsSettlement and any other number
                // sets it. Convert.ToInt32 throws on a non-numeric value.
                if (isAutoPaySelect == true)
                {
                    var res = params2["已核销优惠券时触发自动结帐"].ConfigValue;
                    logic.Consumption.IsSettlement = Convert.ToInt32(res) == 2 ? 0 : 1;
                }
            }
        }

        // OpenTable is set to 1 for WaitOpenTable, Intim and BanquetConsume. The WaitOpenTable
        // reset further down sets it back to 0, so only Intim and BanquetConsume keep it.
        if (currConsumptionStatus == DiningOrderStatus.WaitOpenTable ||
            currConsumptionStatus == DiningOrderStatus.Intim ||
            currConsumptionStatus == DiningOrderStatus.BanquetConsume)
        {
            //开台状态设置：默认第一次设置就餐状态时，可以在台位明细里面开始下单
            logic.Consumption.OpenTable = 1;

        }
        else
        {
            //设置为不是开台
            logic.Consumption.OpenTable = 0;
        }

        // This runs after the coupon setting, so for Write_off a value equal to
        // Semicolon_Enabled_1 wins and sets IsSettlement to 1. Clean_Table and WaitOpenTable
        // always end with IsSettlement 0.
        if (currConsumptionStatus == DiningOrderStatus.Write_off &&
            params2.ContainsKey("开启自动结账功能"))
        {
            var isAutoSettle = params2["开启自动结账功能"].ConfigValue;
            if (OperationSettings.Semicolon_Enabled_1 == isAutoSettle)
            {
                logic.Consumption.IsSettlement = 1;
            }
        }
        else if (currConsumptionStatus == DiningOrderStatus.Clean_Table || currConsumptionStatus == DiningOrderStatus.WaitOpenTable)
        {
            logic.Consumption.IsSettlement = 0;
        }

        // WaitOpenTable clears the open flag, the open minutes and the open time.
        if (logic.Consumption.ConsumptionStatus == DiningOrderStatus.WaitOpenTable)
        {
            logic.Consumption.OpenTable = 0;
            logic.Consumption.OpenTableMinute = 0;
            logic.Consumption.OpenOrderTime = null;
        }

        //对菜品进行分摊
        logic.SplitItemBackAmount();

        // Item amounts are split back first, and then the named steps run in the listed order.
        // Here InitConsumptionData follows the calculation instead of preceding it as in most
        // operations.
        await logic.RunGranularFunctionsAsync(["MergeOrderItems",
            "CalcConsumptionAmount",
            "ConsumptionRoundoff",
            "CalcBillDiscount",
            "CalcBillRoundoff",
            "CalcBillRuleRounding"]);

        //生成逻辑执行的信息：刷新消费合计账单的信息
        logic.BuildConsumptionPaymentRefreshLog();

        logic.InitConsumptionData();

        await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionStatusChanged_1011003, logic, logMsg, true, null);

        await SaveConsumptionDataToDb(logic);

        // After the save, a WaitOpenTable consumption goes to the cleaning workflow with the sum
        // of seven payment amounts. For example, coupon 10, account 20 and scan 5, with the rest
        // 0, give 35.
        if (currConsumptionStatus == DiningOrderStatus.WaitOpenTable)
        {
            var paymentDetail = logic.Consumption.PaymentInfo;
            await OrderCleaningWorkFlow.OrderTableCleaning(logic, OrderCleaningType.Attendance,
                paymentDetail.CouponPayAmount + paymentDetail.AccountPayAmount + paymentDetail.ScanPayAmount +
                paymentDetail.OnlinePayAmount
                + paymentDetail.InternalClearingAmount + paymentDetail.SaleAccountsReceivableWithReceiptAmount + paymentDetail.IntegralPayAmount);
        }
    }

    public async Task PrintOrderKitNotice(PrintOrderKitNoticeParamVModel param)
    {
        // Queues one KOT notice carrying the remark, built from deep clones of the logic and main
        // order so the print task holds its own copies. BatchSaveRecord then stores the queued
        // record.
        var db = SqlSugarHelper.Instance();
        var orFact = new OrderFactory();
        var logic = await orFact.CreateOrderLogic(param.OrderId, OrderFactoryCreateLogicType.ConsumptionInfoExcludeScanOrder);

        var ticketService = new DALLALIN.RMS.Business.Services.Print.PrintService();
        ticketService.OpertionOn = DateTime.Now;

        //打印小票KOT信息
        var printModel = new PrintOrderModel()
        {
            Logic = logic.DeepClone(),
            OrderModel = logic.MainOrder.DeepClone(),
            NoticeMsg = param.Remark,
        };
        //异步等待，确保任务被记录
        await ticketService.AddTicketPrintTask(printModel, PrintTicketType.KotNotice, false, "", db);
        await ticketService.BatchSaveRecord(db);
    }

    /// <summary>
    /// 客户端联单打印菜品KOT通知
    /// </summary>
    public async Task PrintItemKitNotice(PrintItemKitNoticeParamVModel param)
    {
        // Orders come from param.Orders. SKU ids are used when present, otherwise item ids; either
        // list is matched against each item's GroupUniFlag.
        var openOrderIds = param.Orders.Select(id => id.OrderId).ToList();


        var ids = param?.SkuIds ?? [];
        if (ids.Count == 0)
        {
            ids = param?.ItemIds ?? [];
        }

        var db = SqlSugarHelper.Instance();

        OrderFactory orFact = new OrderFactory();
        var logic = await orFact.CreateOrdersLogic(_orderLogic.MainOrder.Order.Id, openOrderIds);

        var ticketService = new DALLALIN.RMS.Business.Services.Print.PrintService();
        ticketService.OpertionOn = DateTime.Now;

        // One notice is queued per order with matching items; orders without any are skipped. Each
        // task uses a clone of the main order whose item list is replaced by that order's matches.
        // The matched items themselves are the logic's objects, not clones.
        foreach (var order in logic.Orders)
        {
            var orderItems = order.OrderItems.Where(id => ids.Contains(id.GroupUniFlag)).ToList();
            if (orderItems.IsNullOrEmpty()) continue;
            var printModel = new PrintOrderModel()
            {
                OrderModel = logic.MainOrder.DeepClone(),
                NoticeMsg = param.Remark,
                Logic = logic.DeepClone(),
            };
            printModel.OrderModel.OrderItems.Clear();
            printModel.OrderModel.OrderItems.AddRange(orderItems);
            //异步等待，确保任务被记录
            await ticketService.AddTicketPrintTask(printModel, PrintTicketType.KotNotice, false, "", db);
        }

        // Records for all queued tasks are stored in one call after the loop.
        await ticketService.BatchSaveRecord(db);
    }

    public async Task ChangeOrderRoundOff(ManualRoundoffParamVModel param)
    {
        // Updates only the stored manual round-off amount, flag and update time of the migration
        // row with the given id. A missing row throws, and no amounts are recalculated here.
        var db = SqlSugarHelper.Instance();
        var migrationTable = new ConsumptionMigrationInfoBusiness(db);
        var migrationTableModel = await migrationTable.GetByIdAsync(param.Id);
        if (migrationTableModel == null)
        {
            throw new MessageException("订单的抹零信息不存在");
        }

        migrationTableModel.ManualRoundOffAmount = param.ManualRoundoffAmount;
        migrationTableModel.IsManualRoundOff = param.IsManualRoundoff;
        migrationTableModel.RecordUpdateTime = DateTime.Now;

        await migrationTable.UpdateAsync(migrationTableModel);
    }
}
