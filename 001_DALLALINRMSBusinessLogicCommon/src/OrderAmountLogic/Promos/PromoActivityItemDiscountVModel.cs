/*
 * Computes a single-dish discount for an order. Scope checks gate it first: holidays, time window,
 * channel, table, member card and payment method. Matching dish lines then get a per-dish
 * discount, capped by per-order and per-dish purchase limits. CanApplyByScope, or CanApply with a
 * context, must run before Apply, because Apply reads the CheckScopeIsOk flag they store.
 * TryCalculatePromoItems does the shared work: CanApply runs it and discards the result, while
 * Apply runs it again and writes the lines into the state's PromoItemMaps and ProductPromoMaps,
 * where later promotions look for conflicts.
 */
using Mapster;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    /// <summary>
    /// 单品折扣活动
    /// </summary>
    [GenerateMapper]
    public class PromoActivityItemDiscountVModel : PromoBaseActivityVModel<DishDiscountRewardConfig, DishDiscountScopeRuleConfig>
    {
        public override PromotionCode PromoCode => PromotionCode.ACTIVITE_SINGLE_DISCOUNT;

        /// <summary>
        /// Outside dine-in the promotion is always applied automatically; for dine-in only when the
        /// scope config sets IsPosAutoUse.
        /// </summary>
        public override bool IsAutoUse(ChannelType channelType) => channelType != ChannelType.DineIn || ScopeConfig.IsPosAutoUse;

        /// <summary>
        /// Unknown share types fall back to Shared, the same result as ShareExcludeType.Share.
        /// </summary>
        public override PromoRelationType MemberPromoRelationType => RewardConfig.MemberActivityShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.Share => PromoRelationType.Shared,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            _ => PromoRelationType.Shared,
        };

        /// <summary>
        /// Same mapping as MemberPromoRelationType, but driven by the coupon share setting.
        /// </summary>
        public override PromoRelationType CouponPromoRelationType => RewardConfig.CouponShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.Share => PromoRelationType.Shared,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            _ => PromoRelationType.Shared,
        };

        internal override void Apply(PromoContext context, PromoState state)
        {
            base.Apply(context, state);
            // CheckScopeIsOk holds the value stored by the last CanApplyByScope call; without that
            // earlier call nothing is applied here.
            if (!CheckScopeIsOk)
                return;

            var orderItems = context.OrderItems;
            var productPromoMaps = state.ProductPromoMaps;
            var promoItemMaps = state.PromoItemMaps;
            var itemAppliedAmount = state.ItemAppliedAmount;

            // Recomputes against the state passed in, so the lines reflect applied amounts and
            // promotion maps as they are at this moment rather than when CanApply ran.
            if (TryCalculatePromoItems(orderItems, productPromoMaps, itemAppliedAmount, state, out var promoItems))
            {
                if (!promoItemMaps.ContainsKey(this))
                    promoItemMaps[this] = new List<ItemPromoVModel>();

                foreach (var data in promoItems)
                {
                    // Ids in promoItems are taken from orderItems, so First always finds a match.
                    var item = orderItems.First(m => m.Id == data.orderItemId);
                    decimal applyNum = data.totalDiscountItemNum;
                    decimal promoAmount = data.totalDiscountAmount;

                    // ItemAmount is the line's original amount minus what earlier promotions have
                    // already taken off it, per itemAppliedAmount.
                    var promoItem = new ItemPromoVModel
                    {
                        Id = item.Id,
                        ItemId = item.ItemId,
                        ItemType = item.ItemType,
                        Name = item.ItemName,
                        Num = applyNum,
                        ParentId = item.ParentItemId,
                        PromoAmount = promoAmount,
                        PromoValue = data.promoValue,
                        ItemProperty = item.DishProperty,
                        ItemAmount = item.ItemOriginAmount - itemAppliedAmount.GetValueOrDefault(item.Id, 0.00m),
                    };

                    List<ItemPromoVModel> promoItemGroup = [promoItem];
                    // For a package main line the discount is spread to its child lines; the ratio
                    // passed is promoAmount over the main line's original amount, e.g. 2 off a 30
                    // package gives about 0.0667, together with the total promo and the discounted
                    // count.
                    if (item.PackageFlag == OrderDishPackageFlag.Main)
                    {
                        OrderModel.GetItemAllSubItems(new List<OrderItemData>(), item, false, false);

                        var packageChildItems = PromoBaseVModel.ItemCalcPromoAmount(promoAmount / item.ItemOriginAmount, itemAppliedAmount, promoAmount, applyNum, item.PackageChildItems);
                        promoItemGroup.AddRange(packageChildItems);
                    }

                    // Main and child entries are recorded together under this promotion, and each
                    // line id is linked back to this promotion in productPromoMaps so that later
                    // CanApplyRule checks by other promotions see it.
                    promoItemMaps[this].AddRange(promoItemGroup);
                    foreach (var promoItemGroupItem in promoItemGroup)
                    {
                        if (!productPromoMaps.TryGetValue(promoItemGroupItem.Id, out var productPromoGroup))
                        {
                            productPromoGroup = new List<PromoBaseVModel>();
                            productPromoMaps[promoItemGroupItem.Id] = productPromoGroup;
                        }
                        productPromoGroup.Add(this);
                    }
                }
            }
        }

        /// <summary>
        /// Picks eligible dish lines, drops those whose existing promotions conflict, and sizes
        /// each line's discounted count and amount under the limits; returns false with
        /// NotUseReason set when nothing is left. Each tuple holds the order line id, the count
        /// discounted, the configured PromoValue and the discount amount.
        /// </summary>
        private bool TryCalculatePromoItems(
            List<OrderItemData> orderItems,
            Dictionary<long, List<PromoBaseVModel>> productPromoMaps,
            Dictionary<long, decimal> itemAppliedAmount,
            PromoState state,
            out List<(long orderItemId, decimal totalDiscountItemNum, decimal promoValue, decimal totalDiscountAmount)> totalPromoItems)
        {
            totalPromoItems = new List<(long orderItemId, decimal totalDiscountItemNum, decimal promoValue, decimal totalDiscountAmount)>();
            IEnumerable<OrderItemData> applyItems = Array.Empty<OrderItemData>();

            applyItems = orderItems.Where(IsApplyOrderItem);
            if (!applyItems.Any())
            {
                NotUseReason = "没有适用菜品";
                return false;
            }

            // Order decides which lines get a limited quota: Asc handles the cheapest unit price
            // first, Desc the most expensive, and any other setting keeps order-line order.
            if (RewardConfig.DiscountGoodType == DiscountGoodType.Asc)
                applyItems = applyItems.OrderBy(it => it.ItemOriginPrice);
            else if (RewardConfig.DiscountGoodType == DiscountGoodType.Desc)
                applyItems = applyItems.OrderByDescending(it => it.ItemOriginPrice);

            var nonMutexItems = new List<OrderItemData>();
            foreach (var item in applyItems)
            {
                // A line is skipped only when it already carries promotions and CanApplyRule
                // rejects them; the conflicting promotion's name becomes the reason.
                if (productPromoMaps.TryGetValue(item.Id, out var productPromoGroup) && !CanApplyRule(productPromoGroup, out var conflictProPromo))
                {
                    NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{conflictProPromo.Name}]";
                    continue;
                }
                nonMutexItems.Add(item);
            }

            if (nonMutexItems.Count == 0)
            {
                // Keeps the conflict reason from the loop above when every line was blocked.
                if (string.IsNullOrWhiteSpace(NotUseReason))
                    NotUseReason = "没有适用菜品";
                return false;
            }

            var totalAppliedNum = 0.00m;
            // Zero means no order-wide limit.
            decimal purchaseLimitNum = (RewardConfig.IsOrderPurchaseLimit ? RewardConfig.OrderPurchaseLimitNum : 0.00m) * 1.000m;
            var appliedDishAmounts = new Dictionary<long, decimal>();
            foreach (var item in nonMutexItems)
            {
                var applyRule = DishConfigs?.Where(it => it.DataId == item.ItemId && it.SpecId == item.SpecId)?.FirstOrDefault();

                // Large value standing for unlimited when no order limit is set.
                decimal orderRestToAppliedNum = 99999999;
                if (purchaseLimitNum > 0.00m)
                {
                    orderRestToAppliedNum = purchaseLimitNum - totalAppliedNum;
                    orderRestToAppliedNum = Math.Max(orderRestToAppliedNum, 0.00m);
                }

                var purchaseLimitArea = RewardConfig.IsDishPurchaseLimit ? RewardConfig.DishPurchaseLimitNum : 0;
                decimal restToAppliedNumOfProduct = 99999999;
                // Per-dish limits count by ItemId across all order lines of the same dish, so two
                // lines of one dish share one quota; when the order quota is used up this is
                // skipped, since the count below ends at zero anyway.
                if (orderRestToAppliedNum > 0.00m && purchaseLimitArea > 0)
                {
                    appliedDishAmounts.TryGetValue(item.ItemId, out var orderAppliedNum);
                    restToAppliedNumOfProduct = purchaseLimitArea - orderAppliedNum;
                    restToAppliedNumOfProduct = Math.Max(restToAppliedNumOfProduct, 0.00m);
                }

                var itemAllAppliedNum = state?.GetAppliedNum(item.Id) ?? 0.00m;
                // Example: a line of 3 with 1 already used by other promotions leaves 2; an order
                // limit of 5 with 4 used caps it at 1, and a dish limit of 2 with none used keeps
                // it at 1.
                var totalAppliedNumOfProduct = Math.Min(Math.Max(item.ItemNum - itemAllAppliedNum, 0.00m), orderRestToAppliedNum);
                totalAppliedNumOfProduct = Math.Min(totalAppliedNumOfProduct, restToAppliedNumOfProduct);
                if (totalAppliedNumOfProduct <= 0.00m)
                {
                    NotUseReason = "没有适用菜品";
                    continue;
                }

                var originAmount = item.ItemOriginAmount - itemAppliedAmount.GetValueOrDefault(item.Id);
                // PromoValue times 0.1 is the share still paid, so the saving is the rest of the
                // remaining amount, prorated by count. Example: 30 remaining over 3 units,
                // PromoValue 8, 1 unit discounted gives 1 × (30 − 24) / 3 = 2.00.
                var totalDiscountAmount = (totalAppliedNumOfProduct * (originAmount - applyRule.Setting.PromoValue * 0.1m * originAmount) / item.ItemNum).ToFixed(2);
                // A non-positive discount, such as from PromoValue 10 or more, skips the line
                // without using any quota.
                if (totalDiscountAmount <= 0.00m)
                    continue;

                if (appliedDishAmounts.TryGetValue(item.ItemId, out var appliedNum))
                    appliedDishAmounts[item.ItemId] = appliedNum + totalAppliedNumOfProduct;
                else
                    appliedDishAmounts[item.ItemId] = totalAppliedNumOfProduct;

                // Counts toward the order limit only once the line yields a discount.
                totalAppliedNum += totalAppliedNumOfProduct;
                totalPromoItems.Add(new(item.Id, totalAppliedNumOfProduct, applyRule.Setting.PromoValue, totalDiscountAmount));
            }

            if (totalPromoItems.Count == 0)
            {
                NotUseReason = "没有适用菜品";
                return false;
            }

            // Success clears any reason left behind by skipped lines.
            NotUseReason = string.Empty;
            return true;
        }

        /// <summary>
        /// Once the scope check has passed, package child lines and Cooking lines are accepted;
        /// other product lines need a dish config with the same ItemId and SpecId, and any item
        /// that is not OrderItemData is refused.
        /// </summary>
        public override bool CanApply(OrderData order, IOrderItem item)
        {
            if (!CheckScopeIsOk)
                return false;

            if (item is OrderItemData productItem)
            {
                if (productItem.PackageFlag == Enums.OrderDishPackageFlag.Child || productItem.ItemType == Enums.OrderDishItemType.Cooking)
                    return true;

                if (!(DishConfigs?.Any(it => it.DataId == productItem.ItemId && it.SpecId == productItem.SpecId) ?? false))
                {
                    NotUseReason = "没有适用菜品";
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the scope result in CheckScopeIsOk, which Apply and CanApply(OrderData,
        /// IOrderItem) read.
        /// </summary>
        public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            CheckScopeIsOk = CouldUseByScope(order, memberPayStatus, cardInfo, holidays);
            return CheckScopeIsOk;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure sets NotUseReason: holiday exclusion,
        /// time window, missing scope config, channel, excluded table floor, member type, then
        /// payment method.
        /// </summary>
        private bool CouldUseByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            var fethchTime = FetchTime;
            if (TimeConfig.IsDisableStatutoryHoliday && holidays.Exists(d => d.Date == fethchTime.Date))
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
                // A null channel list allows every channel.
                if (ScopeConfig.Channels?.Contains(order.ChannelType) == false)
                {
                    NotUseReason = "当前渠道不可用";
                    return false;
                }

                if (ScopeConfig.ExcludeOrgFloors?.Exists(m => m.OrgId == order.OrgId && m.FloorId == order.FloorId) ?? false)
                {
                    NotUseReason = "当前桌台不可用";
                    return false;
                }

                if (ScopeConfig.ApplyUserType == Enums.MemberActivity.ApplyUserType.AllMember)
                {
                    if (cardInfo == null)
                    {
                        NotUseReason = "非会员不可用";
                        return false;
                    }
                }
                else if (ScopeConfig.ApplyUserType == Enums.MemberActivity.ApplyUserType.PartMember)
                {
                    if (cardInfo == null)
                    {
                        NotUseReason = "非会员不可用";
                        return false;
                    }

                    // Part-member scope needs the card type listed; when that card type is not
                    // marked IsAll, the card level must be listed too, and a null level list lets
                    // any level through.
                    if (ScopeConfig.CardTypes.TrueForAll(m => m.CardTypeId != cardInfo.CardTypeId))
                    {
                        NotUseReason = "当前卡类型不适用";
                        return false;
                    }

                    var actCardType = ScopeConfig.CardTypes.FirstOrDefault(m => m.CardTypeId == cardInfo.CardTypeId);
                    if (!actCardType.IsAll)
                    {
                        if (actCardType?.CardLevels?.TrueForAll(m => m != cardInfo.LevelId) ?? false)
                        {
                            NotUseReason = "当前卡等级不适用";
                            return false;
                        }
                    }
                }
                else if (ScopeConfig.ApplyUserType == Enums.MemberActivity.ApplyUserType.Nonmember)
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

            // Without a reward config no payment restriction applies.
            if (RewardConfig != null)
            {
                // SelfPay needs some stored-value payment, any status but None; OnlyOrderPay needs
                // the status All.
                if (RewardConfig.PaymentLimitType == PaymentLimitType.SelfPay)
                {
                    if (memberPayStatus == MemberPayStatus.None)
                    {
                        NotUseReason = "含储值支付才能使用";
                        return false;
                    }
                }
                else if (RewardConfig.PaymentLimitType == PaymentLimitType.OnlyOrderPay)
                {
                    if (memberPayStatus != MemberPayStatus.All)
                    {
                        NotUseReason = "仅储值支付才能使用";
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Full eligibility check: scope first, then a trial run of the item calculation on a copy
        /// of the item list, discarding the computed lines.
        /// </summary>
        public override bool CanApply(PromoContext context, PromoState state)
        {
            var order = context.Order;
            var orderItems = context.OrderItems;
            var productPromoMaps = state.ProductPromoMaps;
            var cardInfo = context.CardInfo;
            var memberPayStatus = context.MemberPayStatus;
            var holidays = context.Holidays;

            if (!CanApplyByScope(order, memberPayStatus, cardInfo, holidays))
                return false;

            var itemAppliedAmount = state.ItemAppliedAmount;
            if (!TryCalculatePromoItems(orderItems.ToList(), productPromoMaps, itemAppliedAmount, state, out _))
                return false;

            NotUseReason = string.Empty;
            return true;
        }

        /// <summary>
        /// Only plain dishes outside packages qualify; package children get their share through the
        /// main line in Apply.
        /// </summary>
        private bool IsApplyOrderItem(OrderItemData item)
        {
            return item.ItemType == OrderDishItemType.Dish &&
                item.PackageFlag != OrderDishPackageFlag.Child &&
                DishConfigs.Any(m => (m.DataId == item.ItemId && m.SpecId == item.SpecId));
        }
    }
}
