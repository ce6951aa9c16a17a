/*
 * Builds deferred callbacks that apply or cancel manual item discounts and price changes on a
 * ConsumptionLogic, then write order operation logs through the given SqlSugarClient. Each factory
 * captures its argument and returns a local async function, and nothing runs until the caller
 * invokes it with the logic and database. Inside, the item change is applied first. Shopping-cart
 * items skip logging, one log entry is written per distinct order of the affected items, and a
 * matching After hook runs last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 解除菜品临时折扣 - 业务类实现
        /// </summary>
        private Func<ConsumptionLogic, SqlSugarClient, Task> CreateCancelManualDiscountOperationLog(List<string> groupUniFlags)
        {
            #region  _orderLogic 起单回调私有函数

            // 保存流水日志
            async Task CancelManualDiscountOperationLog(ConsumptionLogic logic, SqlSugarClient db)
            {
                // Each group flag is handled on its own. An unmatched flag is skipped with
                // continue, so the After hook below still runs once for the whole list.
                foreach (var groupUniFlag in groupUniFlags)
                {
                    // This is a deferred query, so Count, FirstOrDefault and Select enumerate
                    // logic.OrderItems again each time, including after the cancel call below has
                    // changed the items.
                    var items = logic.OrderItems.Where(id => id.GroupUniFlag == groupUniFlag);
                    if (items == null || items.Count() == 0) continue;

                    // The discount is cancelled for shopping-cart groups too. Only the logging
                    // below is skipped, and that is judged from the group's first item.
                    logic.CancelManualItemDiscount(groupUniFlag);
                    //购物车不处理流水
                    if (items.FirstOrDefault().IsShopCart) continue;

                    //处理订单流水
                    var orderIds = items.Select(s => s.OrderId).Distinct();
                    // Every order's log text uses this first item's name, spec and quantity, so a
                    // group spread over several orders logs the same text in each.
                    var itemData = items.FirstOrDefault();
                    foreach (var orderId in orderIds)
                    {
                        var order = logic.Orders.FirstOrDefault(id => id.Order.Id == orderId);
                        // One entry is written per distinct order, so a group split across two
                        // orders produces two log entries.
                        await SaveOrderOperationLogByOrder(db, LogOperationType.编辑_订单菜品临时折扣取消, logic, order, $"菜品:{itemData.ItemName}({itemData.SpecName})x{itemData.ItemNum:g0}");
                    }
                }

                // Runs once after all groups, even if every flag was skipped or was a
                // shopping-cart group.
                await AfterCancelItemManualDiscount(logic, _orderLogic, db);
            }

            #endregion

            return CancelManualDiscountOperationLog;
        }

        /// <summary>
        /// 解除菜品临时改价 - 业务类实现
        /// </summary>
        private Func<ConsumptionLogic, SqlSugarClient, Task> CreateReduceCancelOperationLog(List<string> groupUniFlags)
        {
            #region  _orderLogic 起单回调私有函数

            // 保存流水日志
            async Task ReduceCancelOperationLog(ConsumptionLogic logic, SqlSugarClient db)
            {
                foreach (var groupUniFlag in groupUniFlags)
                {
                    var items = logic.OrderItems.Where(id => id.GroupUniFlag == groupUniFlag);
                    if (items == null || items.Count() == 0) continue;

                    // Same flow as the discount cancellation above, but this clears the manual
                    // price change instead.
                    logic.CancelManualItemReduce(groupUniFlag);
                    //购物车不处理流水
                    if (items.FirstOrDefault().IsShopCart) continue;

                    //处理订单流水
                    var orderIds = items.Select(s => s.OrderId).Distinct();
                    var itemData = items.FirstOrDefault();
                    foreach (var orderId in orderIds)
                    {
                        var order = logic.Orders.FirstOrDefault(id => id.Order.Id == orderId);
                        await SaveOrderOperationLogByOrder(db, LogOperationType.编辑_订单菜品临时改价取消, logic, order, $"菜品:{itemData.ItemName}({itemData.SpecName})x{itemData.ItemNum:g0}");
                    }
                }

                await AfterCancelItemManualReduce(logic, _orderLogic, db);
            }

            #endregion

            return ReduceCancelOperationLog;
        }

        /// <summary>
        /// 设置菜品临时优惠 - 业务类实现
        /// </summary>
        private Func<ConsumptionLogic, SqlSugarClient, Task> CreateSaveManualDiscountOperationLog(ManualItemDiscountParamVModel val)
        {
            #region  _orderLogic 起单回调私有函数

            // 保存流水日志
            async Task SaveManualDiscountOperationLog(ConsumptionLogic logic, SqlSugarClient db)
            {
                var items = logic.OrderItems.Where(id => val.GroupUniFlags.Contains(id.GroupUniFlag));
                // Unlike the cancel callbacks, return here also skips AfterSetItemManualDiscount
                // when no item matches or when the items are in the shopping cart.
                if (items == null || items.Count() == 0) return;

                // Applied to all matched groups at once, before any logging.
                logic.SetItemManualDiscount(val);
                //购物车不处理流水
                if (items.FirstOrDefault().IsShopCart) return;

                //处理订单流水
                var orderIds = items.Select(s => s.OrderId).Distinct();
                var itemData = items.FirstOrDefault();
                foreach (var orderId in orderIds)
                {
                    var order = logic.Orders.FirstOrDefault(id => id.Order.Id == orderId);
                    // The type chooses both the log operation and the text: 折扣 logs the value
                    // followed by 折, and any other type logs it as a ￥ amount.
                    if (val.Type == ManualDiscountParamVModel.DiscountType.折扣)
                    {
			            await SaveOrderOperationLogByOrder(db, LogOperationType.编辑_订单菜品临时折扣, logic, order, $"{((ManualDiscountParamVModel)val).DiscountOrAmount:g0}折 原因:{((ManualDiscountParamVModel)val).ReasonName} 菜品:{itemData.ItemName}({itemData.SpecName})x{itemData.ItemNum:g0}");
                    }
                    else
                    {
                        await SaveOrderOperationLogByOrder(db, LogOperationType.编辑_订单菜品临时改价, logic, order, $"￥{((ManualDiscountParamVModel)val).DiscountOrAmount:g0} 原因:{((ManualDiscountParamVModel)val).ReasonName} 菜品:{itemData.ItemName}({itemData.SpecName})x{itemData.ItemNum:g0}");
                    }
                }

                // Reached only when matched items exist and the first one is not a shopping-cart
                // item.
                await AfterSetItemManualDiscount(logic, _orderLogic, db);
            }

            #endregion

            return SaveManualDiscountOperationLog;
        }
    }
}
