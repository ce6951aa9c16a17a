/*
 * Handles three operations on the dishes of an order held in a ConsumptionLogic: returning dishes,
 * cancelling returns, and rushing dishes. Each method checks the target items, hands the change to
 * the logic object, writes an operation log through SendLog and saves with SaveLogic on the given
 * SqlSugarClient. Returning may re-order the new lines it creates through OrderDish. It may also
 * queue print tasks on a new PrintService, as rushing always does. Both put the affected items
 * into a PrintOrderModel and finish with BatchSaveRecord.
 */
using Flurl;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Linq;

namespace DALLALIN.RMS.Business.Services
{

    /// <summary>
    /// 订单操作服务类
    /// </summary>
    public partial class ConsumptionService
    {
        #region 退菜
        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="param">退菜参数</param>
        /// <returns></returns>
        public async Task ReturnOrderItem(ConsumptionLogic logic, ReturnOrderItemParam param, SqlSugarClient db)
        {
            // 退菜前的商品id集合
            var oldItemIds = logic.OrderItems.Select(id => id.Id).ToList();

            // This query is deferred, so each later use re-reads logic.OrderItems and the current
            // keys of ItemIdNumMaps. Child items added to the map further down are therefore
            // included later on.
            var waitRetrunItems = logic.OrderItems.Where(id => param.ItemIdNumMaps.ContainsKey(id.Id));
            if (waitRetrunItems.IsNullOrEmpty())
            {
                // Fails the whole call when no requested item id is found on the order.
                throw new MessageException("没有找到退菜的商品");
            }

            #region 退菜处理

            var forItems = waitRetrunItems.ToList();
            foreach (var item in waitRetrunItems)
            {
                //一菜多吃 (主商品)退菜
                if (item.MultiFlag == OrderDishMultiFlag.主菜)
                {
                    // A main dish must be returned in full. With ItemNum 2, a map value of 2
                    // passes and a value of 1 throws.
                    if (param.ItemIdNumMaps[item.Id] != item.ItemNum)
                    {
                        throw new MessageException("一菜多吃主菜必须全部退菜，不能部分退菜");
                    }
                    // Child dishes linked by ParentItemId are put in the map with their full
                    // ItemNum, so they are returned together with the main dish.
                    var items = logic.OrderItems.Where(id => id.ParentItemId == item.Id && id.MultiFlag == OrderDishMultiFlag.子菜).ToList();
                    forItems.AddRange(items);
                    //构建追记退菜信息
                    foreach (var child in items)
                    {
                        param.ItemIdNumMaps[child.Id] = child.ItemNum;
                    }
                }
                //拼菜 (主商品)退菜
                else if (item.CohereFlag == OrderDishCohereFlag.主菜)
                {
                    // The same full-return rule holds for a combined-dish main item.
                    if (param.ItemIdNumMaps[item.Id] != item.ItemNum)
                    {
                        throw new MessageException("拼菜主菜必须全部退菜，不能部分退菜");
                    }
                    var items = logic.OrderItems.Where(id => id.ParentItemId == item.Id && id.CohereFlag == OrderDishCohereFlag.子菜).ToList();
                    forItems.AddRange(items);
                    //构建追记退菜信息
                    foreach (var child in items)
                    {
                        param.ItemIdNumMaps[child.Id] = child.ItemNum;
                    }
                }
            }
            // The return quantities in the map, including any added child entries, are applied to
            // the order.
            logic.ReturnOrderItem(param);

            OrderItemData[] retrunItems;

            // 退菜后退菜的新发生商品
            var addKeys = logic.OrderItems.Where(id => !oldItemIds.Contains(id.Id))
                .Select(id => id.GroupUniFlag);

            // 需要重新下单，当发生的数量大于0
            if (addKeys.Any())
            {
                // Lines whose ids were not on the order before the return are placed through
                // OrderDish by their group keys. This skips the sale-out check and prints kitchen
                // tickets.
                await OrderDish(logic, new OrderDishParam
                {
                    CheckSaleout = false,
                    GroupUniKeys = addKeys.ToList(),
                    IsCrossDish = false,
                    OperatorId = param.OperatorId,
                    OperatorName = param.OperatorName,
                    PrintKitBill = true,
                    IsOrderDish = false

                }, db);


                // The log then covers every line sharing a group key with those new lines.
                retrunItems = logic.OrderItems.Where(id => addKeys.Contains(id.GroupUniFlag)).ToArray();
            }
            else
            {
                // When no new lines appeared, the log covers the requested items whose ItemNum is
                // now negative.
                retrunItems = waitRetrunItems.Where(id => id.ItemNum < 0).ToArray();
            }


            // The log is written before the order is saved.
            await SendLog(db, LogOperationType.订单退菜, logic, retrunItems.ToList());

            await SaveLogic(logic, _orderLogic, db);



            if (param.PrintKitBill)
            {
                var printService = new PrintService();
                printService.OpertionOn = DateTime.Now;
                // The print model is built from the order and the logic, and its item list is then
                // replaced with the returned items only.
                var printModel = new PrintOrderModel
                {
                    OrderModel = logic.MainOrder.DeepClone(),
                    Logic = logic.DeepClone()
                };

                printModel.OrderModel.OrderItems.Clear();
                printModel.OrderModel.OrderItems.AddRange(waitRetrunItems.ToList());
                // Kitchen, front-desk and day-end tickets are queued with the "【退】" tag.
                await printService.AddTicketPrintTask(printModel, PrintTicketType.出品小票, false, "【退】", db);
                await printService.AddTicketPrintTask(printModel, PrintTicketType.前台小票, false, "【退】", db);
                await printService.AddTicketPrintTask(printModel, PrintTicketType.日结单, false, "【退】", db);
                // 保存打印记录
                await printService.BatchSaveRecord(db);
            }




            #endregion
        }
        #endregion

