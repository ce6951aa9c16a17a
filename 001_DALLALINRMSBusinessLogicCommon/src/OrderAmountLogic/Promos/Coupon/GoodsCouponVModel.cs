/*
 * Decides whether a goods coupon applies to an order and, if it does, works out a discount for
 * each dish it hits. CanApply(PromoContext, PromoState) first runs CanApplyByScope, which checks
 * time, holidays, channel, shop and payment and caches the result in CheckScopeIsOk. It then does
 * a trial run of FindBestProduct on a deep copy of the order items. Apply and the per-item
 * CanApply both return early unless CheckScopeIsOk is already true, so the scope check must run
 * first. Apply reruns FindBestProduct and records the results in PromoState's two maps.
 * NotUseReason holds the latest rejection message.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
/// <summary>
/// 商品券
/// </summary>
public class GoodsCouponVModel : ConsumeCouponVModel<CouponGoodScopeRuleConfig, CouponGoodPreferentialRuleConfig>
{
    public override PromoRelationType MemberPromoRelationType => PromoRelationType.Shared;
    public override int DefaultPriority => 9;
    /// <summary>
    /// A null PromoRuleVm or an unlisted share type falls back to Shared.
    /// </summary>
    public override PromoRelationType ActivityPromoRelationType => PromoRuleVm?.ActivityShareType switch
    {
        ShareExcludeType.Superposition => PromoRelationType.Stackable,
        ShareExcludeType.NoShare => PromoRelationType.Mutex,
        ShareExcludeType.Share => PromoRelationType.Shared,
        _ => PromoRelationType.Shared
    };
    /// <summary>
    /// This per-line check reads CheckScopeIsOk, which only CanApplyByScope sets, so it rejects
    /// every line until the scope check has passed.
    /// </summary>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        if (!CheckScopeIsOk)
        {
            return false;
        }

        if (item is not OrderItemData productItem)
        {
            return false;
        }
        // 套餐子菜品、烹饪菜不直接命中优惠，避免把子菜品/做法当成可独立应用的商品。
        if (productItem.PackageFlag == OrderDishPackageFlag.Child
            || productItem.ItemType == OrderDishItemType.Cooking)
        {
            return false;
        }
        var dishIs = DishConfigs;
        // With IsAllDish the dish configs act as an exclusion list; otherwise they act as an
        // inclusion list.
        if (ScopeConfig.IsAllDish)
        {
            // A null CouponChannels makes the comparison null rather than false, so no channel
            // list means every channel is allowed.
            if (ScopeConfig.CouponChannels?.Contains(order.ChannelType) == false)
            {
                NotUseReason = "当前渠道不可用";
                return false;
            }

            // 不在排除范围内
            if (dishIs.Any(t => t.Type == DishDataType.ExcludeDishType && t.ItemId == productItem.ItemTypeId ||
                                t.Type == DishDataType.ExcludeDish && t.ItemId == productItem.ItemId &&
                                t.SpecId == productItem.SpecId))
            {
                NotUseReason = "没有适用菜品";
                return false;
            }
        }
        else
        {
            // 在包含范围内
            if (!dishIs.Any(t =>
                    t.Type == DishDataType.DishType && t.ItemId == productItem.ItemTypeId ||
                    t.Type == DishDataType.Dish && t.ItemId == productItem.ItemId && t.SpecId == productItem.SpecId))
            {
                NotUseReason = "没有适用菜品";
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// The cached result gates Apply and the per-line CanApply, so a later call overwrites the gate
    /// for both.
    /// </summary>
    public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
    {
        CheckScopeIsOk = ApplyPromoCouponVouchers(order, memberPayStatus, cardInfo, holidays);
        return CheckScopeIsOk;
    }

    private bool ApplyPromoCouponVouchers(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
    {
        var fetchTime = FetchTime;
        // 是否可用于节假日
        if (TimeConfig.IsDisableStatutoryHoliday)
        {
            // Only the date part is compared, so any FetchTime that falls on a listed holiday is
            // rejected whatever its time of day.
            if (holidays.Exists(t => t.Date == fetchTime.Date))
            {
                NotUseReason = "不在可用节假日内";
                return false;
            }
        }

        // 不在可用时间范围内
        if (!CheckTimeScope(TimeConfig, fetchTime))
        {
            NotUseReason = "不在可用时间范围内";
            return false;
        }

        // Returns false without setting NotUseReason, so any earlier message stays.
        if (ScopeConfig == null)
        {
            return false;
        }
        // 当前渠道不可用
        if (ScopeConfig.CouponChannels?.Contains(order.ChannelType) == false)
        {
            NotUseReason = "当前渠道不可用";
            return false;
        }

        // 所有门店可—是否在排除范围内
        if (ScopeConfig.IsAllShop)
        {
            // A null ExcludeOrgIds excludes no shop. In the else branch, a null OrgIds makes the
            // test true, so no shop is allowed.
            if (ScopeConfig.ExcludeOrgIds?.Contains(order.OrgId) == true)
            {
                // 当前门店不可用
                NotUseReason = "当前门店不可用";
                return false;
            }
        }
        else
        {
            // 是否在指定门店范围内
            if (ScopeConfig.OrgIds?.Contains(order.OrgId) != true)
            {
                NotUseReason = "当前门店不可用";
                return false;
            }
        }

        if (PromoRuleVm != null)
        {
            // SelfPay rejects only when there is no stored-value payment at all; OnlyOrderPay
            // rejects unless the status is All. Other limit types pass.
            switch (PromoRuleVm.PaymentLimitType)
            {
                // 用券须储值支付
                case PaymentLimitType.SelfPay when memberPayStatus == MemberPayStatus.None:
                    NotUseReason = "含储值支付才能使用";
                    return false;
                // 用券须仅使用储值支付
                case PaymentLimitType.OnlyOrderPay when memberPayStatus != MemberPayStatus.All:
                    NotUseReason = "仅储值支付才能使用";
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 计算当前券命中的菜品优惠明细，并写入 <see cref="PromoState.PromoItemMaps"/> 与 <see cref="PromoState.ProductPromoMaps"/>。
    /// </summary>
    internal override void Apply(PromoContext promoContext, PromoState promoState)
    {
        if (!CheckScopeIsOk)
        {
            return;
        }
        var orderItems = promoContext.OrderItems;
        var productPromoMaps = promoState.ProductPromoMaps;
        var promoItemMaps = promoState.PromoItemMaps;
        var itemAppliedAmount = promoState.ItemAppliedAmount;
        // Works on the live order items and state dictionaries, unlike the trial in CanApply,
        // which uses a copy of the items.
        if (!FindBestProduct(orderItems, productPromoMaps, promoItemMaps, itemAppliedAmount, out var promoItems))
        {
            return;
        }

        // promoState.PromoItemMaps 是“优惠 -> 命中的菜品优惠明细”映射。
        if (!promoItemMaps.ContainsKey(this))
        {
            promoItemMaps[this] = new List<ItemPromoVModel>();
        }
        promoItemMaps[this].AddRange(promoItems);

        // ProductPromoMaps 是反向索引：菜品 Id -> 命中它的优惠列表。
        foreach (var item in promoItems)
        {
            if (!productPromoMaps.TryGetValue(item.Id, out var products))
            {
                products = new List<PromoBaseVModel>();
                productPromoMaps[item.Id] = products;
            }

            // The coupon is added once per detail entry, so several entries with the same Id add
            // it to that dish's list several times.
            products.Add(this);
        }
    }
    /// <summary>
    /// 用于在同一个试算上下文里选出最优菜品
    /// </summary>
    private bool FindBestProduct(List<OrderItemData> orderItems,
       Dictionary<long, List<PromoBaseVModel>> productPromoMaps,
       Dictionary<PromoBaseVModel, List<ItemPromoVModel>> promoItemMaps,
       Dictionary<long, decimal> itemAppliedAmount,
       out List<ItemPromoVModel> itemPromos)
    {
        // Assigned before any check, so the out list is never null, even when the method returns
        // false.
        itemPromos = new List<ItemPromoVModel>();
        // Counts coupons of the same GroupId already in this state on top of DayUseCount; e.g.
        // limit 2, DayUseCount 1, one same-group coupon applied gives 2 ≥ 2, so it is rejected.
        if (PromoRuleVm.IsDayLimitMaxNum
            && DayUseCount + promoItemMaps.Keys.Where(t => t is BaseCouponVModel bvm && bvm.GroupId == GroupId).Count() >=
            PromoRuleVm.DayLimitMaxNum)
        {
            NotUseReason = "已超过每天每人使用张数限制";
            return false;
        }

        if (PromoRuleVm.IsOrderLimitMaxNum && promoItemMaps.Keys.Where(t => t is BaseCouponVModel bvm && bvm.GroupId == GroupId).Count() >=
            PromoRuleVm.OrderLimitMaxNum)
        {
            NotUseReason = "已超过每单使用张数限制";
            return false;
        }
        var firstItems = Array.Empty<OrderItemData>().AsEnumerable();
        var dishIs = DishConfigs;
        // Only Dish and DishType entries are used here; dishes match on an "ItemId_SpecId" key and
        // types match on ItemTypeId.
        var includeDishIds = dishIs.Where(t => t.Type == DishDataType.Dish).Select(t => $"{t.ItemId}_{t.SpecId}").ToHashSet();
        var includeTypeIds = dishIs.Where(t => t.Type == DishDataType.DishType).Select(t => t.ItemId).ToList();
        // Candidates are plain dish lines that are not package children and need no weight
        // confirmation.
        firstItems = orderItems.Where(t => t.ItemType == OrderDishItemType.Dish && t.PackageFlag != OrderDishPackageFlag.Child && t.ConfirmWeightStatus == OrderDishConfirmWeightType.NotNeedConfirmWeight)
            .Where(t => includeDishIds.Contains($"{t.ItemId}_{t.SpecId}") || includeTypeIds.Contains(t.ItemTypeId));
        if (!firstItems.Any())
        {
            NotUseReason = "没有适用菜品";
            return false;
        }

        // 按菜品单价排序，以便判断这一张券会使用哪些菜品
        if (PromoRuleVm.DiscountGoodType == DiscountGoodType.Desc)
        {
            // Any other DiscountGoodType keeps the order-item order.
            firstItems = firstItems.OrderByDescending(t => t.ItemOriginPrice);
        }
        else
            if (PromoRuleVm.DiscountGoodType == DiscountGoodType.Asc)
        {
            firstItems = firstItems.OrderBy(t => t.ItemOriginPrice);
        }
        // 排除已命中互斥优惠的菜品
        var canUseItems = new List<OrderItemData>();
        foreach (var item in firstItems)
        {
            // A conflicting line is skipped, and NotUseReason keeps the message for the last
            // conflict found.
            if (productPromoMaps.TryGetValue(item.Id, out var promos) && !CanApplyRule(promos, out var mutexPromo))
            {
                NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{mutexPromo.Name}]";
            }
            else
            {
                canUseItems.Add(item);
            }
        }
        if (canUseItems.Count == 0)
        {
            // Keeps a conflict message set in the loop instead of replacing it with the generic
            // one.
            if (string.IsNullOrWhiteSpace(NotUseReason))
            {
                NotUseReason = "没有适用菜品";
            }
            return false;
        }

        // A single coupon uses 1. With several, the count is the smaller of UnusedNum and
        // CurrentUsedNum, and it is written back to CurrentUsedNum. A result of 0 or below is
        // forced to 1.
        var useNum = 1;
        if (TotalNum > 1)
        {
            useNum = Math.Min(UnusedNum, CurrentUsedNum);
            CurrentUsedNum = useNum;
        }
        if (useNum <= 0)
        {
            useNum = 1;
        }
        var maxNum = 0;
        // Origin amounts of all lines except package main lines form the threshold base.
        var itemAmount = orderItems.Where(t => t.PackageFlag != OrderDishPackageFlag.Main).Sum(t => t.ItemOriginAmount);
        // 订单满额券
        if (PromoRuleVm.PreferentialType == CouponPreferentialType.OrderSatisfy)
        {
            // Passing the threshold once allows as many uses as the usable lines' total quantity,
            // with each ItemNum truncated to int.
            var orderAmountCons = PromoRuleVm.SatisfyAmount;
            if (itemAmount >= orderAmountCons)
            {
                foreach (var item in canUseItems)
                {
                    maxNum += (int)item.ItemNum;
                }
            }
        }
        else
            if (PromoRuleVm.PreferentialType == CouponPreferentialType.AmountSatisfy)
        {
            // One use per full SatisfyAmount; e.g. 250 against 100 leaves 150, then 50, so maxNum
            // is 2. A SatisfyAmount of 0 gives exactly 1, because the loop condition ends it.
            var amountCons = PromoRuleVm.SatisfyAmount;
            var remaindAmount = itemAmount;
            do
            {
                if (remaindAmount < amountCons)
                {
                    break;
                }
                maxNum++;
                remaindAmount -= amountCons;
                if (remaindAmount <= 0)
                {
                    break;
                }
            } while (amountCons > 0);
        }
        else
            {
            // With no threshold, the limit is the usable lines' total quantity.
            foreach (var item in canUseItems)
            {
                maxNum += (int)item.ItemNum;
            }
        }
        if (maxNum == 0)
        {
            NotUseReason = "未达到使用门槛";
            return false;
        }

        var realUseNum = 0;
        // Uses are capped by both the threshold-derived maximum and the coupon count.
        var useCount = Math.Min(maxNum, useNum);
        foreach (var productItem in canUseItems)
        {
            if (useCount <= 0)
            {
                break;
            }

            var usedNum = HasDeductionNum(promoItemMaps, productItem);
            // Subtracts the quantity HasDeductionNum reports for this line from the quantity this
            // line can still give.
            var curCanDeduction = (int)Math.Min(useCount, productItem.ItemNum - usedNum);
            if (curCanDeduction <= 0)
            {
                continue;
            }

            var allSubItems = new List<OrderItemData>();
            OrderModel.GetItemAllSubItems(allSubItems, productItem, false, false);
            var isPack = productItem.PackageFlag == OrderDishPackageFlag.Main;
            // Package main lines are dropped from the collected items, and feeding lines are
            // dropped unless IsHaveFeedingDish is set.
            var println = allSubItems
            .Where(t => t.PackageFlag != OrderDishPackageFlag.Main);
            if (!PromoRuleVm.IsHaveFeedingDish)
            {
                println = println.Where(t => t.ItemType != OrderDishItemType.Feeding);
            }
            var originItemAmount = println.Sum(t => t.ItemOriginAmount);
            // 已优惠金额
            var currentAmount = println.Sum(t => itemAppliedAmount.GetValueOrDefault(t.Id));
            // 优惠金额
            var calculateAmount = LogicCommonUtil.ToFixed((originItemAmount - currentAmount) * ((decimal)curCanDeduction / (productItem.ItemNum - usedNum)), 2);
            if (calculateAmount <= 0)
            {
                continue;
            }
            if (println.Any())
            {
                // The fraction of the remaining amount taken, e.g. 25/50 = 0.5, which
                // ItemCalcPromoAmount spreads over the filtered lines.
                var rate = calculateAmount / (originItemAmount - currentAmount);
                // 按比例生成菜品优惠明细
                itemPromos.AddRange(ItemCalcPromoAmount(rate, itemAppliedAmount, calculateAmount,
                    curCanDeduction, println));
                if (isPack)
                {
                    // For a package main line, NotShareDirectlyToItem also gets the main line with
                    // the same amount and quantity.
                    PromoBaseVModel.NotShareDirectlyToItem(new List<OrderItemData>() { productItem }, calculateAmount, itemPromos,
                        itemAppliedAmount, curCanDeduction);
                }
            }
            // Lines are used in the sorted order until the allowed uses run out.
            useCount -= curCanDeduction;
            realUseNum += curCanDeduction;
            if (useCount <= 0)
            {
                break;
            }
        }
        // Set before the final check, so it is updated even when the method then returns false.
        RealUsedNum = realUseNum;
        // Null detail entries do not count as a hit.
        if (!itemPromos.Any(t => t != null))
        {
            NotUseReason = "没有适用菜品";
            return false;
        }

        NotUseReason = string.Empty;
        return true;
    }
    public override bool CanApply(PromoContext context, PromoState state)
    {
        var order = context.Order;
        var orderItems = context.OrderItems;
        var productPromoMaps = state.ProductPromoMaps;
        var promoItemMaps = state.PromoItemMaps;
        var cardInfo = context.CardInfo;
        var memberPayStatus = context.MemberPayStatus;
        var holidays = context.Holidays;
        if (!CanApplyByScope(order, memberPayStatus, cardInfo, holidays))
        {
            return false;
        }
        var itemAppliedAmount = state.ItemAppliedAmount;

        // 复制菜品列表后试算，只验证能否命中，不把结果写入状态；写入在 CalculateMakePromoItems 中完成。
        if (!FindBestProduct(ObjectCopyUtil.DeepCloneByEmit(orderItems.ToList()), productPromoMaps, promoItemMaps,
                itemAppliedAmount, out _))
        {
            return false;
        }
        NotUseReason = string.Empty;
        return true;
    }
}
