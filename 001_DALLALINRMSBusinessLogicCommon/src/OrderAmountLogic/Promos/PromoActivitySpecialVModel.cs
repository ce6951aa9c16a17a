/*
 * Prices matching dishes at an activity's special price. CanApplyByScope checks the holiday, time
 * window, channel, excluded table, member card and payment rules, and stores the result in
 * CheckScopeIsOk. ApplyPromoToItems then works out, for each eligible item, the quantity under the
 * order-wide and per-dish purchase limits, and the discount: the item's remaining amount minus the
 * special price times that quantity. CanApply runs both steps as a dry run. Apply reruns them and
 * writes the results into PromoState, spreading a package main item's discount over its children.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

using Mapster;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

/// <summary>
/// 活动特价优惠模型
/// </summary>
[GenerateMapper]
public class PromoActivitySpecialVModel : PromoBaseActivityVModel<SpecialPriceRewardConfig, SpecialPriceScopeRuleConfig>
{
    /// <inheritdoc />
    public override PromotionCode PromoCode => PromotionCode.ACTIVITE_SPECIAL_PRICE;

    /// <inheritdoc />
    public override bool IsAutoUse(ChannelType channelType) => channelType != ChannelType.DineIn || this.ScopeConfig.IsPosAutoUse;

    /// <inheritdoc />
    public override PromoRelationType MemberPromoRelationType
    {
        get
        {
            // Maps the member share setting to a relation type. A null RewardConfig, a null share
            // type or an unlisted value all fall back to Shared.
            if (this.RewardConfig?.MemberActivityShareType is { } shareType)
            {
                return shareType switch
                {
                    ShareExcludeType.Superposition => PromoRelationType.Stackable,
                    ShareExcludeType.Share => PromoRelationType.Shared,
                    ShareExcludeType.NoShare => PromoRelationType.Mutex,
                    _ => PromoRelationType.Shared
                };
            }

            return PromoRelationType.Shared;
        }
    }

    /// <inheritdoc />
    public override PromoRelationType CouponPromoRelationType
    {
        get
        {
            // Uses the same mapping as the member relation, but reads the coupon share setting.
            if (this.RewardConfig?.CouponShareType is { } shareType)
            {
                return shareType switch
                {
                    ShareExcludeType.Superposition => PromoRelationType.Stackable,
                    ShareExcludeType.Share => PromoRelationType.Shared,
                    ShareExcludeType.NoShare => PromoRelationType.Mutex,
                    _ => PromoRelationType.Shared
                };
            }

            return PromoRelationType.Shared;
        }
    }

    /// <inheritdoc />
    internal override void Apply(PromoContext context, PromoState state)
    {
        base.Apply(context, state);

        // CheckScopeIsOk is only assigned in CanApplyByScope here, so Apply has no effect unless
        // that scope check has passed for the current order.
        if (!this.CheckScopeIsOk)
        {
            return;
        }

        var orderItems = context.OrderItems;
        var productPromoMaps = state.ProductPromoMaps;
        var promoItemMaps = state.PromoItemMaps;
        var itemAppliedAmount = state.ItemAppliedAmount;

        // The allocation is recomputed against the current state. Each tuple holds the order item
        // Id, the discounted quantity, the special unit price and the discount amount.
        if (this.ApplyPromoToItems(orderItems, productPromoMaps, itemAppliedAmount, state, out var totalPromoItems))
        {
            if (!promoItemMaps.ContainsKey(this))
            {
                promoItemMaps[this] = [];
            }

            foreach (var data in totalPromoItems)
            {
                // Tuple ids come from candidates taken from this same orderItems list, so First
                // finds a match.
                var item = orderItems.First(x => x.Id == data.Item1);
                var num = data.Item2;
                var discount = data.Item4;
                var val = data.Item3;
                var itemPromos = new List<ItemPromoVModel> { new()
                {
                    Id = item.Id,
                    ItemId = item.ItemId,
                    ItemType = item.ItemType,
                    Name = item.ItemName,
                    Num = num,
                    ParentId = item.ParentItemId,
                    PromoAmount = discount,
                    PromoValue = val,
                    ItemProperty = item.DishProperty,
                } };
                // A package main item passes its discount on to its children by ratio. For
                // example, with an origin amount of 100, 20 already applied and a discount of 40,
                // the rate is 40 / 80 = 0.5. If the applied amount equals the origin amount, the
                // decimal division throws DivideByZeroException.
                if (item.PackageFlag == OrderDishPackageFlag.Main)
                {
                    OrderModel.GetItemAllSubItems(new List<OrderItemData>(), item, false, false);
                    var childShareAmount = itemAppliedAmount.GetValueOrDefault(item.Id, 0);
                    var shareRateDenominator = item.ItemOriginAmount - childShareAmount;
                    var shareRate = discount / shareRateDenominator;
                    var shareChildItemPromos = PromoAmountSharer.ShareByRate(shareRate, itemAppliedAmount, discount, num, item.PackageChildItems);
                    itemPromos.AddRange(shareChildItemPromos);
                }

                promoItemMaps[this].AddRange(itemPromos);

                // 将其他商品绑定上活动
                foreach (var itemPromo in itemPromos)
                {
                    // Every resulting promo line, including package children, gets this promotion
                    // added to its item's list. The mutex check in ApplyPromoToItems reads that
                    // list for later promotions.
                    if (!productPromoMaps.TryGetValue(itemPromo.Id, out var mutexGoodsPromoModels))
                    {
                        mutexGoodsPromoModels = [];
                        productPromoMaps[itemPromo.Id] = mutexGoodsPromoModels;
                    }

                    mutexGoodsPromoModels.Add(this);
                }
            }
        }
    }

    private bool ApplyPromoToItems(List<OrderItemData> orderItems, Dictionary<long, List<PromoBaseVModel>> productPromoMaps, Dictionary<long, decimal> itemAppliedAmount, PromoState state, out List<ValueTuple<long, decimal, decimal, decimal>> totalPromoItems)
    {
        // The out list is always non-null, even when the method returns false.
        totalPromoItems = [];

        // An item is eligible when it is a Dish, is not a package child, and has a DishConfigs
        // entry matching both ItemId and SpecId. The query is deferred and is re-evaluated each
        // time it is enumerated.
        var useOrderItems = orderItems.Where(this.IsScopeDishType);

        if (!useOrderItems.Any())
        {
            this.NotUseReason = "没有适用菜品";
            return false;
        }

        // Sorting only matters when there is an order-wide limit. It lets the limited quota go to
        // the cheapest (Asc) or the most expensive (Desc) unit price first. Otherwise order-item
        // order is kept.
        if (this.RewardConfig.IsOrderPurchaseLimit)
        {
            if (this.RewardConfig.DiscountGoodType == DiscountGoodType.Asc)
            {
                useOrderItems = useOrderItems.OrderBy(x => x.ItemOriginPrice);
            }
            else if (this.RewardConfig.DiscountGoodType == DiscountGoodType.Desc)
            {
                useOrderItems = useOrderItems.OrderByDescending(x => x.ItemOriginPrice);
            }
        }

        var candidateItems = new List<OrderItemData>();
        foreach (var item in useOrderItems)
        {
            // An item that already holds a promotion which CanApplyRule rejects is skipped.
            // NotUseReason keeps the name of the last conflicting promotion and survives only if
            // no candidate remains.
            if (productPromoMaps.TryGetValue(item.Id, out var existedPromo) && !this.CanApplyRule(existedPromo, out var compPromo))
            {
                this.NotUseReason = "适用菜品已命中与当前优惠互斥的优惠:[" + compPromo!.Name + "]";
                continue;
            }

            candidateItems.Add(item);
        }

        if (candidateItems.Count == 0)
        {
            if (string.IsNullOrWhiteSpace(this.NotUseReason))
            {
                this.NotUseReason = "没有适用菜品";
            }

            return false;
        }

        var totalNum = 0m;
        // A value of 0 means the order-wide purchase limit is off.
        var maxItemNum = (this.RewardConfig.IsOrderPurchaseLimit ? this.RewardConfig.OrderPurchaseLimitNum : 0) * decimal.One;
        var specItemMaxCount = new Dictionary<long, decimal>();

        foreach (var item in candidateItems)
        {
            var dish = this.DishConfigs.FirstOrDefault(x => x.DataId == item.ItemId && x.SpecId == item.SpecId);
            // 99999999 works as "unlimited" when no limit applies.
            var theMaxItemNum = new decimal(99999999);

            // 整个活动有购买上限，所以看做活动购买上限是否达到
            if (maxItemNum > decimal.Zero)
            {
                // This is the order-wide quota still left. For example, a limit of 5 with 3
                // already used leaves 2, and the result is floored at 0.
                theMaxItemNum = maxItemNum - totalNum;
                theMaxItemNum = Math.Max(theMaxItemNum, decimal.Zero);
            }

            // 是否限购
            var dishMaxNum = this.RewardConfig.IsDishPurchaseLimit ? this.RewardConfig.DishPurchaseLimitNum : 0;

            var specItemCanUseMax = new decimal(99999999);

            // 有全局限购且菜品有限购
            if (theMaxItemNum > decimal.Zero && dishMaxNum > 0)
            {
                // The per-dish count is keyed by ItemId, not SpecId, so all specs of one dish
                // share the dish limit. For example, a limit of 2 with 1 already used leaves 1.
                specItemMaxCount.TryGetValue(item.ItemId, out var alreadyUse);

                specItemCanUseMax = dishMaxNum - alreadyUse;
                specItemCanUseMax = Math.Max(specItemCanUseMax, decimal.Zero);
            }

            // Quantity already taken by other promotions is subtracted. For example, ItemNum 3,
            // applied 1, order quota 5 and dish quota 1 give min(2, 5) = 2, then min(2, 1) = 1.
            var appliedNum = state?.GetAppliedNum(item.Id) ?? decimal.Zero;
            var num = Math.Min(Math.Max(item.ItemNum - appliedNum, decimal.Zero), theMaxItemNum);
            num = Math.Min(num, specItemCanUseMax);

            if (num <= decimal.Zero)
            {
                this.NotUseReason = "没有适用菜品";
                continue;
            }

            // The discount is the item's remaining amount, prorated to num, minus the special
            // price times num. For example, an origin amount of 60 for 3 units, 6 already applied
            // and num 1 give 54 × 1 / 3 = 18, minus a special price of 12, for a discount of 6.
            // dish is non-null because IsScopeDishType required a matching config. Math.Round on
            // decimal rounds midpoints to even.
            var discount = Math.Round(((item.ItemOriginAmount - itemAppliedAmount.GetValueOrDefault(item.Id)) * num / item.ItemNum) - (dish!.Setting.PromoValue * num), 2);

            // 少于等于0的不用特价
            if (discount <= decimal.Zero)
            {
                // Skipped items are counted before the quota counters are updated, so they use no
                // order-wide or per-dish quota.
                continue;
            }

            if (specItemMaxCount.TryGetValue(item.ItemId, out var alreadCount))
            {
                specItemMaxCount[item.ItemId] = alreadCount + num;
            }
            else
            {
                specItemMaxCount[item.ItemId] = num;
            }

            totalNum += num;

            totalPromoItems.Add((item.Id, num, dish!.Setting.PromoValue, discount));
        }

        // A non-empty candidate list can still yield nothing when every quantity is 0 or every
        // discount is 0 or less.
        if (totalPromoItems.Count == 0)
        {
            this.NotUseReason = "没有适用菜品";
            return false;
        }

        // On success the reason is cleared, including any mutex reason set during filtering.
        this.NotUseReason = string.Empty;
        return true;
    }

    /// <inheritdoc />
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        // This item-level check depends on the cached result of CanApplyByScope.
        if (!this.CheckScopeIsOk)
        {
            return false;
        }

        if (item is OrderItemData productItem)
        {
            // Package children and Cooking items always pass here, because eligibility is decided
            // through their parent dish. Any other product item needs a matching dish config.
            if (productItem.PackageFlag == OrderDishPackageFlag.Child || productItem.ItemType == OrderDishItemType.Cooking)
            {
                return true;
            }

            var dish = this.DishConfigs.FirstOrDefault(x => x.DataId == productItem.ItemId && x.SpecId == productItem.SpecId);
            if (dish == null)
            {
                this.NotUseReason = "没有适用菜品";
                return false;
            }

            return true;
        }

        // An item that is not an OrderItemData never qualifies.
        return false;
    }

    /// <inheritdoc />
    public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel? cardInfo, List<DateTime> holidays)
    {
        // The result is cached so that Apply and the item-level CanApply can reuse it without
        // repeating the scope check.
        this.CheckScopeIsOk = this.CanApplyByInternal(order, memberPayStatus, cardInfo, holidays);
        return this.CheckScopeIsOk;
    }

    private bool CanApplyByInternal(OrderData order, MemberPayStatus memberPayStatus, CardVModel? cardInfo, List<DateTime> holidays)
    {
        var fethchTime = this.FetchTime;
        // Only the date parts of FetchTime and each holiday are compared.
        if (this.TimeConfig.IsDisableStatutoryHoliday && holidays.Exists(x => x.Date == fethchTime.Date))
        {
            this.NotUseReason = "不在可用节假日内";
            return false;
        }

        if (!CheckActivityTimeScope(this.TimeConfig, fethchTime))
        {
            this.NotUseReason = "不在可用时间范围内";
            return false;
        }

        if (this.ScopeConfig != null)
        {
            // A null Channels list means no channel restriction, because the comparison is only
            // true when the list exists and lacks the channel. The same applies to a null
            // ExcludeOrgFloors.
            if (this.ScopeConfig.Channels?.Contains(order.ChannelType) == false)
            {
                this.NotUseReason = "当前渠道不可用";
                return false;
            }

            if (this.ScopeConfig.ExcludeOrgFloors?.Exists(x => x.OrgId == order.OrgId && x.FloorId == order.FloorId) ?? false)
            {
                this.NotUseReason = "当前桌台不可用";
                return false;
            }

            // AllMember only needs some card. PartMember also needs the card type to be listed
            // and, unless that type is IsAll, the level to be among its CardLevels.
            if (this.ScopeConfig.ApplyUserType == ApplyUserType.AllMember)
            {
                if (cardInfo == null)
                {
                    this.NotUseReason = "非会员不可用";
                    return false;
                }
            }
            else if (this.ScopeConfig.ApplyUserType == ApplyUserType.PartMember)
            {
                if (cardInfo == null)
                {
                    this.NotUseReason = "非会员不可用";
                    return false;
                }

                if (this.ScopeConfig.CardTypes.TrueForAll(type => type.CardTypeId != cardInfo.CardTypeId))
                {
                    this.NotUseReason = "当前卡类型不适用";
                    return false;
                }

                // This is non-null here, because the TrueForAll check above returned false, so a
                // matching type exists.
                var cardType = this.ScopeConfig.CardTypes.FirstOrDefault(type => type.CardTypeId == cardInfo.CardTypeId);
                if (!cardType.IsAll)
                {
                    // Null CardLevels make the comparison false, so every level passes.
                    if (cardType?.CardLevels?.TrueForAll(id => id != cardInfo.LevelId) == true)
                    {
                        this.NotUseReason = "当前卡等级不适用";
                        return false;
                    }
                }
            }
            else if (this.ScopeConfig.ApplyUserType == ApplyUserType.Nonmember)
            {
                if (cardInfo != null)
                {
                    this.NotUseReason = "会员不可用";
                    return false;
                }
            }
        }
        else
        {
            this.NotUseReason = "未配置使用范围";
            return false;
        }

        // With a null RewardConfig, no payment restriction is checked.
        if (this.RewardConfig != null)
        {
            // SelfPay accepts any payment status except None. OnlyOrderPay accepts only All.
            if (this.RewardConfig.PaymentLimitType == PaymentLimitType.SelfPay)
            {
                if (memberPayStatus == MemberPayStatus.None)
                {
                    this.NotUseReason = "含储值支付才能使用";
                    return false;
                }
            }
            else if (this.RewardConfig.PaymentLimitType == PaymentLimitType.OnlyOrderPay)
            {
                if (memberPayStatus != MemberPayStatus.All)
                {
                    this.NotUseReason = "仅储值支付才能使用";
                    return false;
                }
            }
        }

        return true;
    }

    private bool IsScopeDishType(OrderItemData item) => item.ItemType == OrderDishItemType.Dish && item.PackageFlag != OrderDishPackageFlag.Child && this.DishConfigs.Any(x => x.DataId == item.ItemId && x.SpecId == item.SpecId);

    /// <inheritdoc />
    public override bool CanApply(PromoContext context, PromoState state)
    {
        var order = context.Order;
        var orderItems = context.OrderItems;
        var productPromoMaps = state.ProductPromoMaps;
        var cardInfo = context.CardInfo;
        var memberPayStatus = context.MemberPayStatus;
        var holidays = context.Holidays;
        // This also refreshes CheckScopeIsOk for the later Apply.
        if (!this.CanApplyByScope(order, memberPayStatus, cardInfo, holidays))
        {
            return false;
        }

        var itemAppliedAmount = state.ItemAppliedAmount;
        // This is a dry run. ApplyPromoToItems reads the state maps but only writes NotUseReason
        // and its out list, so the state stays unchanged. ToList copies the items into the List
        // the method signature requires.
        if (!this.ApplyPromoToItems(orderItems.ToList(), productPromoMaps, itemAppliedAmount, state, out _))
        {
            return false;
        }

        this.NotUseReason = string.Empty;
        return true;
    }
}
