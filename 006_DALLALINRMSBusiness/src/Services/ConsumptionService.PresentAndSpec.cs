/*
 * Gives and cancels single-item gifts ("present") on a bill held in a ConsumptionLogic, removes
 * shop-cart pre-packing box fees and changes an item's spec. Each operation first changes the
 * in-memory logic. For items that are not shop-cart items, the present operations then write one
 * operation log per affected order through SaveOrderOperationLogByOrder and rerun
 * PromotionCalculate with _orderLogic. OrderItemPresent can create new item rows, which are sent
 * through OrderDish before they are logged. Shop-cart items skip both logging and recalculation.
 */
using Flurl.Util;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Services;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using static DALLALIN.RMS.Common.Consts.SystemConst;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 账单计算公共
    /// </summary>
    public partial class ConsumptionService
    {
        /// <summary>
        /// 取消赠送
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <param name="groupUniFlags"></param>
        /// <returns></returns>
        public async Task CancelPresent(ConsumptionLogic logic, SqlSugarClient db, List<string> groupUniFlags)
        {
            // The caller's list is replaced by what GetGroupUniFlagsWithChildren returns, and the
            // loop works on that result.
            groupUniFlags = GetGroupUniFlagsWithChildren(logic, groupUniFlags);
            // This is set only when a group that is not a shop-cart group was cancelled, so
            // promotions are recalculated once after the loop rather than once per group.
            bool isCalculate = false;

            foreach (var groupUniFlag in groupUniFlags)
            {
                var groupItems = logic.OrderItems.Where(f => f.GroupUniFlag == groupUniFlag);
                // Flags with no matching rows are skipped without a cancel or a log.
                if (groupItems == null || groupItems.Count() == 0) continue;

                logic.CancelPresent(groupUniFlag);

                //购物车精确到菜品  不需要记录log
                if (groupItems.FirstOrDefault().IsShopCart) continue;

                // One log is written per distinct order in the group, but the text always names
                // the first item's name, spec and count; g0 prints the count without trailing
                // zeros.
                var orderIds = groupItems.Select(f => f.OrderId).Distinct();
                var item = groupItems.FirstOrDefault();
                foreach (var orderId in orderIds)
                {
                    var order = logic.Orders.FirstOrDefault(f => f.Order.Id == orderId);

                    await SaveOrderOperationLogByOrder(db, LogOperationType.CancelDishPresent, logic, order,
                            $"取消单品赠送  菜品:{item.ItemName}({item.SpecName})x{item.ItemNum:g0}");
                }
                isCalculate = true;
            }

            if (isCalculate)
            {
                await PromotionCalculate(logic, _orderLogic, db);
            }
        }


        /// <summary>
        /// 单菜赠送
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task OrderItemPresent(ConsumptionLogic logic, SqlSugarClient db, ManualPresentParamVModel param)
        {
            // This query is deferred, so it is re-evaluated at each later use. After the loop
            // below adds child ids to the map and logic.OrderItemPresent runs, it reflects the new
            // state.
            var presentItemEnables = logic.OrderItems.Where(f => param.ItemIdNumMaps.ContainsKey(f.Id));
            if (presentItemEnables.IsNullOrEmpty())
                throw new MessageException("没有找到赠送的商品");

            foreach (var item in presentItemEnables)
            {
                //套餐  一菜多吃
                if (item.MultiFlag == OrderDishMultiFlag.Package)
                {
                    // A package main item must be gifted in full. For example, ItemNum 2 with a
                    // requested 1 throws. Its Child rows are then added to the map at their full
                    // ItemNum, and continue skips the cohere check.
                    if (param.ItemIdNumMaps[item.Id] != item.ItemNum)
                        throw new MessageException("一菜多吃主菜必须全部赠送，不能部分赠送");
                    var children = logic.OrderItems.Where(f => f.ParentItemId == item.Id && f.MultiFlag == OrderDishMultiFlag.Child).ToList();
                    foreach (var child in children)
                    {
                        param.ItemIdNumMaps[child.Id] = child.ItemNum;
                    }
                    continue;
                }

                //拼菜
                if (item.CohereFlag == OrderDishCohereFlag.Main)
                {
                    // The same all-or-nothing rule applies to a cohere main item, whose cohere
                    // children are gifted in full.
                    if (param.ItemIdNumMaps[item.Id] != item.ItemNum)
                        throw new MessageException("拼菜主菜必须全部赠送，不能部分赠送");
                    var children = logic.OrderItems.Where(f => f.ParentItemId == item.Id && f.CohereFlag == OrderDishCohereFlag.Child).ToList();
                    foreach (var child in children)
                    {
                        param.ItemIdNumMaps[child.Id] = child.ItemNum;
                    }
                }
            }

            // Snapshot of the current item ids, taken before logic.OrderItemPresent can add
            // rows.
            var oldItemIds = logic.OrderItems.Select(f => f.Id).ToList();
            // The quantities in ItemIdNumMaps, including any child entries added above, drive the
            // gift.
            logic.OrderItemPresent(param);

            List<OrderItemData> addItems = new List<OrderItemData>();
            // The shop-cart test uses the first matching row after the gift. Returning here skips
            // logging and promotion recalculation.
            if (presentItemEnables.FirstOrDefault().IsShopCart)
                return;

            // Rows whose Id is missing from the snapshot are the new ones. Their group flags go to
            // OrderDish with the sale-out check and kitchen printing turned off.
            var addKeys = logic.OrderItems.Where(f => !oldItemIds.Contains(f.Id)).Select(f => f.GroupUniFlag);
            if (addKeys.Any())
            {
                await OrderDish(logic, new OrderDishParam()
                {
                    CheckSaleout = false,
                    GroupUniKeys = addKeys.ToList(),
                    IsCrossDish = false,
                    OperatorId = param.OperatorId,
                    OperatorName = param.OperatorName,
                    PrintKitBill = false,
                    IsOrderDish = false
                }, db);
                // addKeys is deferred and is evaluated again here, after OrderDish has run.
                addItems = logic.OrderItems.Where(f => addKeys.Contains(f.GroupUniFlag)).ToList();
            }
            else
            {
                // When no new rows appeared, the requested rows that are now flagged IsPresent are
                // logged instead.
                addItems = presentItemEnables.Where(f => f.IsPresent).ToList();
            }

            var orderIds = addItems.Select(f => f.OrderId).Distinct();
            // The log text for every order names only this first item.
            var firstItem = addItems.FirstOrDefault();
            foreach (var orderId in orderIds)
            {
                var order = logic.Orders.FirstOrDefault(f => f.Order.Id == orderId);
                await SaveOrderOperationLogByOrder(db, LogOperationType.AddDishPresent, logic, order,
                        $"原因:{param.ReasonName} 菜品:{firstItem.ItemName}({firstItem.SpecName})x{firstItem.ItemNum:g0}");
            }

            // For items that are not shop-cart items, promotions are recalculated whenever the
            // method gets this far.
            await PromotionCalculate(logic, _orderLogic, db);
        }

        /// <summary>
        /// 移除购物车预打包盒子费用
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public async Task RemoveShopCartPackingBox(ConsumptionLogic logic, SqlSugarClient db, IEnumerable<string> groupUniFlags)
        {
            //预打包商品 需要移除预打包盒子费用
            foreach (var groupUniFlag in groupUniFlags)
            {
                //移除购物车预打包商品盒子费用
                logic.RemoveShopCartPackingBox(groupUniFlag);
            }
            // No work here is asynchronous; awaiting a completed task only satisfies the async
            // signature.
            await Task.CompletedTask;
        }

        /// <summary>
        /// 更改菜品配菜
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <param name="specVModel"></param>
        /// <returns></returns>
        public Task ChangeOrderItemSpec(ConsumptionLogic logic, SqlSugarClient db, string groupUniFlag, ChangeOrderItemSpecParamVModel specVModel)
        {
            // The spec change is made entirely in the logic, with no log and no promotion
            // recalculation here.
            logic.ChangeOrderItemSpec(groupUniFlag, specVModel);
            return Task.CompletedTask;
        }
    }
}
