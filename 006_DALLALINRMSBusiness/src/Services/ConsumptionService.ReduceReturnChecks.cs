/*
 * Checks whether a staff member may apply a discount or return dishes on an order. Each check
 * returns an empty string when the action is allowed, or a refusal message whose parts are joined
 * with <br /> when it is not. Both checks follow the same steps: super admins pass at once, then a
 * per-order cap is checked, then daily and monthly caps. The daily and monthly caps add the staff
 * member's recorded usage and, when both caps are set, amounts from other open table orders.
 * Before its timing, permission and money checks, the return check adds linked and combo items to
 * the request and splits partial quantities. SyncData and ClearCache pass their work through
 * ExecuteAmountLogic.
 */
using System.Collections.Concurrent;
using System.Text;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// 检查修改会员权益
    /// </summary>
    /// <param name="user"></param>
    /// <param name="consumptionId"></param>
    /// <param name="currentRedcuePromos"></param>
    /// <param name="allPromos"></param>
    public async Task<string> CheckReduceAmount(LoginInfo user, long consumptionId, List<ConsumptionPromoData> currentRedcuePromos, List<ConsumptionPromoData> allPromos)
    {
        // Super admins skip every limit below.
        if (user.IsSupperAdmin)
        {
            return string.Empty;
        }
        // If nothing is being reduced, there is nothing to check, and an empty result means the
        // discount is allowed.
        if (currentRedcuePromos.IsNullOrEmpty())
        {
            return string.Empty;
        }
        var currentPromoIds = currentRedcuePromos.Select(t => t.PromoId);
        // This sums discounts from promos on the order that are not in this request, so an edited
        // promo is not counted twice. Example: allPromos A=10 and B=5, with B now set to 8, gives
        // existReduceAmount 10 and currentReduceAmount 8, so the total is 18.
        var existReduceAmount = allPromos.Where(t => !currentPromoIds.Contains(t.PromoId)).Sum(t => t.DiscountAmount);
        var currentReduceAmount = currentRedcuePromos.Sum(t => t.DiscountAmount);

        // A negative OrderMaxCutAmount turns off the per-order cap, and zero refuses any positive
        // discount. The request fails only when the total is strictly above the cap.
        if (user.OrderMaxCutAmount >= 0 && user.OrderMaxCutAmount < existReduceAmount + currentReduceAmount)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append($"减免失败，您本单已减免金额为：{existReduceAmount}元");
            sb.Append($"<br />本次减免金额为：{currentReduceAmount}元");
            sb.Append($"<br />超过您当前权限每单可减免的金额：{user.OrderMaxCutAmount} 元");
            return sb.ToStr();
        }

        // This stays zero unless both the daily and the monthly cap are positive.
        decimal otherUsedMoney = 0;

        if (user.DayMaxCutAmount > 0 && user.MonthMaxCutAmount > 0)
        {
            OrderBusiness bll = new();
            var result = await bll.FindTableOrderList();
            // The current consumption is left out because its discounts are already counted above.
            // Each other open order adds its OrderCutAmount.
            otherUsedMoney = result.Where(t => t.ConsumptionId != consumptionId).ToList()
                .Sum(b => b.OrderCutAmount);
        }

        if (user.DayMaxCutAmount > 0)
        {
            OrderBusiness bll = new();
            // Usage is the staff member's recorded cut amount for today plus the other open
            // orders. Example: a cap of 100 with existing 20, current 30 and today 60 gives 110,
            // so the request is refused.
            var todayUsedMoney = bll.GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Cut) + otherUsedMoney;
            if (user.DayMaxCutAmount < existReduceAmount + currentReduceAmount + todayUsedMoney)
            {
                StringBuilder sb = new StringBuilder();
                // The amount shown as already used includes this order's other promos.
                sb.Append($"您今日已减免金额为：{existReduceAmount + todayUsedMoney}元");
                sb.Append($"<br />本次减免金额为：{currentReduceAmount}元");
                sb.Append($"<br />超过您当前权限每日可减免的金额：{user.DayMaxCutAmount} 元");
                return sb.ToStr();
            }
        }

        if (user.MonthMaxCutAmount > 0)
        {
            OrderBusiness bll = new();
            // The monthly check works like the daily one and adds the same otherUsedMoney.
            var monthUsedMoney = bll.GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Cut) + otherUsedMoney;
            if (user.MonthMaxCutAmount < existReduceAmount + currentReduceAmount + monthUsedMoney)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append($"您本月已减免金额为：{existReduceAmount + monthUsedMoney}元");
                sb.Append($"<br />本次减免金额为：{currentReduceAmount}元");
                sb.Append($"<br />超过您当前权限每月可减免的金额：{user.MonthMaxCutAmount} 元");
                return sb.ToStr();
            }
        }


        // Every configured cap was met.
        return string.Empty;
    }

    /// <summary>
    /// 检查菜品退菜权限
    /// </summary>
    /// <param name="user"></param>
    /// <param name="consumptionId"></param>
    /// <param name="returnItems">退菜的菜品ID集合：如果退多份菜，则数量存Count；如果本身是1份退1份，则Count=1</param>
    /// <param name="allItems">最新的所有菜品数据</param>
    /// <returns></returns>
    public async Task<string> CheckRetrunDish(LoginInfo user, long consumptionId, Dictionary<long, decimal> returnItems,
        List<OrderItemData> allItems)
    {
        // Super admins skip the time, item and money limits.
        if (user.IsSupperAdmin)
        {
            return string.Empty;
        }

        #region 不知道为什么要这么复杂计算

        // Looping over a snapshot taken with ToList lets TryAdd insert keys during the loop. Keys
        // added this way are not expanded again, and TryAdd keeps any quantity the caller already
        // gave for a child item.
        foreach (var itemId in returnItems.Keys.ToList())
        {
            var item = allItems.FirstOrDefault(t => t.Id == itemId);
            // An id not found in allItems is skipped here but stays in returnItems.
            if (item == null)
            {
                continue;
            }

            // When a 多品联动 parent is returned, every item whose MultiId points to it is added with
            // its full ItemNum.
            if (item.MultiFlag == OrderDishMultiFlag.多品联动)
            {
                foreach (var m in allItems.Where(t => t.MultiId == itemId))
                {
                    // 如果 returnItems 中没有m.Id，则添加
                    returnItems.TryAdd(m.Id, m.ItemNum);
                }
            }
            else
            {
                // When a combo parent is returned, the items whose CoItemCohereId points to it are
                // added with their full quantity.
                if (item.CohereFlag == OrderDishCohereFlag.搭配菜品组合)
                {
                    foreach (var coItem in allItems.Where(t => t.CoItemCohereId == itemId))
                    {
                        returnItems.TryAdd(coItem.Id, coItem.ItemNum);
                    }
                }
            }
        }


        // 已退的退菜数量数据
        var existReturnDishes =
            allItems.Where(t => returnItems.ContainsKey(t.Id)).ToList();
        // 这次真正退菜的数量数据
        var realReturnItems = new List<OrderItemData>();

        foreach (var existReturnDish in existReturnDishes)
        {
            var currentReturnNum = returnItems[existReturnDish.Id];

            // If the requested count is at least the line's quantity, the whole line is returned.
            // Otherwise SplitOrderItem divides the line by the requested count.
            if (existReturnDish.ItemNum <= currentReturnNum)
            {
                realReturnItems.Add(ObjectCopyUtil.DeepCloneByEmit(existReturnDish));
            }
            else
            {
                var splitItems = ConsumptionLogic.SplitOrderItem(existReturnDish, currentReturnNum);
                foreach (var t in splitItems)
                {
                    // The split pieces take the original CreatedOn so that the minutes check below
                    // measures from the time the dish was ordered.
                    t.CreatedOn = existReturnDish.CreatedOn;
                }

                realReturnItems.AddRange(splitItems);
            }
        }
        #endregion


        #region 检查是否可以退菜
        // With a positive limit, a dish can be returned only after at least that many minutes have
        // passed since ordering. Example: a limit of 10 and a dish ordered 4 minutes ago means
        // refusal. The first item that is too recent ends the check.
        if (user.ReturnDishMinutesLimit > 0)
        {
            foreach (var item in realReturnItems)
            {
                var time = RMSDateTime.Now - item.CreatedOn;
                var min = time.TotalMinutes;

                if (min < user.ReturnDishMinutesLimit)
                {
                    // For multi-spec dishes, the spec name appears in parentheses after the item
                    // name.
                    return $"[{item.ItemName}{(item.DishConfig.IsMultiSpec==1?"("+item.SpecName+")":"")}]点单时间没有超过 {user.ReturnDishMinutesLimit} 分钟，没有权限退菜";
                }
            }
        }

        // When configs exist, each returned item must match at least one of them: ItemType 1
        // matches on ItemId and ItemType 2 matches on ItemTypeId. A null or empty list places no
        // restriction.
        if (user.ReturnDishConfigs is { Count: > 0 })
        {
            foreach (var item in realReturnItems)
            {
                bool isExist = false;
                foreach (var config in user.ReturnDishConfigs)
                {
                    if (config.ItemType == 1 && item.ItemId == config.ItemId)
                    {
                        isExist = true;
                    }
                    else if (config.ItemType == 2 && item.ItemTypeId == config.ItemId)
                    {
                        isExist = true;
                    }
                }

                if (!isExist)
                {
                    return $"没有配置[" + item.ItemName + (item.DishConfig.IsMultiSpec==1?"("+item.SpecName+")":"") + "]的退菜权限";
                }
            }
        }
        #endregion

        #region 退菜金额totalPrice*num

        // Items with IsProvide equal to 1 are left out. The existing amount counts only items
        // already returned (IsReturn 1) outside this request. The ?? operator binds looser than *,
        // so CutPrice, when set, replaces Price*ItemNum. Example: Price 12, ItemNum 3 and CutPrice
        // null gives 36.
        var existReturnMoney = allItems.Where(t => t.IsProvide != 1).Where(t => t.IsReturn == 1 && !returnItems.ContainsKey(t.Id))
            .Sum(t => t.CutPrice ?? t.Price * t.ItemNum);

        // The current amount uses realReturnItems, so a split line adds only its returned share.
        var currentReturnMoney = realReturnItems.Sum(t => t.CutPrice ?? t.Price * t.ItemNum);

        // A negative OrderMaxReturnAmount turns off the per-order cap.
        if (user.OrderMaxReturnAmount >= 0 && user.OrderMaxReturnAmount < existReturnMoney + currentReturnMoney)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append($"退菜失败，您本单已退金额为：{existReturnMoney}元");
            sb.Append($"<br />本次退菜金额为：{currentReturnMoney}元");
            sb.Append($"<br />超过您当前权限每单可退菜的金额：{user.OrderMaxReturnAmount} 元");
            return sb.ToStr();
        }

        // As with discounts, this stays zero unless both the daily and the monthly return cap are
        // positive.
        decimal otherUsedMoney = 0;
        if (user.DayMaxReturnAmount > 0 && user.MonthMaxReturnAmount > 0)
        {
            OrderBusiness bll = new();
            var result = await bll.FindTableOrderList();

            // For returns, other open orders add their returned-dish amount, while the discount
            // check adds OrderCutAmount. Free-table rows have no order and add nothing.
            otherUsedMoney = result.Where(t => t.ConsumptionId != consumptionId).ToList()
                .Sum(b => b.CurrentOrder?.ReturnDishAmount ?? 0);
        }

        if (user.DayMaxReturnAmount > 0)
        {
            //今日实际可退菜金额 需要查询已有可退菜金额
            OrderBusiness bll = new();
            // Today's usage is the staff member's recorded return amount plus the other open
            // orders. Example: a cap of 200 with existing 50, current 80 and today 90 gives 220,
            // so the request is refused.
            var todayUsedMoney =
                bll.GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.ReturnDish) + otherUsedMoney;

            if (user.DayMaxReturnAmount < existReturnMoney + currentReturnMoney + todayUsedMoney)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append($"您今日已退金额为：{existReturnMoney + todayUsedMoney}元");
                sb.Append($"<br />本次退菜金额为：{currentReturnMoney}元");
                sb.Append($"<br />超过您当前权限每日可退菜的金额：{user.DayMaxReturnAmount} 元");
                return sb.ToStr();
            }
        }

        if (user.MonthMaxReturnAmount > 0)
        {
            //本月实际可退菜金额 需要查询已有可退菜金额
            OrderBusiness bll = new();
            // The monthly check adds the same otherUsedMoney to the recorded monthly return
            // amount.
            var monthUsedMoney =
                bll.GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.ReturnDish) + otherUsedMoney;

            if (user.MonthMaxReturnAmount < existReturnMoney + currentReturnMoney + monthUsedMoney)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append($"您本月已退金额为：{existReturnMoney + monthUsedMoney}元");
                sb.Append($"<br />本次退菜金额为：{currentReturnMoney}元");
                sb.Append($"<br />超过您当前权限每月可退菜的金额：{user.MonthMaxReturnAmount} 元");
                return sb.ToStr();
            }
        }


        #endregion

        // The return passed every enabled check.
        return string.Empty;
    }

    /// <summary>
    /// 同步数据
    /// </summary>
    public async Task SyncData()
    {
        // ExecuteAmountLogic supplies the amount logic and a transaction, and only the logic's
        // SyncData is called.
        await  ExecuteAmountLogic((logic,transaction)=>logic.SyncData());
    }


    /// <summary>
    /// 清理缓存
    /// </summary>
    /// <returns></returns>
    public async Task ClearCache()
    {
        // This runs the same way as SyncData, but calls the logic's ClearCache.
        await ExecuteAmountLogic((logic, transaction) => logic.ClearCache());
    }
}
