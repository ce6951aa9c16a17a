/*
 * Applies a category discount promotion. An order dish whose small category matches a configured
 * entry gets that entry's promo value, unless its dish-and-spec pair is listed as excluded or it
 * already carries a conflicting promotion. CanApplyByScope checks holiday, time, channel, floor,
 * member and payment rules and stores the outcome in CheckScopeIsOk, which Apply and the
 * item-level CanApply read, so it must run first; the context-level CanApply does this.
 * TryCalculateTotalPromoItems serves both that dry run and Apply. Only Apply writes the shared
 * state maps, recording the priced items and tagging each item id with this promotion so later
 * promotions can test for conflicts.
 */
using Mapster;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    [GenerateMapper]
    public class PromoActivityCategoryDiscountVModel : PromoBaseActivityVModel<DishTypeDiscountRewardConfig, DishTypeDiscountScopeRuleConfig>
    {
        public override PromotionCode PromoCode => PromotionCode.ACTIVITE_CATEGORY_DISCOUNT;
        /// <summary>
        /// Every channel other than DineIn applies it automatically; DineIn does so only when the
        /// scope config enables POS auto-use.
        /// </summary>
        public override bool IsAutoUse(ChannelType channelType) => channelType != ChannelType.DineIn || ScopeConfig.IsPosAutoUse;

        /// <summary>
        /// Unknown share types fall back to Shared, here and in the coupon relation below.
        /// </summary>
        public override PromoRelationType MemberPromoRelationType => RewardConfig.MemberActivityShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.Share => PromoRelationType.Shared,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            _ => PromoRelationType.Shared
        };

        public override PromoRelationType CouponPromoRelationType => RewardConfig.CouponShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.Share => PromoRelationType.Shared,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            _ => PromoRelationType.Shared
        };

        /// <summary>
        /// Writes state only when the same matching used by CanApply succeeds; each matched item's
        /// sub-items are priced, added to PromoItemMaps and tagged in ProductPromoMaps.
        /// </summary>
        internal override void Apply(PromoContext context, PromoState state)
        {
            // CheckScopeIsOk is set by CanApplyByScope; if that was never run or it failed,
            // nothing is recorded.
            if (!CheckScopeIsOk) return;
            var items = context.OrderItems;
            var productPromoMaps = state.ProductPromoMaps;
            var promoItemMaps = state.PromoItemMaps;
            var itemAppliedAmount = state.ItemAppliedAmount;

            if (
                TryCalculateTotalPromoItems(items, productPromoMaps, itemAppliedAmount, out var totalPromoItems)
            )
            {
                // Repeated Apply calls append to the existing list rather than replacing it.
                if (!promoItemMaps.ContainsKey(this))
                {
                    promoItemMaps[this] = new List<ItemPromoVModel>();
                }

                foreach (var data in totalPromoItems)
                {
                    // The ids in totalPromoItems come from these same items, so First finds a
                    // match.
                    var item = items.First(x => x.Id == data.Item1);
                    // Item2 holds the PromoValue of the matched category entry, passed on as the
                    // price argument.
                    var subCurrentPrice = data.Item2;

                    var subItems = new List<OrderItemData>();

                    // 获取所有子菜品节点
                    OrderModel.GetItemAllSubItems(subItems, item);

                    // Package main rows are left out, and so are feeding rows unless the reward
                    // config includes feeding dishes; the rest go to the base-class
                    // ItemCalcPromoValue with the value and 0.
                    var itemPromoList = ItemCalcPromoValue(
                        item,
                        itemAppliedAmount,
                        subItems
                            .Where(x =>
                                x.PackageFlag != OrderDishPackageFlag.Main
                            )
                            .Where(x =>
                                RewardConfig.IsHaveFeedingDish || x.ItemType != OrderDishItemType.Feeding),
                        subCurrentPrice,
                        0
                    );

                    promoItemMaps[this].AddRange(itemPromoList);

                    // Each priced id gets this promotion added to its list, which is created on
                    // first use, so later promotions checking conflicts see it.
                    foreach (var subPromoItem in itemPromoList)
                    {
                        if (!productPromoMaps.TryGetValue(subPromoItem.Id, out var list))
                        {
                            list = new List<PromoBaseVModel>();
                            productPromoMaps[subPromoItem.Id] = list;
                        }
                        list.Add(this);
                    }
                }
            }
        }

        /// <summary>
        /// 鉴于菜品液可能命中,需要重新计算满足条件的菜品优惠后的金额
        /// </summary>
        private bool TryCalculateTotalPromoItems(List<OrderItemData> items, Dictionary<long, List<PromoBaseVModel>> productPromoMaps, Dictionary<long, decimal> itemAppliedAmount,
            out List<(long, decimal)> totalPromoItems)
        {
            // Pairs each matched order item id with its category's PromoValue; it stays empty
            // whenever false is returned.
            totalPromoItems = new List<(long, decimal)>();

            var applyItemQuery = Array.Empty<OrderItemData>().AsEnumerable();

            // Entries with DataType 3 name excluded dish-spec pairs as "DataId_SpecId"; for
            // example, DataId 101 with SpecId 5 drops any item with ItemId 101 and SpecId 5.
            var excludeDishIds = DishConfigs?.Where(x => x.DataType == 3)
                .Select(x => $"{x.DataId}_{x.SpecId}")
                .ToHashSet() ?? new HashSet<string>();

            applyItemQuery = items.AsEnumerable();
            if (excludeDishIds.Any())
            {
                applyItemQuery = items.Where(x => x.ItemType == OrderDishItemType.Dish &&
                    x.PackageFlag != OrderDishPackageFlag.Child)
                    .Where(x => !excludeDishIds.Contains($"{x.ItemId}_{x.SpecId}"));
            }

            // The category match compares DataId with the item's small dish type id, whatever the
            // entry's DataType, and only dishes that aren't package children qualify. For example,
            // with an entry of DataId 20, a dish of small type 20 stays, while the excluded 101/5
            // item was already dropped.
            applyItemQuery = applyItemQuery.Where(x =>
                x.ItemType == OrderDishItemType.Dish &&
                x.PackageFlag != OrderDishPackageFlag.Child &&
                DishConfigs != null && DishConfigs.Any(c => c.DataId == x.ItemTypeExtraVm.SmallDishTypeId));

            if (!applyItemQuery.Any())
            {
                NotUseReason = "没有适用菜品";
                return false;
            }

            var applyItems = new List<OrderItemData>();

            // Items with no promotions yet pass straight through; an already tagged item is kept
            // only if CanApplyRule accepts its existing list, otherwise it is skipped with the
            // conflicting activity's name as the reason.
            foreach (var item in applyItemQuery)
            {
                if (productPromoMaps.TryGetValue(item.Id, out var currentAppliedActivites) && !CanApplyRule(currentAppliedActivites, out var conflictActivity))
                {
                    NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{conflictActivity.Name}]";
                    continue;
                }

                applyItems.Add(item);
            }

            if (applyItems.Count == 0)
            {
                // A conflict reason set in the loop is kept; the generic text is used only when
                // none was set.
                if (string.IsNullOrWhiteSpace(NotUseReason))
                {
                    NotUseReason = "没有适用菜品";
                }

                return false;
            }

            foreach (var item in applyItems)
            {
                // The filter above guaranteed a matching entry, so config is non-null here; if
                // several entries share the DataId, the first one's value wins.
                var config = DishConfigs?.Where(x => x.DataId == item.ItemTypeExtraVm.SmallDishTypeId)?.FirstOrDefault();

                totalPromoItems.Add((item.Id, config.Setting.PromoValue));
            }

            if (totalPromoItems.Count == 0)
            {
                NotUseReason = "没有适用菜品";
                return false;
            }

            // Clears any conflict reason left by skipped items, since at least one item qualified.
            NotUseReason = string.Empty;

            return true;
        }

        /// <summary>
        /// Per-item check that relies on CheckScopeIsOk from an earlier CanApplyByScope; anything
        /// that isn't an OrderItemData is rejected.
        /// </summary>
        public override bool CanApply(OrderData order, IOrderItem item)
        {
            if (!CheckScopeIsOk) return false;

            if (ScopeConfig.Channels?.Contains(order.ChannelType) == false)
            {
                NotUseReason = "当前渠道不可用";
                return false;
            }

            if (item is OrderItemData productItem)
            {
                // Package children and cooking rows are accepted without the category test.
                if (productItem.PackageFlag == OrderDishPackageFlag.Child ||
                    productItem.ItemType == OrderDishItemType.Cooking)
                {
                    return true;
                }

                // An item matching a DataType 3 entry on both ItemId and SpecId is refused even if
                // its category is configured.
                if (DishConfigs != null && DishConfigs.Any(x =>
                x.DataType == 3 &&
                x.DataId == productItem.ItemId &&
                x.SpecId == productItem.SpecId))
                {
                    NotUseReason = $"没有适用菜品";
                    return false;
                }

                if (DishConfigs == null || DishConfigs.FirstOrDefault(x =>
                x.DataId == productItem.ItemTypeExtraVm.SmallDishTypeId) == null)
                {
                    NotUseReason = $"没有适用菜品";
                    return false;
                }
                return true;
            }

            return false;
        }

        public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            // Caching the result lets Apply and the item-level CanApply skip the scope rules.
            CheckScopeIsOk = CheckActivityApply(order, memberPayStatus, cardInfo, holidays);
            return CheckScopeIsOk;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure sets NotUseReason and stops: holiday,
        /// time window, channel, floor, member type, then payment.
        /// </summary>
        private bool CheckActivityApply(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            var fethchTime = FetchTime;
            // Holidays are compared by date only, so any time on a listed day blocks use when
            // statutory holidays are disabled.
            if (TimeConfig.IsDisableStatutoryHoliday && holidays.Exists(x => x.Date == fethchTime.Date))
            {
                NotUseReason = $"不在可用节假日内";
                return false;
            }

            if (!PromoBaseVModel.CheckActivityTimeScope(TimeConfig, fethchTime))
            {
                NotUseReason = $"不在可用时间范围内";
                return false;
            }

            if (ScopeConfig != null)
            {
                // A null channel list allows every channel here, as it does in the item-level
                // CanApply.
                if (ScopeConfig.Channels?.Contains(order.ChannelType) == false)
                {
                    NotUseReason = $"当前渠道不可用";
                    return false;
                }

                // Use is blocked only when both OrgId and FloorId match one excluded pair.
                if (ScopeConfig.ExcludeOrgFloors?.Exists(x => x.OrgId == order.OrgId && x.FloorId == order.FloorId) == true)
                {
                    NotUseReason = $"当前桌台不可用";
                    return false;
                }


                if (ScopeConfig.ApplyUserType == ApplyUserType.AllMember)
                {
                    if (cardInfo == null)
                    {
                        NotUseReason = $"非会员不可用";
                        return false;
                    }
                }
                else if (ScopeConfig.ApplyUserType == ApplyUserType.PartMember)
                {
                    if (cardInfo == null)
                    {
                        NotUseReason = $"非会员不可用";
                        return false;
                    }

                    // An empty CardTypes list rejects every card, because TrueForAll is true on an
                    // empty list.
                    if (ScopeConfig.CardTypes.TrueForAll(x => x.CardTypeId != cardInfo.CardTypeId))
                    {
                        NotUseReason = $"当前卡类型不适用";
                        return false;
                    }
                    var cardType = ScopeConfig.CardTypes.FirstOrDefault(x => x.CardTypeId == cardInfo.CardTypeId);

                    // Reaching here means a matching card type exists, so cardType is non-null;
                    // IsAll or a null CardLevels list places no level limit.
                    if (!cardType.IsAll && cardType?.CardLevels?.TrueForAll(x => x != cardInfo.LevelId) == true)
                    {
                        NotUseReason = $"当前卡等级不适用";
                        return false;
                    }
                }
                else if (ScopeConfig.ApplyUserType == ApplyUserType.Nonmember && cardInfo != null)
                {
                    NotUseReason = $"会员不可用";
                    return false;
                }
            }
            else
            {
                NotUseReason = $"未配置使用范围";
                return false;
            }

            if (RewardConfig != null)
            {
                // SelfPay accepts any member pay status except None, while OnlyOrderPay needs All.
                if (RewardConfig.PaymentLimitType == PaymentLimitType.SelfPay)
                {
                    if (memberPayStatus == MemberPayStatus.None)
                    {
                        NotUseReason = $"含储值支付才能使用";
                        return false;
                    }
                }
                else if (RewardConfig.PaymentLimitType == PaymentLimitType.OnlyOrderPay)
                {
                    if (memberPayStatus != MemberPayStatus.All)
                    {
                        NotUseReason = $"仅储值支付才能使用";
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Dry run used before Apply: the scope is checked and cached, then the item matching runs
        /// without writing state and its result is discarded.
        /// </summary>
        public override bool CanApply(PromoContext context, PromoState state)
        {
            var order = context.Order;
            var items = context.OrderItems;
            var productPromoMaps = state.ProductPromoMaps;
            var cardInfo = context.CardInfo;
            var memberPayStatus = context.MemberPayStatus;
            var holidays = context.Holidays;

            if (
                !CanApplyByScope(order, memberPayStatus, cardInfo, holidays)
            )
            {
                return false;
            }

            var itemAppliedAmount = state.ItemAppliedAmount;

            if (
                !TryCalculateTotalPromoItems(items.ToList(), productPromoMaps, itemAppliedAmount, out var totalPromoItems)
            )
            {
                return false;
            }

            NotUseReason = string.Empty;
            return true;
        }
    }
}
