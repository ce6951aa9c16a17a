/*
 * Checks whether a logged-in staff member may apply a manual round-off, give dishes for free or
 * apply whole-order price reductions on a consumption. Each method returns an empty string when
 * allowed, and otherwise a message joined with <br /> tags that describes the first limit
 * exceeded. Super admins skip every check. Each method tests the per-order limit first, then the
 * daily and monthly limits, and stops at the first failure. Daily and monthly totals add the
 * amount asked for now to the amount already used from OrderBusiness, and for round-off and gifts
 * also to amounts on other orders returned by FindTableOrderList.
 */
using System.Text;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Business.Dals;

namespace DALLALIN.RMS.Business.Services;

/// <summary>
/// 消费业务服务类 - 权限校验模块
/// </summary>
public partial class ConsumptionService
{
    /// <summary>
    /// 组价抹零校验
    /// </summary>
    /// <param name="user"></param>
    /// <param name="consumptionId"></param>
    /// <param name="roundOffAmount">抹零金额, 绝对值</param>
    public async Task<string> CheckManualRoundOffmount(LoginInfo user, long consumptionId, decimal roundOffAmount)
    {
        if (user.IsSupperAdmin)
            return string.Empty;
        //检查当前登录人单次可手动抹零的金额
        if (user.OrderMaxManualRoundOffAmount >= 0 &&
            user.OrderMaxManualRoundOffAmount < roundOffAmount)
        {
            // Reached only when the per-order limit is non-negative and below the request, so a
            // negative limit means no per-order cap, while zero rejects any positive round-off.
            StringBuilder msg = new();
            msg.Append($"手动抹零失败");
            msg.Append($"<br />本次手动抹零金额为：{roundOffAmount}元");
            msg.Append($"<br />超过您当前权限每单可手动抹零的金额：{user.OrderMaxManualRoundOffAmount} 元");
            return msg.ToStr();
        }
        // Round-off already on other listed orders; it stays zero when neither the daily nor the
        // monthly limit is set, since only those checks read it.
        decimal currentTotalPresentAmount = 0;
        // Daily and monthly limits are active only when above zero, unlike the per-order limit,
        // where zero is a real cap.
        if (user.DayMaxManualRoundOffAmount > 0 ||
            user.MonthMaxManualRoundOffAmount > 0)
        {
            //与当前抹零之间的是你其他的账单手动抹零之和
            var orderService = new OrderBusiness();
            var tableOrderList = await orderService.FindTableOrderList(false);

            // The current consumption is left out of this sum, so only roundOffAmount stands for
            // it in the totals below.
            currentTotalPresentAmount = tableOrderList
                .Where(x => x.ConsumptionData.ConsumptionId != consumptionId)
                .ToList().Sum(x => x.ConsumptionData.ManualRoundOffAmount);
        }
        //检查当登录人单日可手动抹零的金额
        if (user.DayMaxManualRoundOffAmount > 0)
        {
            //查询今天已手动抹零的金额
            var orderService = new OrderBusiness();
            var usedMoney = orderService.GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.ManualRoundOff);
            // Fails when the request plus today's used amount plus other orders' round-off exceeds
            // the cap; e.g. cap 50, request 10, used 30 and others 15 gives 55 > 50, so it fails,
            // while a total of exactly 50 passes.
            if (user.DayMaxManualRoundOffAmount <
                roundOffAmount + usedMoney + currentTotalPresentAmount)
            {
                StringBuilder msg = new();
                msg.Append($"您今日已手动抹零金额为：{(usedMoney + currentTotalPresentAmount)}元");
                msg.Append($"<br />本次手动抹零金额为：{roundOffAmount}元");
                msg.Append($"<br />超过您当前权限每日可手动抹零的金额：{user.DayMaxManualRoundOffAmount} 元");
                return msg.ToStr();
            }
        }

