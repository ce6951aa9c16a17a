/*
 * Implements a whole-order discount promotion. It tags each qualifying dish line with the
 * configured discount rate and spreads that rate over the line's sub-items. CanApply(context,
 * state) or CanApplyByScope must run first: they check time, holiday, channel, floor, membership
 * and payment rules, then store the outcome in CheckScopeIsOk, which Apply and the per-item
 * CanApply read. TryCalculate picks dish lines from the include or exclude lists and drops any
 * line blocked by a mutually exclusive promotion already recorded in PromoState. Apply turns the
 * picked lines into ItemPromoVModel entries and writes them, plus item-to-promotion links, into
 * the shared state maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mapster;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

/// <summary>
/// 整单优惠
/// </summary>
[GenerateMapper]
public class PromoActivityOrderDiscountVModel
    : PromoBaseActivityVModel<OrderDiscountRewardConfig, OrderDiscountScopeRuleConfig>
{
    public override PromotionCode PromoCode => PromotionCode.ACTIVITE_WHOLE_DISCOUNT;

    /// <summary>
    /// 是否自动使用（非堂食渠道，或配置了POS自动使用时自动使用）
    /// </summary>
    public override bool IsAutoUse(ChannelType channelType)
    {
        // Non-dine-in channels always auto-apply. Dine-in auto-applies only when IsPosAutoUse is
        // set, so DineIn with IsPosAutoUse false returns false.
        return channelType != ChannelType.DineIn || ScopeConfig.IsPosAutoUse;
    }

    /// <summary>
    /// 会员优惠方式类型
    /// </summary>
    public override PromoRelationType MemberPromoRelationType =>
        RewardConfig.MemberActivityShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.Share         => PromoRelationType.Shared,
            ShareExcludeType.NoShare       => PromoRelationType.Mutex,
            _                              => PromoRelationType.Shared,
        };

    /// <summary>
    /// 优惠券优惠方式类型
    /// </summary>
    public override PromoRelationType CouponPromoRelationType =>
        RewardConfig.CouponShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.Share         => PromoRelationType.Shared,
            ShareExcludeType.NoShare       => PromoRelationType.Mutex,
            _                              => PromoRelationType.Shared,
        };

    /// <summary>
    /// Writes this promotion's effect into the shared state. It relies on CheckScopeIsOk having
    /// been set by an earlier CanApplyByScope call.
    /// </summary>
    internal override void Apply(
        PromoContext context, PromoState state)
    {
        base.Apply(context, state);

        // When the flag from the last scope evaluation is false, nothing is added to the state
        // maps.
        if (!CheckScopeIsOk)
            return;

        var orderItems = context.OrderItems;
        var productPromoMaps = state.ProductPromoMaps;
        var promoItemMaps = state.PromoItemMaps;
        var appliedAmounts = state.ItemAppliedAmount;

        // Item selection is recomputed against the current state, so promotions recorded earlier
        // in the same pass can block lines through the mutex check.
        if (TryCalculate(orderItems, productPromoMaps, appliedAmounts, out var totalPromoItems))
        {
            // Maps
            if (!promoItemMaps.ContainsKey(this))
                promoItemMaps[this] = new List<ItemPromoVModel>();

            foreach (var data in totalPromoItems)
            {
                // The id came from a line in orderItems, so a matching line exists for First to
                // return.
                var item = orderItems.First(a => a.Id == data.Item1);
                var baseAmount = data.Item2;
                var children = new List<OrderItemData>();
                OrderModel.GetItemAllSubItems(children, item, false, false);

                // Rows flagged as package Main are dropped, so only the gathered non-main rows
                // become discount targets.
                var targetItems = children
                    .Where(a => a.PackageFlag != OrderDishPackageFlag.Main);

                // Feeding rows share in the discount only when the reward config includes feeding
                // dishes.
                if (!RewardConfig.IsHaveFeedingDish)
                {
                    targetItems = targetItems.Where(a =>
                        a.ItemType != OrderDishItemType.Feeding);
                }

                // baseAmount is the discount rate that TryCalculate paired with this line. The
                // resulting items are appended under this promotion in promoItemMaps.
                var promoItems = ItemCalcPromoValue(
                    item, appliedAmounts, targetItems, baseAmount, 0);
                promoItemMaps[this].AddRange(promoItems);

                foreach (var promoItem in promoItems)
                {
                    // The per-item promotion list is created on first use. Later promotions
                    // consult these lists in TryCalculate through CanApplyRule.
                    if (!productPromoMaps.TryGetValue(
                        promoItem.Id, out var promos))
                    {
                        promos = new List<PromoBaseVModel>();
                        productPromoMaps[promoItem.Id] = promos;
                    }

                    promos.Add(this);
                }
            }
        }
    }

    /// <summary>
    /// Selects the dish lines this promotion may touch and pairs each with RewardConfig.Discount.
    /// On failure it leaves a reason in NotUseReason and returns false; on success it clears the
    /// reason.
    /// </summary>
    private bool TryCalculate(
        List<OrderItemData> orderItems,
        Dictionary<long, List<PromoBaseVModel>> productPromoMaps,
        Dictionary<long, decimal> itemAppliedAmount,
        out List<(long, decimal)> totalPromoItems)
    {
        totalPromoItems = new List<(long, decimal)>();

        IEnumerable<OrderItemData> productItems = Array.Empty<OrderItemData>();

        var dishConfigs = DishConfigs;

        if (RewardConfig.IsAllDish)
        {
            // Dishes are keyed as "DataId_SpecId", so each spec of a dish is matched on its own:
            // DataId 12 with SpecId 3 becomes "12_3".
            var excludeDishIds = dishConfigs
                .Where(a => a.DataType == (int)DishDataType.ExcludeDish)
                .Select(a => $"{a.DataId}_{a.SpecId}")
                .ToHashSet();

            var excludeTypeIds = dishConfigs
                .Where(a => a.DataType == (int)DishDataType.ExcludeDishType)
                .Select(a => a.DataId)
                .ToList();

            // In all-dish mode, every Dish line that is not a package child qualifies unless its
            // spec key or its ItemTypeId is excluded.
            productItems = orderItems
                .Where(a =>
                    a.ItemType == OrderDishItemType.Dish
                    && a.PackageFlag != OrderDishPackageFlag.Child)
                .Where(a =>
                    !excludeDishIds.Contains($"{a.ItemId}_{a.SpecId}")
                    && !excludeTypeIds.Contains(a.ItemTypeId));
        }
        else
        {
            // In include mode, a Dish line qualifies when either its spec key or its ItemTypeId is
            // listed.
            var includeDishIds = dishConfigs
                .Where(a => a.DataType == (int)DishDataType.Dish)
                .Select(a => $"{a.DataId}_{a.SpecId}")
                .ToHashSet();

            var includeTypeIds = dishConfigs
                .Where(a => a.DataType == (int)DishDataType.DishType)
                .Select(a => a.DataId)
                .ToList();

            productItems = orderItems
                .Where(a =>
                    a.ItemType == OrderDishItemType.Dish
                    && a.PackageFlag != OrderDishPackageFlag.Child)
                .Where(a =>
                    includeDishIds.Contains($"{a.ItemId}_{a.SpecId}")
                    || includeTypeIds.Contains(a.ItemTypeId));
        }

        // Any runs the deferred query; an empty match reports that no dish applies.
        if (!productItems.Any())
        {
            NotUseReason = "没有适用菜品";
            return false;
        }

        var applyItems = new List<OrderItemData>();

        foreach (var item in productItems)
        {
            // Lines with no recorded promotion are accepted at once. Others are accepted only if
            // CanApplyRule allows this promotion alongside them. Each rejection overwrites the
            // reason, so the last blocking promotion's name is kept.
            if (productPromoMaps.TryGetValue(
                item.Id, out var promos)
                && !CanApplyRule(promos, out var skippedByMutex))
            {
                NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{skippedByMutex.Name}]";
            }
            else
            {
                applyItems.Add(item);
            }
        }

        if (applyItems.Count == 0)
        {
            // A mutex reason set above is preserved; otherwise the generic no-dish reason is used.
            if (string.IsNullOrWhiteSpace(NotUseReason))
            {
                NotUseReason = "没有适用菜品";
            }

            return false;
        }

        foreach (var item in applyItems)
        {
            // Every accepted line gets the same rate, RewardConfig.Discount, keyed by the line's
            // Id.
            totalPromoItems.Add((item.Id, RewardConfig.Discount));
        }

        if (totalPromoItems.Count == 0)
        {
            NotUseReason = "没有适用菜品";
            return false;
        }

        NotUseReason = string.Empty;

        return true;
    }

    /// <summary>
    /// Per-item check: the scope flag must hold, and the item must pass the dish include or exclude
    /// lists.
    /// </summary>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        if (!CheckScopeIsOk)
        {
            return false;
        }

        if (item is OrderItemData productItem)
        {
            // Package child rows and Cooking rows pass without consulting the dish lists.
            if (productItem.PackageFlag == OrderDishPackageFlag.Child
                || productItem.ItemType == OrderDishItemType.Cooking)
            {
                return true;
            }

            var dishConfigs = DishConfigs;

            if (RewardConfig.IsAllDish)
            {
                // && binds tighter than ||, so a config row matches either as an excluded type by
                // ItemTypeExtraVm.SmallDishTypeId or as an excluded dish by ItemId plus SpecId.
                var isFind = dishConfigs.Any(
                    a => a.DataType == (int)DishDataType.ExcludeDishType
                        && a.DataId == productItem.ItemTypeExtraVm
                            .SmallDishTypeId
                    || a.DataType == (int)DishDataType.ExcludeDish
                        && a.DataId == productItem.ItemId
                        && a.SpecId == productItem.SpecId);

                if (isFind)
                {
                    NotUseReason = "没有适用菜品";
                    return false;
                }
            }
            else
            {
                // Same grouping as above, but against the included type and dish rows; an
                // unmatched item is rejected.
                var isFind = dishConfigs.Any(
                    a => a.DataType == (int)DishDataType.DishType
                        && a.DataId == productItem.ItemTypeExtraVm
                            .SmallDishTypeId
                    || a.DataType == (int)DishDataType.Dish
                        && a.DataId == productItem.ItemId
                        && a.SpecId == productItem.SpecId);

                if (!isFind)
                {
                    NotUseReason = "没有适用菜品";
                    return false;
                }
            }

            return true;
        }

        // Items that are not OrderItemData are never accepted.
        return false;
    }

    /// <summary>
    /// Runs the checks in a fixed order, holiday, time window, scope, then payment. The first
    /// failure records its reason and returns false.
    /// </summary>
    private bool ScopeConfigCheck(
        OrderData order,
        MemberPayStatus memberPayStatus,
        CardVModel? cardInfo,
        List<DateTime> holidays)
    {
        var fethchTime = FetchTime;

        // Holidays are compared by date only, so any time on a listed holiday day is rejected when
        // the holiday flag is set.
        if (TimeConfig.IsDisableStatutoryHoliday
            && holidays.Exists(a => a.Date == fethchTime.Date))
        {
            NotUseReason = "不在可用节假日内";
            return false;
        }

        if (!CheckActivityTimeScope(TimeConfig, fethchTime))
        {
            NotUseReason = "不在可用时间范围内";
            return false;
        }

        if (ScopeConfig != null)
        {
            // A null Channels or ExcludeOrgFloors list leaves that check open, because the
            // null-conditional comparison yields false.
            if (ScopeConfig.Channels?.Contains(order.ChannelType) == false)
            {
                NotUseReason = "当前渠道不可用";
                return false;
            }

            if (ScopeConfig.ExcludeOrgFloors?.Exists(
                a => a.OrgId == order.OrgId && a.FloorId == order.FloorId)
                == true)
            {
                NotUseReason = "当前桌台不可用";
                return false;
            }

            // AllMember needs any card, PartMember needs a listed card type and level, and
            // Nonmember needs no card. Any other user type skips membership checks.
            if (ScopeConfig.ApplyUserType == ApplyUserType.AllMember)
            {
                if (cardInfo == null)
                {
                    NotUseReason = "非会员不可用";
                    return false;
                }
            }
            else if (ScopeConfig.ApplyUserType == ApplyUserType.PartMember)
            {
                if (cardInfo == null)
                {
                    NotUseReason = "非会员不可用";
                    return false;
                }

                // TrueForAll is true on an empty list, so an empty CardTypes rejects every member.
                if (ScopeConfig.CardTypes.TrueForAll(
                    a => a.CardTypeId != cardInfo.CardTypeId))
                {
                    NotUseReason = "当前卡类型不适用";
                    return false;
                }

                var data = ScopeConfig.CardTypes.FirstOrDefault(
                    a => a.CardTypeId == cardInfo.CardTypeId);

                // The level check is skipped when the card type allows all levels or CardLevels is
                // null. A card at level 5 against CardLevels [1, 2] is rejected.
                if (data != null
                    && !data.IsAll
                    && (data.CardLevels?.TrueForAll(
                        a => a != cardInfo.LevelId) ?? false))
                {
                    NotUseReason = "当前卡等级不适用";
                    return false;
                }
            }
            else if (ScopeConfig.ApplyUserType == ApplyUserType.Nonmember)
            {
                if (cardInfo != null)
                {
                    NotUseReason = "会员不可用";
                    return false;
                }
            }
        }
        else
        {
            NotUseReason = "未配置使用范围";
            return false;
        }

        if (RewardConfig != null)
        {
            // SelfPay accepts any member payment status except None, while OnlyOrderPay accepts
            // only All.
            if (RewardConfig.PaymentLimitType
                == PaymentLimitType.SelfPay)
            {
                if (memberPayStatus == MemberPayStatus.None)
                {
                    NotUseReason = "含储值支付才能使用";
                    return false;
                }
            }
            else if (RewardConfig.PaymentLimitType
                == PaymentLimitType.OnlyOrderPay
                && memberPayStatus != MemberPayStatus.All)
            {
                NotUseReason = "仅储值支付才能使用";
                return false;
            }
        }

        return true;
    }

    public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel? cardInfo, List<DateTime> holidays)
    {
        // The result is cached in CheckScopeIsOk for Apply and the per-item CanApply.
        CheckScopeIsOk = ScopeConfigCheck(order, memberPayStatus, cardInfo, holidays);
        return CheckScopeIsOk;
    }

    public override bool CanApply(
        PromoContext context, PromoState state)
    {
        // Dry run used before Apply. It first evaluates the scope, which also sets CheckScopeIsOk,
        // and then runs item selection into a local list; TryCalculate itself only reads
        // productPromoMaps.
        var order = context.Order;
        var orderItems = context.OrderItems;
        var productPromoMaps = state.ProductPromoMaps;
        var cardInfo = context.CardInfo;
        var memberPayStatus = context.MemberPayStatus;
        var holidays = context.Holidays;

        if (!CanApplyByScope(
            order, memberPayStatus, cardInfo, holidays))
        {
            return false;
        }

        // 优惠映射
        var appliedAmounts = state.ItemAppliedAmount;

        // 计算可优惠商品
        if (!TryCalculate(
            orderItems.ToList(),
            productPromoMaps,
            appliedAmounts,
            out var totalPromoItems))
        {
            return false;
        }

        NotUseReason = string.Empty;
        return true;
    }
}
