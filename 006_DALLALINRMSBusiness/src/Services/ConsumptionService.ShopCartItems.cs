/*
 * Partial of ConsumptionService holding cart and ordered-item edits: each public method wraps one
 * OrderLogic call in a delegate handed to ExecOrderLogicOperationAsync, which supplies the logic
 * instance and a database handle. Most delegates only mutate the in-memory logic. The weight and
 * price edits also persist the logic through SaveOrderLogicToDatabaseAsync and write an operation
 * log per affected order. The weight edit can additionally queue print tickets.
 */
using MySqlConnector;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 购物车修改菜品数量
        /// </summary>
        public async Task ChangeShopCartItemNum(string groupUniFlag, decimal num, bool printWeightBill = false)
        {
            // The lambda does no async work, so it returns a completed task to satisfy the
            // delegate's Task-returning signature.
            await ExecOrderLogicOperationAsync((logic, db) =>
            {
                logic.ChangeShopCartItemNum(groupUniFlag, num);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// 改菜品重量
        /// </summary>
        public async Task ConfirmItemWeightAsync(string groupUniFlag, decimal itemNum, decimal orderUnitNum, bool printWeightBill = false)
        {
            await ExecOrderLogicOperationAsync(async (logic, db) =>
            {
                logic.ConfirmItemWeight(groupUniFlag, itemNum, orderUnitNum);
                // Saving happens before logging and printing, so the log and tickets are produced
                // only after the new weight has been written through this db handle.
                await SaveOrderLogicToDatabaseAsync(logic, _orderLogic, db);
                // The Where query is lazy and is re-evaluated at every use, including the later
                // AddRange, so each use sees the logic's current items.
                var orders = logic.OrderItems.Where(it => it.GroupUniFlag.Equals(groupUniFlag));
                if (orders.Any())
                {
                    //记录日志
                    var orderIds = orders.Select(it => it.OrderId).Distinct();
                    var item = orders.FirstOrDefault();
                    // Logging is skipped for items still in the cart and for consumptions without
                    // a serial number; the first matching item decides for the whole group.
                    if (!item.IsShopCart && !logic.Consumption.SerialNumber.IsNullOrWhiteSpace())
                    {
                        foreach (var orderId in orderIds)
                        {
                            var order = logic.Orders.FirstOrDefault(o => o.Order.Id == orderId);
                            // One log entry is written per distinct order containing the group. An
                            // example message is weight 1.5kg with the item name, spec and count,
                            // where the count uses general "g0" formatting.
                            await SaveOrderOperationLogByOrder(db, LogOperationType.改菜品重量, logic, order
                                , $"重量:{itemNum}kg 菜品:{item.ItemName}({item.SpecName})x{item.ItemNum.ToString("g0")}", RMSDateTime.Now);
                        }
                    }

                }

                //打印改重单
                if (printWeightBill)
                {
                    // The print branch runs even when no item matched, in which case the tickets
                    // carry an empty item list.
                    var printService = new PrintService
                    {
                        OpertionOn = DateTime.Now
                    };
                    // Deep clones keep the print payload isolated, so clearing OrderItems below
                    // cannot strip items from the live logic's main order.
                    var printOrder = new PrintOrderModel
                    {
                        OrderModel = logic.MainOrder.DeepClone(),
                        Logic = logic.DeepClone()
                    };
                    // The cleared clone is refilled with only the items of the edited group, so
                    // both tickets list just those items.
                    printOrder.OrderModel.OrderItems.Clear();
                    printOrder.OrderModel.OrderItems.AddRange(orders);

                    // Two tickets are queued with the same payload, a dish-detail receipt and a
                    // kitchen receipt, both tagged with the reweigh title marker.
                    await printService.AddTicketPrintTask<PrintOrderModel>(printOrder, PrintTicketType.菜品明细小票, false, "【改重】", db);
                    await printService.AddTicketPrintTask<PrintOrderModel>(printOrder, PrintTicketType.打印后厨小票, false, "【改重】", db);


                    // Queued tasks are stored only here, so this call must follow both
                    // AddTicketPrintTask calls.
                    await printService.BatchSaveRecord(db);
                }
            });
        }

        /// <summary>
        /// 改菜品价格
        /// </summary>
        public async Task ChangeItemPrice(string groupUniFlag, ChangePriceExtraVModel priceExtra)
        {
            await ExecOrderLogicOperationAsync(async (logic, db) =>
            {
                // If no item matches the group, the branch below is skipped and the price is left
                // unchanged.
                var orders = logic.OrderItems.Where(it => it.GroupUniFlag == groupUniFlag);

                if (orders.Any())
                {
                    logic.ChangeItemPrice(groupUniFlag, priceExtra);

                    // The item is read after ChangeItemPrice runs, so the log below relies on that
                    // call having filled ChangePriceExtraVm and the new ItemOriginPrice.
                    var item = orders.FirstOrDefault();

                    //记录日志
                    if (!item.IsShopCart)
                    {
                        var orderIds = orders.Select(it => it.OrderId).Distinct();
                        foreach (var orderId in orderIds)
                        {
                            var order = logic.Orders.FirstOrDefault(o => o.Order.Id == orderId);

                            // The log timestamp is the price extra's LastChangeTime rather than
                            // the current clock.
                            await SaveOrderOperationLogByOrder(db, LogOperationType.改菜品价格, logic, order,
                                $"原价:{item.ChangePriceExtraVm.OriginalPrice},现价:{item.ItemOriginPrice} 原因:{item.ChangePriceExtraVm.Reason} 菜品:{item.ItemName}({item.SpecName})x{item.ItemNum.ToString("g0")}",
                                item.ChangePriceExtraVm.LastChangeTime);
                        }
                        // Only items already ordered are saved here; a cart item's new price is
                        // applied to the in-memory logic only.
                        await SaveOrderLogicToDatabaseAsync(logic, _orderLogic, db);
                    }
                }
            });
        }

        /// <summary>
        /// 改价时，市场价和折扣价自动同步变更
        /// </summary>
        public async Task AutoChangeItemPrice(Dictionary<string, decimal> itemKeyAndPriceMaps)
        {
            await ExecOrderLogicOperationAsync(async (logic, db) =>
            {
                // Keys that match no item are skipped silently; each matched group is repriced by
                // AutoChangeOriginalItemPrice.
                foreach (var (key, itemPrice) in itemKeyAndPriceMaps)
                {
                    var orders = logic.OrderItems.Where(it => it.GroupUniFlag == key);
                    if (orders.Any())
                    {
                        logic.AutoChangeOriginalItemPrice(orders, itemPrice);
                    }
                }
                // Totals are recalculated once, after every group has been repriced, rather than
                // once per key.
                logic.CalcConsumptionAmount();
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// 购物车删除项
        /// </summary>
        public async Task RemoveShopCartItem(string groupUniFlag)
        {
            await ExecOrderLogicOperationAsync((logic, db) =>
            {
                logic.RemoveShopCartItem(groupUniFlag);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Overload that passes several group flags to the logic in a single call.
        /// </summary>
        public async Task RemoveShopCartItem(List<string> groupUniFlags)
        {
            await ExecOrderLogicOperationAsync((logic, db) =>
            {
                logic.RemoveShopCartItem(groupUniFlags);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// 加菜
        /// </summary>
        public async Task AddStapleItem(string groupUniFlag, OrderItemData compItem, DishMustRequestExtraVModel mustRequestExtraVm)
        {
            // The single item is wrapped in a one-element collection so the list-based logic
            // method can be reused. The call's return value is wrapped only to produce a Task and
            // is discarded.
            await ExecOrderLogicOperationAsync((logic, db) => Task.FromResult(logic.AddOrderItemCookingOrFeeding(groupUniFlag, [compItem], mustRequestExtraVm)));
        }

        /// <summary>
        /// 加菜
        /// </summary>
        public async Task AddStapleItems(string groupUniFlag, List<OrderItemData> compItems, DishMustRequestExtraVModel mustRequestExtraVm)
        {
            await ExecOrderLogicOperationAsync((logic, db) => Task.FromResult(logic.AddOrderItemCookingOrFeeding(groupUniFlag, compItems, mustRequestExtraVm)));
        }

        /// <summary>
        /// 改变单品菜数量
        /// </summary>
        public async Task ChangeOrderItemFeedingNum(string itemGroupUniFlag, string feedingGroupUniFlag, int type, DishMustRequestExtraVModel mustRequestExtraVm = null)
        {
            // The type code is passed through unchanged; its handling belongs to the logic's
            // ChangeOrderItemFeedingNum.
            await ExecOrderLogicOperationAsync((logic, db) => Task.FromResult(logic.ChangeOrderItemFeedingNum(itemGroupUniFlag, feedingGroupUniFlag, type, mustRequestExtraVm)));
        }

        /// <summary>
        /// 改变套餐
        /// </summary>
        public async Task ChangePackageItem(string packageGroupUniFlag, List<OrderItemData> packageItems)
        {
            await ExecOrderLogicOperationAsync((logic, db) =>
            {
                // The package group's contents are handed to ChangePackage together with the new
                // item list.
                logic.ChangePackage(packageGroupUniFlag, packageItems);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// 修改购物车菜品重量
        /// </summary>
        public async Task ChangeSharCartWeight(string groupUniFlag, decimal itemNum, decimal orderUnitNum)
        {
            await ExecOrderLogicOperationAsync((logic, db) =>
            {
                // Cart-weight edits are applied to the in-memory logic only; unlike
                // ConfirmItemWeightAsync, nothing is saved, logged or printed here.
                logic.ChangeSharCartWeight(groupUniFlag, itemNum, orderUnitNum);
                return Task.CompletedTask;
            });
        }
    }
}