        //检查当登录人单月可手动抹零的金额
        if (user.MonthMaxManualRoundOffAmount > 0)
        {
            //查询本月已手动抹零的金额
            var orderService = new OrderBusiness();
            var usedMoney = orderService.GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.ManualRoundOff);
            // Same sum as the daily check, but with the monthly used amount; the other-orders
            // total computed above is reused.
            if (user.MonthMaxManualRoundOffAmount <
                roundOffAmount + usedMoney + currentTotalPresentAmount)
            {
                StringBuilder msg = new();
                msg.Append($"您本月已手动抹零金额为：{(usedMoney + currentTotalPresentAmount)}元");
                msg.Append($"<br />本次手动抹零金额为：{roundOffAmount}元");
                msg.Append($"<br />超过您当前权限每月可手动抹零的金额：{user.MonthMaxManualRoundOffAmount} 元");
                return msg.ToStr();
            }
        }
        // An empty string tells the caller the round-off is allowed.
        return string.Empty;
    }

    /// <summary>
    /// 组价赠菜校验
    /// </summary>
    /// <param name="user"></param>
    /// <param name="presentItems"></param>
    /// <param name="consumption"></param>
    /// <param name="allItems"></param>
    /// <param name="allPresentPromos"></param>
    public async Task<string> CheckPresentDish(LoginInfo user, Dictionary<long, decimal> presentItems,
        ConsumptionData consumption, List<OrderItemData> allItems, List<ConsumptionPromoData> allPresentPromos)
    {
        // Super admins skip both the dish-permission and amount checks. presentItems maps an order
        // item Id to the count to give, and this method changes the caller's dictionary in place.
        if (user.IsSupperAdmin)
            return string.Empty;

        // 检查每份赠送，并且补全多份的赠菜
        foreach (var itemId in presentItems.Keys.ToList())
        {
            // 判断是否是多份菜类型
            var currentItem = allItems.FirstOrDefault(x => x.Id == itemId);
            // Ids not found in allItems are skipped here, and they are also dropped later by the
            // Where filter over allItems.
            if (currentItem == null) continue;
            // For a multi-portion dish, every item whose MultiParentIds contains this dish's
            // ItemIdInCart is added at its full ItemNum.
            if (currentItem.MultiFlag == OrderDishMultiFlag.多份菜)
            {
                // 加上所属的多份的
                foreach (var item in allItems.Where(x => x.MultiParentIds.Contains(currentItem.ItemIdInCart)))
                {
                    // TryAdd keeps any count the caller already set. The outer loop iterates a key
                    // snapshot taken with ToList because the dictionary grows here, so ids added
                    // here are not expanded again.
                    presentItems.TryAdd(item.Id, item.ItemNum);
                }
            }

            // For a merged-order dish, every item whose CohereIds contains this ItemIdInCart is
            // pulled in the same way.
            if (currentItem.CohereFlag == OrderDishCohereFlag.并单菜)
            {
                // 加上所属的并单的
                foreach (var item in allItems.Where(x => x.CohereIds.Contains(currentItem.ItemIdInCart)))
                {
                    presentItems.TryAdd(item.Id, item.ItemNum);
                }
            }
        }

        // 计算赠送部分
        var presentItemsDetails = allItems.Where(x => presentItems.Keys.Contains(x.Id));
        // Collects the portions actually given; both the permission check and the amount checks
        // read this list.
        var presentDetails = new List<OrderItemData>();
        foreach (var item in presentItemsDetails)
        {
            var buyCount = presentItems[item.Id];
            // When the requested count covers the whole line (e.g. ItemNum 2, request 5), the
            // dictionary entry is clamped to 2 and a deep copy of the full line is used.
            if (item.ItemNum <= buyCount)
            {
                presentItems[item.Id] = item.ItemNum;
                presentDetails.Add(item.DeepCloneByEmit());
                continue;
            }

            // 赠送部分数据
            var splitData = ConsumptionLogic.SplitOrderItem(item, buyCount);
            presentDetails.AddRange(splitData);
        }

        // 赠菜权限
        if (user.GiveDishConfigs != null && user.GiveDishConfigs.Count > 0)
        {
            // Dish permissions apply only when the user has configs; a null or empty list lets any
            // dish through this step.
            foreach (var item in presentDetails)
            {
                var flag = false;
                // A config with ItemType 1 matches by ItemId and one with ItemType 2 matches by
                // ItemTypeId; a single match among all configs is enough.
                foreach (var config in user.GiveDishConfigs)
                {
                    if (config.ItemType == 1 && item.ItemId == config.ItemId)
                    {
                        flag = true;
                    }
                    else if (config.ItemType == 2 && item.ItemTypeId == config.ItemId)
                    {
                        flag = true;
                    }
                }

                if (!flag)
                {
                    // The first item with no matching config ends the check. The spec name is
                    // appended only for multi-spec dishes.
                    return
                        $"没有配置[{item.ItemName}{(item.DishConfig.IsMultiSpec == 1 ? $"({item.SpecName})" : "")}]的赠菜权限";
                }
            }
        }

        // 赠送折扣金额
        //单份的赠菜总金额
        var beforePresentPromos =
            allPresentPromos.Where(x => x.MarketingAction == MarketingActionEnums.目标赠菜手动赠菜)
                .Sum(x => x.Target0Amount);
        //本间赠菜总金额
        var currentPresentAmount = presentDetails.Sum(x => x.ShouldPayAmount);

        //检查每单
        //当前账单赠送的金额之和
        if (user.SingleFreeLimitType == SingleFreeLimitType.按金额)
        {
            // Per-order amount cap: the manual-present promos in allPresentPromos plus this gift's
            // ShouldPayAmount must not exceed it, and a negative cap disables the check.
            if (user.OrderMaxGiveAmount >= 0 &&
                user.OrderMaxGiveAmount < beforePresentPromos + currentPresentAmount)
            {
                StringBuilder msg = new();
                msg.Append($"赠菜失败，您本单已赠金额为：{beforePresentPromos}元");
                msg.Append($"<br />本次赠菜金额为：{currentPresentAmount}元");
                msg.Append($"<br />超过您当前权限每单可赠菜的金额：{user.OrderMaxGiveAmount} 元");

                return msg.ToStr();
            }
        }
        else if (user.SingleFreeLimitType == SingleFreeLimitType.按比例)
        {
            // Rate mode caps gifts at a share of the order's TotalOriginAmount; rates outside 0 to
            // 100 skip the per-order check entirely.
            if (user.OrderGiveRate >= 0 &&
                user.OrderGiveRate <= 100)
            {
                // E.g. an origin amount of 200 at rate 10 gives a cap of 20, and existing promos
                // of 5 plus a current gift of 18 makes 23, which fails.
                var currentPresentRateAmount =
                    (consumption.TotalOriginAmount * user.OrderGiveRate / new decimal(100))
                    .ToFixed();
                if (currentPresentRateAmount < beforePresentPromos + currentPresentAmount)
                {
                    StringBuilder msg = new();
                    msg.Append($"赠菜失败，您本单已赠金额为：{beforePresentPromos}元");
                    msg.Append($"<br />本次赠菜金额为：{currentPresentAmount}元");
                    msg.Append(
                        $"<br />超过您当前权限每单可赠菜的比例金额：{currentPresentRateAmount} 元({user.OrderGiveRate.ToString("g0")}%)");

                    return msg.ToStr();
                }
            }
        }

        //检查当登录人单日、单月可赠菜的金额
        if (user.DayMaxGiveAmount > 0 ||
            user.MonthMaxGiveAmount > 0)
        {
            //其他账单的手动赠菜之和
            var orderService = new OrderBusiness();
            var tableOrderList = await orderService.FindTableOrderList(false);

            // Target0Amount of manual-present promos on every other listed order; this total
            // counts toward both the daily and the monthly limit.
            var currentTotalPresentPromos = tableOrderList
                .Where(x => x.ConsumptionData.ConsumptionId != consumption.ConsumptionId)
                .ToList().Sum(x => x.ConsumptionData.Promos
                    .Where(p => p.MarketingAction == MarketingActionEnums.目标赠菜手动赠菜)
                    .Sum(p => p.Target0Amount));
            if (user.DayMaxGiveAmount > 0)
            {
                var usedMoney = orderService.GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Gift);
                // Daily total = present promos on this order + this gift + today's used Gift
                // amount + other orders' promos. The message shows this total without the current
                // gift.
                if (user.DayMaxGiveAmount <
                    beforePresentPromos + currentPresentAmount + usedMoney + currentTotalPresentPromos)
                {
                    StringBuilder msg = new();
                    msg.Append(
                        $"您今日已赠金额为：{beforePresentPromos + usedMoney + currentTotalPresentPromos}元");
                    msg.Append($"<br />本次赠菜金额为：{currentPresentAmount}元");
                    msg.Append($"<br />超过您当前权限每日可赠菜的金额：{user.DayMaxGiveAmount} 元");

                    return msg.ToStr();
                }
            }

            if (user.MonthMaxGiveAmount > 0)
            {
                var usedMoney = orderService.GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Gift);
                // Same four-part total as the daily check, compared with the monthly used Gift
                // amount.
                if (user.MonthMaxGiveAmount <
                    beforePresentPromos + currentPresentAmount + usedMoney + currentTotalPresentPromos)
                {
                    StringBuilder msg = new();
                    msg.Append(
                        $"您本月已赠金额为：{beforePresentPromos + usedMoney + currentTotalPresentPromos}元");
                    msg.Append($"<br />本次赠菜金额为：{currentPresentAmount}元");
                    msg.Append($"<br />超过您当前权限每月可赠菜的金额：{user.MonthMaxGiveAmount} 元");

                    return msg.ToStr();
                }
            }
        }

        // An empty string means the gift is allowed.
        return string.Empty;
    }

    /// <summary>
    /// 组价减价校验
    /// </summary>
    /// <param name="user"></param>
    /// <param name="consumptionId"></param>
    /// <param name="currentRedcuePromos"></param>
    /// <param name="allPromos"></param>
    /// <returns></returns>
    public async Task<string> CheckRescuePromos(LoginInfo user, long consumptionId, List<ConsumptionPromoData> currentRedcuePromos,
        List<ConsumptionPromoData> allPromos)
    {
        if (user.IsSupperAdmin)
            return string.Empty;

        // Only whole-order click reductions whose MarketingId matches one of the user's
        // ReducePriceConfigs are counted; other reductions are ignored by every limit below.
        var orderReducePromos = allPromos.Where(x =>
            x.MarketingAction == MarketingActionEnums.全单点击减价 &&
            user.ReducePriceConfigs.Any(z =>
                z.Id == x.MarketingId)).Sum(x => x.ReducedAmount);

        // Computed the same way from currentRedcuePromos, but it only appears in messages; all
        // limit comparisons use orderReducePromos.
        var currentOrderReducePromos = currentRedcuePromos.Where(x =>
            x.MarketingAction == MarketingActionEnums.全单点击减价 &&
            user.ReducePriceConfigs.Any(z =>
                z.Id == x.MarketingId)).Sum(x => x.ReducedAmount);

        if (user.SingleReduceLimitType == SingleReduceLimitType.按金额)
        {
            // Per-order amount cap on the counted reductions; a negative cap disables it.
            if (user.OrderMaxReduceAmount >= 0 &&
                (user.OrderMaxReduceAmount < orderReducePromos))
            {
                StringBuilder msg = new();
                msg.Append($"减价失败，您本单已减价：<br />{orderReducePromos}元");
                msg.Append($"<br />本次减价：<br />{currentOrderReducePromos}元");
                msg.Append($"<br />超过您当前权限每单最多减价：<br />{user.OrderMaxReduceAmount}元");
                return msg.ToStr();
            }
        }
        else if (user.SingleReduceLimitType == SingleReduceLimitType.按比例)
        {
            if (user.OrderReduceRate >= 0 &&
                user.OrderReduceRate <= 100)
            {
                // The rate base is the summed OriginAmount of every promo in allPromos, not only
                // reductions; e.g. a base of 300 at rate 5 allows 15.
                var oriAmount = allPromos.Sum(x => x.OriginAmount);
                var currentPresentRateAmount =
                    (oriAmount * user.OrderReduceRate / new decimal(100)).ToFixed();
                if (currentPresentRateAmount < orderReducePromos)
                {
                    StringBuilder msg = new();
                    msg.Append($"减价失败，您本单已减价：<br />{orderReducePromos}元");
                    msg.Append($"<br />本次减价：<br />{currentOrderReducePromos}元");
                    msg.Append($"<br />超过您当前权限每单最多减价：<br />{user.OrderReduceRate}%({(oriAmount * user.OrderReduceRate / new decimal(100)).ToFixed()})元");
                    return msg.ToStr();
                }
            }
        }

        //检查当登录人单日、单月可减价的金额
        if (user.DayMaxReduceAmount > 0 ||
            user.MonthMaxReduceAmount > 0)
        {
            // Unlike the round-off and gift checks, reductions on other orders are not added to
            // these daily and monthly totals.
            var orderService = new OrderBusiness();

            if (user.DayMaxReduceAmount > 0)
            {
                var usedMoney = orderService.GetTodayUsedMoney(user.StaffId, RolePermissionLimitType.Discount);
                // Daily check: counted reductions on this order plus today's used Discount amount;
                // e.g. cap 100 with 40 here and 70 used gives 110, which fails.
                if (user.DayMaxReduceAmount <
                    orderReducePromos + usedMoney)
                {
                    StringBuilder msg = new();
                    msg.Append(
                        $"您今日已减价：<br />{(orderReducePromos + usedMoney)}元");
                    msg.Append($"<br />本次减价：<br />{currentOrderReducePromos}元");
                    msg.Append($"<br />超过您当前权限每日可减价金额：{user.DayMaxReduceAmount}元");

                    return msg.ToStr();
                }
            }

            if (user.MonthMaxReduceAmount > 0)
            {
                var usedMoney = orderService.GetMonthUsedMoney(user.StaffId, RolePermissionLimitType.Discount);
                // Same comparison as the daily check, using the monthly used Discount amount.
                if (user.MonthMaxReduceAmount <
                    orderReducePromos + usedMoney)
                {
                    StringBuilder msg = new();
                    msg.Append(
                        $"您本月已减价：<br />{(orderReducePromos + usedMoney)}元");
                    msg.Append($"<br />本次减价：<br />{currentOrderReducePromos}元");
                    msg.Append($"<br />超过您当前权限每月可减价金额：{user.MonthMaxReduceAmount} 元");

                    return msg.ToStr();
                }
            }
        }

        // An empty string means the reduction is allowed.
        return string.Empty;
    }
}