        #region 取消退菜
        /// <summary>
        /// 取消退菜
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="groupUniKeys"></param>
        /// <returns></returns>
        public async Task CancelReturnOrderItem(ConsumptionLogic logic, List<string> groupUniKeys, SqlSugarClient db)
        {
            // The keys are replaced by what GetConsumpsGroupKeys returns for this logic.
            groupUniKeys = GetConsumpsGroupKeys(logic, groupUniKeys);
            foreach (var guk in groupUniKeys)
            {
                var items = logic.OrderItems.Where(id => guk == id.GroupUniFlag);
                // A key with no matching item is skipped with no log entry.
                if (!items.Any())
                {
                    continue;
                }

                logic.CancelReturnOrderItem(guk);
                // The item query is deferred, so the log reads the items after the cancellation
                // has been applied.
                await SendLog(db, LogOperationType.订单取消退菜, logic, items.ToList(), "取消退菜");
            }
            // The order is saved once, after every key has been handled.
            await SaveLogic(logic, _orderLogic, db);
        }
        #endregion

        #region 订单催菜
        /// <summary>
        /// 订单催菜
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="groupUniKeys">商品唯一标识集合</param>
        /// <returns></returns>
        public async Task ReminderOrderItem(ConsumptionLogic logic, List<string>? groupUniKeys, SqlSugarClient db)
        {
            var myItems = logic.OrderItems.Where(id => groupUniKeys.Contains(id.GroupUniFlag));
            // When no item matches, the method returns before any change, log, save or print.
            if (!myItems.Any()) return;



            logic.ReminderOrderItem(groupUniKeys);
            // The note says 批量催菜 when more than one key is given and 单品催菜 otherwise.
            await SendLog(db, LogOperationType.订单催菜, logic, myItems.ToList(), (groupUniKeys?.Count ?? 0) > 1 ? "批量催菜" : "单品催菜");
            await SaveLogic(logic, _orderLogic, db);

            #region 打印厨打催菜单
            var printService = new PrintService();
            printService.OpertionOn = DateTime.Now;
            var printModel = new PrintOrderModel
            {
                OrderModel = logic.MainOrder.DeepClone(),
                Logic = logic.DeepClone()
            };
            // The items to print are taken from MainOrder.OrderItems by the same group keys.
            var guks = logic.MainOrder.OrderItems.Where(id => groupUniKeys.Contains(id.GroupUniFlag));
            printModel.OrderModel.OrderItems.Clear();
            printModel.OrderModel.OrderItems.AddRange(guks);
            // Only the kitchen rush ticket is queued, with an empty tag.
            await printService.AddTicketPrintTask(printModel, PrintTicketType.厨单催, false, "", db);
            // 保存打印记录
            await printService.BatchSaveRecord(
                db);
            #endregion
        }
        #endregion
    }
}
