/*
 * These ConsumptionService methods void, copy and partly return POS orders. Each instance method
 * loads the order into a ConsumptionLogic through GetDetail and rejects the request on blocking
 * state: items, successful payments, deposits, returned items or refunds still in progress. It
 * then changes the logic in memory and persists it through the save helpers. CancelOrder and
 * OrderItemPartReturn then queue tickets on one PrintService and write them with a single
 * BatchSaveRecord call. SaveTimeFee is a static helper that marks one fee as paid and writes it
 * back.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using SqlSugar;
using System.Linq;
using static DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using static DALLALIN.RMS.Common.Others.Enums;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {


        /// <summary>
        /// 作废订单（设备购物车）
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="deviceSn"></param>
        /// <param name="terminalId"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public async Task RestoreOrderToShopCartAndCancel(long consumptionId, string deviceSn, long terminalId, SqlSugarClient db)
        {

            var logic = await GetDetail(consumptionId, deviceSn, terminalId, db, PosOrderInfoColumn.All);
            // Only an order that has no items and no payment can be restored and voided; both
            // checks throw before anything is written.
            if (logic.OrderItems.Count > 0)
            {
                throw new MessageException("当前设备订单存在商品，不允许操作！");
            }
            if (logic.ExistsPay)
            {
                throw new MessageException("当前设备订单存在支付，请选撤销支付再操作！");
            }

            var orderBusiness = new OrderBusiness(db);

            //还原到购物车
            await RestoreOrderToShopCart(consumptionId, deviceSn, terminalId, db);

            // _shopCartInfo is a shared field read only after RestoreOrderToShopCart has run, so
            // this delete and the check below act on whatever that field holds at this point.
            orderBusiness.Delete<PosShopCartInfo>(t => t.Id == _shopCartInfo.Id);

            //作废设备购物车订单
            if (_shopCartInfo.ConsumptionId > 0)
            {
                // The occupying order is voided only when the cart carries a positive consumption
                // id; the final true argument is passed through unchanged.
                await CancelDeviceShopCartOrder(_shopCartInfo.ConsumptionId, "订单中心还原订单时作废占用设备购物车订单", true, db);
            }
            
        }

        public async Task<bool> CopyOrderItems(CopyOrderItemParamVModel param)
        {
            // The order is loaded with an empty device serial and terminal id 0, unlike the
            // device-bound methods in this file.
            var orderLogic = await GetDetail(param.ConsumptionId, "", 0, param.SqlSugarClient, PosOrderInfoColumn.All);
            // Only order items whose ids appear in ItemIds are candidates. Entries in
            // ShoppingCartItems that point at other items are skipped in the loop below.
            var shoppingCartItems = orderLogic.OrderItems.Where(t => param.ItemIds.Contains(t.Id)).ToList();
            // One returned item among the selected ones aborts the whole copy before any item is
            // discarded or added.
            if (shoppingCartItems.Any(t => t.IsReturn == 1))
            {
                throw new MessageException("商品存在退菜，不能转单！");
            }

            ShoppingCartService sService = new ShoppingCartService();
            foreach (var shoppingCartItem in param.ShoppingCartItems)
            {
                var data = shoppingCartItems.FirstOrDefault(p => p.Id == shoppingCartItem.ShoppingCartItemId);
                if (data == null) continue;
                // The item gets a fresh 18-digit order number, built from the current time down to
                // ten-thousandths of a second.
                data.OrderNo = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                // The item is discarded from the source order first, then re-added to the target
                // cart. Most properties are copied from the order item, but the count comes from
                // the cart entry's Num.
                orderLogic.DiscardItem(shoppingCartItem.ShoppingCartItemId, param.OperatorId, param.OperatorName, param.AuthorityId, param.AuthName, false);
                await sService.AddItemAsync(new AddShopItemParamVModel
                {
                    ShoppingCartId = shoppingCartItem.ShoppingCartId,
                    IsSourceBackCart = shoppingCartItem.IsSourceBackCart,
                    ItemCustomName = data.ItemCustomName,
                    IsOrderFree = data.OrderFree,
                    IsEntryWeighAmount = data.IsEntryWeighAmount,
                    AddOnsItems = new List<ShopCartItemAddOnsVModel>(),
                    DiscardReason = "",
                    FeeIds = new List<long>(),
                    ItemBatches = data.Batches,
                    ItemCodeGroup = data.ItemCodeGroup,
                    ItemId = data.ItemId,
                    MealEndTime = data.MealTimeEndTime,
                    MealStartTime = data.MealTimeStartTime,
                    MealTimeType = data.MealTimeType,
                    MinConsumeItemId = data.MinConsumeItemId,
                    Nums = shoppingCartItem.Num,
                    OperatorId = 0,
                    OperatorName = "",
                    OrderItemId = data.Id,
                    Packages = data.Packages,
                    OrderSales = data.OrderSales,
                    Practices = data.Practices,
                    SpecKindId = data.SpecKindId,
                    TasteIds = data.TasteIds,
                    WeightAmount = data.Weight,
                    IsSyncClient = param.IsSyncClient,
                    OperatorIp = param.OperatorIp
                });
            }
            // The source order is saved once, after every selected item has been moved.
            return await SaveConsumption(orderLogic, param.SqlSugarClient);
        }

        public async Task<bool> CancelOrder(CancelOrderParamVModel param)
        {
            ConsumptionLogic logic = await GetDetail(param.ConsumptionId, param.DeviceSn, param.TerminalId, param.SqlSugarClient, PosOrderInfoColumn.All);

            // A successful payment or any deposit blocks voiding, so money already taken is never
            // left on a cancelled order.
            if (logic.Pays.Any(x => x.Pay.IsSuccessPay == true))
            {
                throw new MessageException("存在支付，不能作废！");
            }
            if (logic.ConsumptionDeposits.Any())
            {
                throw new MessageException("存在订金，不能作废！");
            }

            var orderPayBiz = new OrderPayBusiness(param.SqlSugarClient);
            // Refund records are read from the database because an in-progress refund also blocks
            // the void.
            var refunds = await orderPayBiz.GetRefundListByConsumptionId(logic.Consumption.Id);
            if (refunds.Any(a => a.RefundStatus == (int)RefundStatus.RefundDoing))
            {
                throw new MessageException("存在正在退款的支付，不能作废！");
            }

            logic.ClearShopCart();
            // The fees are deep-cloned before the cancel is applied. The loop below writes these
            // pre-cancel copies back with StatusCode 0, which SaveTimeFee uses 1 to mean paid.
            var fee = ObjectCopyUtil.DeepCloneByEmit(logic.OrderFees);
            logic.Consumption.CancelReason = param.ReasonName;
            logic.Consumption.CancelReasonId = param.ReasonId;

            // The cancel record is built from the logic with its reason set, and it is saved
            // before logic.CancelOrder applies the cancellation itself.
            SaveCancelConsumption(logic, ConvertToConsumption(logic), param.OperatorId, param.OperatorName, param.AuthName, param.SqlSugarClient);
            logic.CancelOrder(param);
            foreach (var f in fee)
            {
                var feeInfo = ObjectCopyUtil.CopyFrom<OrderFeeData, PosOrderFeeInfo>(f);
                feeInfo.StatusCode = 0;
                orderPayBiz.Update(feeInfo);
            }

            await SaveOrderOperationLogByConsumption(param.SqlSugarClient, appLogType: LogOperationType.CancelOrderTicket,
                logic, "", true); //保存操作日志
            // Order changes are saved against the shared _orderLogic field as the second argument.
            await SaveOrderChanges(logic, _orderLogic, param.SqlSugarClient); //保存订单数据

            PrintService printService = new PrintService() { OpertionOn = DateTime.Now };
            // The printed order is a deep clone, so clearing its item list below leaves the saved
            // logic untouched.
            var orderModel = logic.MainOrder.DeepClone();
            // Kitchen items are captured now, before the print model's item list is replaced.
            var kitItemList = orderModel.OrderItems.Where(a => a.PrintKitFlag == 1)
                .ToList(); //厨打打印项目单独记录
            var printOrderModel = new PrintOrderModel() { OrderModel = orderModel, Logic = logic.DeepClone() };
            await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.Sales, false, "", param.SqlSugarClient);

            //打印厨打小票
            if (param.PrintKitBill && kitItemList.Any())
            {
                // The same print model is reused for the kitchen tickets with only the kitchen
                // items. These run only when the caller asked for kitchen bills and at least one
                // such item exists.
                printOrderModel.OrderModel.OrderItems.Clear();
                printOrderModel.OrderModel.OrderItems.AddRange(kitItemList);
                // Each of the three kitchen ticket types is queued with the return marker prefix.
                await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.KTPrint,
                    false, "【退】", param.SqlSugarClient);
                await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.KTPrintN,
                    false, "【退】", param.SqlSugarClient);
                await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.KTPrintT,
                    false, "【退】", param.SqlSugarClient);
            }

            // Nothing queued above is stored until this single batch save.
            await printService.BatchSaveRecord(param.SqlSugarClient);

            return true;
        }


        /// <summary>
        /// 订单退菜（设备端使用）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<bool> OrderItemPartReturn(OrderItemPartReturnParamVModel param)
        {
            // The extra true argument is passed to GetDetail here only; a null result makes the
            // method return false without throwing.
            var orderLogic = await GetDetail(param.ConsumptionId, param.DeviceSn, param.TerminalId, param.SqlSugarClient,
                PosOrderInfoColumn.All, true);
            if (orderLogic == null) return false;
            // Only normal, non-package items named in the map are checked against their counts.
            // Every map key is still passed to DiscardItem below.
            var items = orderLogic.OrderItems.Where(t => param.ItemIdNumMaps.Keys.Contains(t.Id) && t.ItemType == OrderDishItemType.Normal && t.PackageFlag != OrderDishPackageFlag.Package).ToList();
            // The request fails as a whole if any selected item's truncated PackageNum, compared
            // with the truncated requested count through BigCompare, reports true.
            if (items.Any(t => Trunc(t.PackageNum).BigCompare(Trunc(param.ItemIdNumMaps[t.Id]), 100)))
            {
                throw new MessageException("退菜失败，退菜数量大于购物车商品数量！");
            }

            var orderPayBiz = new OrderPayBusiness(param.SqlSugarClient);
            var refunds = await orderPayBiz.GetRefundListByConsumptionId(orderLogic.Consumption.Id);
            if (refunds.Any(a => a.RefundStatus == (int)RefundStatus.RefundDoing))
            {
                throw new MessageException("存在正在退款的支付，不能作废！");
            }

            // A successful payment blocks the return; this check runs after the refund check.
            if (orderLogic.Pays.Any(x => x.Pay.IsSuccessPay == true))
            {
                throw new MessageException("存在支付，不能退菜！");
            }

            foreach (var orderItemReturn in param.ItemIdNumMaps)
            {
                // Each map entry's value is the count to return; the trailing comment says the
                // amount is already computed.
                orderLogic.DiscardItem(orderItemReturn.Key, param.OperatorId, param.OperatorName, param.AuthorityId,
                    param.AuthName, param.SupportPartDiscardItem, param.ReasonId, param.ReasonName, orderItemReturn.Value); //退菜已计算
            }
            // This save result is the method's return value whether or not tickets print.
            var result = await SaveConsumption(orderLogic, orderLogic, param.OperatorId, param.OperatorName, param.AuthName, param.SqlSugarClient,needEmm:true);
            var manualMgrSettingBiz = new ManualMgrsettingBusiness(param.SqlSugarClient);
            //获取打印前权限
            var isPrint = manualMgrSettingBiz.GetAuthValue(param.OperatorId, SettingType.ConsumePason_CancellationDish) == AuthType.ExtraOp;
            // Return tickets are printed only when the operator's setting for this operation
            // equals ExtraOp.
            if (isPrint)
            {
                //打印退菜单
                PrintService printService = new PrintService() { OpertionOn = DateTime.Now };
                var orderModel = orderLogic.MainOrder.DeepClone();
                foreach (var returnMap in param.ItemIdNumMaps)
                {
                    // On the cloned order, each returned item's count becomes the returned amount,
                    // so returning 2 of 5 prints 2. Single requires exactly one clone item per map
                    // key.
                    orderModel.OrderItems.Single(it => it.Id == returnMap.Key).Num = returnMap.Value;
                }
                // This list holds the live orderLogic items, not the clone, so the count changes
                // below apply to those objects.
                var kitItemList = orderLogic.OrderItems.Where(a => a.PrintKitFlag == 1)
                    .ToList(); //厨打打印项目单独记录
                var printOrderModel = new PrintOrderModel() { OrderModel = orderModel, Logic = orderLogic.DeepClone() };
                // When an authorising user took part, the print copy shows that user instead of
                // the loaded one.
                if (param.AuthorityId > 0)
                {
                    printOrderModel.Logic.AuthName = param.AuthName;
                    printOrderModel.Logic.AuthorityId = param.AuthorityId;
                }

                // The terminal id is passed so the tickets are tied to the requesting device.
                await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.Sales, false, "", param.SqlSugarClient,param.TerminalId);

                //打印厨打小票
                if (kitItemList.Any())
                {
                    printOrderModel.OrderModel.OrderItems.Clear();
                    foreach (var returnMap in param.ItemIdNumMaps)
                    {
                        var data = kitItemList.FirstOrDefault(a => a.Id == returnMap.Key);
                        if (data != null)
                        {
                            // Kitchen items named in the map print the returned count; other
                            // kitchen items keep their own count.
                            data.Num = returnMap.Value;
                        }
                    }

                    printOrderModel.OrderModel.OrderItems.AddRange(kitItemList);
                    await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.KTPrint,
                        false, "【退】", param.SqlSugarClient,param.TerminalId);
                    await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.KTPrintN,
                        false, "【退】", param.SqlSugarClient,param.TerminalId);
                    await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.KTPrintT,
                        false, "【退】", param.SqlSugarClient,param.TerminalId);
                }

                // All queued tickets are saved together, and only on the printing path.
                await printService.BatchSaveRecord(param.SqlSugarClient);

            }

            return result;

        }

        /// <summary>
        /// 将计时费用修改为已经支付完成
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="feeId"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task SaveTimeFee(ConsumptionLogic logic, long feeId, SqlSugarClient db)
        {
            var orderPayBiz = new OrderPayBusiness(db);
            // An unknown fee id is ignored silently, with no exception.
            var fee = logic.OrderFees.FirstOrDefault(t => t.Id == feeId);
            if (fee == null) return;
            fee.PayFinishTime = DateTime.Now;
            fee.Status = OrderFeePayStatus.Over;
            // Finish time, status and status code are all set so the fee reads as settled however
            // it is queried.
            fee.StatusCode = 1; //已支付

            // The fee data is copied into the database entity type before the update.
            var feeInfo = ObjectCopyUtil.CopyFrom<OrderFeeData, PosOrderFeeInfo>(fee);
            orderPayBiz.Update(feeInfo);
            // All work above is synchronous; the method awaits a completed task only to fit the
            // async signature.
            await Task.CompletedTask;
        }

    }
}
