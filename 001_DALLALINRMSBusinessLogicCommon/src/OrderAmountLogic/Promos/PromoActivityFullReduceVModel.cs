/*
 * Implements a reduction promotion that takes a fixed amount off once per spending threshold,
 * checked in two stages, with the resulting discount spread over the qualifying order items.
 * CanApplyByScope checks holidays, the time window, channel, excluded tables, member type and
 * payment mode, and caches the outcome in CheckScopeIsOk. CanApply and Apply both read that cached
 * value, so the scope check has to run before them. GetValidPromoDishs picks the eligible dishes,
 * drops those already holding a conflicting promotion, expands them to sub-items and turns their
 * remaining amount into a discount. Apply splits that discount proportionally across the items,
 * hands any leftover to ShareItemsLeftAmount, and records itself in the shared PromoState maps so
 * later promotions can see it.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using MessagePack;
using Mapster;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    /// <summary>
    /// 每满减（如：每满300立减50）
    /// </summary>
    [Mapster.GenerateMapper]
    public class PromoActivityFullReduceVModel : PromoBaseActivityVModel<SatisfiedPreferentialRewardConfig, SatisfiedPreferentialScopeRuleConfig>
    {
        public override PromotionCode PromoCode => PromotionCode.ACTIVITE_FULL_REDUCE;

        public override bool IsAutoUse(ChannelType channelType)
        {
            // Returns false only for dine-in orders whose scope does not enable POS auto-use;
            // every other channel is auto-applied.
            return !(channelType == ChannelType.DineIn && !ScopeConfig.IsPosAutoUse);
        }

        public override PromoRelationType MemberPromoRelationType
        {
            get
            {
                // Maps the configured sharing rule with member activities to a relation type; any
                // value outside the three known ones falls back to Shared.
                return RewardConfig.MemberActivityShareType switch
                {
                    ShareExcludeType.Superposition => PromoRelationType.Stackable,
                    ShareExcludeType.Share => PromoRelationType.Shared,
                    ShareExcludeType.NoShare => PromoRelationType.Mutex,
                    _ => PromoRelationType.Shared
                };
            }
        }

        public override PromoRelationType CouponPromoRelationType
        {
            get
            {
                // Same mapping as MemberPromoRelationType, but driven by the coupon sharing
                // setting.
                return RewardConfig.CouponShareType switch
                {
                    ShareExcludeType.Superposition => PromoRelationType.Stackable,
                    ShareExcludeType.Share => PromoRelationType.Shared,
                    ShareExcludeType.NoShare => PromoRelationType.Mutex,
                    _ => PromoRelationType.Shared
                };
            }
        }

        public override bool CanApply(OrderData order, IOrderItem item)
        {
            // Depends on CheckScopeIsOk cached by the most recent CanApplyByScope call, so that
            // check must run first; after it, any OrderItemData qualifies and other IOrderItem
            // kinds do not.
            if(!CheckScopeIsOk)
            {
                return false;
            }
            if(item is OrderItemData node)
            {
                return true;

            }
            return false;
        }

        public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            // Caches the result so CanApply(order, item) and Apply can read it without rerunning
            // these checks.
            CheckScopeIsOk = CheckFullReduceCanApply(order, memberPayStatus, cardInfo, holidays);
            return CheckScopeIsOk;
        }

        private bool CheckFullReduceCanApply(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            // All date checks below use FetchTime; the holiday check compares only its calendar
            // date.
            var fethchTime = this.FetchTime;
            //1.判断单日计算时间
            if (TimeConfig.IsDisableStatutoryHoliday)
            {
                // Any time on a listed holiday blocks the promotion when the time config disables
                // statutory holidays.
                if (holidays.Exists(o => o.Date == fethchTime.Date))
                {
                    NotUseReason = $"不在可用节假日内";
                    return false;
                }
            }

            //2.判断时间范围是否符合
            if (!CheckActivityTimeScope(this.TimeConfig, fethchTime))
            {
                NotUseReason = $"不在可用时间范围内";
                return false;
            }

            //3.判断开启活动的范围是否符合
            if (ScopeConfig != null)
            {
                //可用渠道
                if (ScopeConfig?.Channels?.Contains(order.ChannelType) == false)
                {
                    // Reached only when a channel list exists and lacks the order's channel; a
                    // null list lets every channel through.
                    NotUseReason = $"当前渠道不可用";
                    return false;
                }
                //不可用桌台
                if (ScopeConfig?.ExcludeOrgFloors?.Exists(o => o.OrgId == order.OrgId && o.FloorId == order.FloorId) == true)
                {
                    // Blocked only when an excluded entry matches both the order's OrgId and its
                    // FloorId.
                    NotUseReason = $"当前桌台不可用";
                    return false;
                }

                // User types not matched by any case below impose no member restriction.
                switch (ScopeConfig?.ApplyUserType ?? 0)
                {
                    case ApplyUserType.AllMember:
                        {
                            if (cardInfo is null)
                            {
                                NotUseReason = $"非会员不可用";
                                return false;
                            }
                        }
                        break;
                    case ApplyUserType.PartMember:
                        {
                            //需要会员
                            if (cardInfo is null)
                            {
                                NotUseReason = $"非会员不可用";
                                return false;
                            }
                            //卡类型
                            if (ScopeConfig.CardTypes.TrueForAll(n => n.CardTypeId != cardInfo.CardTypeId))
                            {
                                NotUseReason = $"当前卡类型不适用";
                                return false;
                            }
                            // The TrueForAll check above guarantees a matching card type exists
                            // here, so the IsAll read below has an entry to look at.
                            var cardType = ScopeConfig.CardTypes.FirstOrDefault(n => n.CardTypeId == cardInfo.CardTypeId);
                            //卡等级
                            if (!cardType.IsAll)
                            {
                                // The level restriction applies only when the card type is not
                                // marked IsAll; a null level list lets every level pass.
                                if (cardType?.CardLevels?.TrueForAll(o => o != cardInfo.LevelId) == true)
                                {
                                    NotUseReason = $"当前卡等级不适用";
                                    return false;
                                }
                            }

                        }
                        break;
                    case ApplyUserType.Nonmember:
                        {
                            //非会员
                            if (cardInfo is not null)
                            {
                                NotUseReason = $"会员不可用";
                                return false;
                            }
                        }
                        break;
                }

            }
            else
            {
                NotUseReason = $"未配置使用范围";
                return false;
            }

            //尽享优惠
            if (RewardConfig != null)
            {
                // SelfPay needs any member payment status other than the default value, while
                // OnlyOrderPay needs exactly MemberPayStatus.All. Other limit types, or a null
                // RewardConfig, add no payment restriction.
                if (RewardConfig.PaymentLimitType == PaymentLimitType.SelfPay)
                {
                    if (memberPayStatus == default(MemberPayStatus))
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

        internal override void Apply(PromoContext ctx, PromoState state)
        {
            // Nothing is recorded unless the cached scope check passed.
            if (!CheckScopeIsOk)
            {
                return;
            }

            var orderItems = ctx.OrderItems;
            var productPromoMaps = state.ProductPromoMaps;
            var promoItems = state.PromoItemMaps;
            // itemDic holds the amount earlier promotions already took off each item, keyed by
            // item Id; it lowers the base used below.
            var itemDic = state.ItemAppliedAmount;

            // The bool result is ignored, because a failed selection leaves the discount at zero
            // and the next check catches that. Despite its name, promoDishsSubtotal is the
            // discount to hand out, and validOrderItems is the remaining amount of the eligible
            // items.
            GetValidPromoDishs(orderItems, productPromoMaps, itemDic, out var promoDishsSubtotal, out var validOrderItems, out var validPromoItems);
            if (promoDishsSubtotal <= decimal.Zero)
            {
                return;
            }
            // The discount is capped at the eligible base: a 100 discount on an 80 base becomes
            // 80, and rate below becomes 1.
            if (promoDishsSubtotal > validOrderItems)
            {
                promoDishsSubtotal = validOrderItems;
            }

            // Creates this promotion's entry in PromoItemMaps on first use, so the AddRange at the
            // end has a list to extend.
            if (!promoItems.ContainsKey(this))
            {
                promoItems[this] = new List<ItemPromoVModel>();
            }

            decimal surplusAmount = promoDishsSubtotal;

            List<ItemPromoVModel> orgItemPromoList = new List<ItemPromoVModel>();
            // rate is the share of the base being removed: a 620 base with a 100 discount gives
            // about 0.1613, and the value passed on, 10 − rate × 10, is about 8.387.
            var rate = promoDishsSubtotal / validOrderItems;
            foreach (var item in validPromoItems)
            {
                var itemPromoList = ItemCalcPromoValue(item, itemDic, new decimal(10) - (rate * new decimal(10)), decimal.Zero, false);
                orgItemPromoList.AddRange(itemPromoList);
                // Rows with the PackageDishMain property are left out of the sum, so only the
                // other rows count against the remaining discount.
                var prmAmountSum = itemPromoList.Where(o => o.ItemProperty != DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishProperty.PackageDishMain).Sum(o => o.PromoAmount);
                surplusAmount -= prmAmountSum;
            }
            // Whatever the per-item amounts left over, positive or negative, goes to
            // ShareItemsLeftAmount together with the same items and collected rows.
            if (surplusAmount != decimal.Zero)
            {
                ShareItemsLeftAmount(validPromoItems, itemDic, ref surplusAmount, orgItemPromoList, true);
            }
            NotShareDirectlyToItem(orderItems, promoDishsSubtotal, orgItemPromoList, itemDic, decimal.Zero);

            promoItems[this].AddRange(orgItemPromoList);
            // Registering this promotion under each touched item Id lets later promotions check it
            // through CanApplyRule in their own GetValidPromoDishs.
            foreach (var item in orgItemPromoList)
            {
                if (!productPromoMaps.TryGetValue(item.Id, out var list))
                {
                    list = new List<PromoBaseVModel>();
                    productPromoMaps[item.Id] = list;
                }
                list.Add(this);
            }
        }

        /// <summary>
        /// Selects the dishes this promotion can use, returns their remaining amount in
        /// validOrderItems and derives the discount in promoAmount. On a false return, NotUseReason
        /// says why, and promoAmount may be zero.
        /// </summary>
        private bool GetValidPromoDishs(List<OrderItemData> orderItems, Dictionary<long, List<PromoBaseVModel>> productPromoMaps, Dictionary<long, decimal> itemDic, out decimal promoAmount,
            out decimal validOrderItems, out List<OrderItemData> validPromoItems)
        {
            promoAmount = decimal.Zero;
            validPromoItems = new List<OrderItemData>();
            validOrderItems = decimal.Zero;
            IEnumerable<OrderItemData> tempPromoItems = Array.Empty<OrderItemData>();

            var condDishDatas = this.DishConfigs;

            // DataType codes in DishConfigs: with IsAllDish, 3 excludes a dish-and-spec pair and 2
            // excludes a dish type; otherwise 4 includes a dish-and-spec pair and 1 includes a
            // type. Keys are built as ItemId_SpecId, so each spec of a dish is matched separately.
            if (ScopeConfig.IsAllDish)
            {
                var excludeDishIds = condDishDatas.Where(o => o.DataType == 3).Select(o => $"{o.DataId}_{o.SpecId}").ToHashSet();
                var excludeTypeIds = condDishDatas.Where(o => o.DataType == 2).Select(o => o.DataId).ToList();
                // Package child rows are never picked directly here; they can enter only through
                // the sub-item expansion below.
                tempPromoItems = orderItems
                    .Where(o => o.ItemType == OrderDishItemType.Dish && o.PackageFlag != OrderDishPackageFlag.Child)
                    .Where(o => !excludeDishIds.Contains($"{o.ItemId}_{o.SpecId}") && !excludeTypeIds.Contains(o.ItemTypeId));
            }
            else
            {
                var includeDishIds = condDishDatas.Where(o => o.DataType == 4).Select(o => $"{o.DataId}_{o.SpecId}").ToHashSet();
                var includeTypeIds = condDishDatas.Where(o => o.DataType == 1).Select(o => o.DataId).ToList();
                tempPromoItems = orderItems
                    .Where(o => o.ItemType == OrderDishItemType.Dish && o.PackageFlag != OrderDishPackageFlag.Child)
                    .Where(o => includeDishIds.Contains($"{o.ItemId}_{o.SpecId}") || includeTypeIds.Contains(o.ItemTypeId));
            }
            if (!tempPromoItems.Any())
            {
                NotUseReason = $"没有适用菜品";
                return false;
            }

            List<OrderItemData> temp_Items = new List<OrderItemData>();
            foreach (var item in tempPromoItems)
            {
                // An item that already carries promotions is kept only if CanApplyRule accepts
                // them. Otherwise it is skipped, and the reason names the conflicting promotion,
                // with later conflicts overwriting earlier ones. The method can still succeed with
                // this reason set.
                if (productPromoMaps.TryGetValue(item.Id, out var applyPromos) && !CanApplyRule(applyPromos, out var promotionModel))
                {
                    NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{promotionModel.Name}]";
                }
                else
                {
                    temp_Items.Add(item);
                }
            };
            if (temp_Items.Count == 0)
            {
                // Keeps any reason already set, such as a conflict message from the loop, instead
                // of replacing it with the generic one.
                if (string.IsNullOrWhiteSpace(this.NotUseReason))
                {
                    NotUseReason = $"没有适用菜品";
                }
                return false;
            }

            // Each kept item is expanded by OrderModel.GetItemAllSubItems into a fresh list. Rows
            // flagged as package main are always dropped, and feeding rows are dropped unless
            // IsHaveFeedingDish is set.
            if (!this.RewardConfig.IsHaveFeedingDish)
            {
                foreach (var promoItem in temp_Items)
                {
                    List<OrderItemData> subItems = new List<OrderItemData>();
                    OrderModel.GetItemAllSubItems(subItems, promoItem);
                    validPromoItems.AddRange(subItems.Where(n => n.PackageFlag != OrderDishPackageFlag.Main && n.ItemType != OrderDishItemType.Feeding));
                }
            }
            else
            {
                foreach (var promoItem in temp_Items)
                {
                    List<OrderItemData> subItems = new List<OrderItemData>();
                    OrderModel.GetItemAllSubItems(subItems, promoItem);
                    validPromoItems.AddRange(subItems.Where(o => o.PackageFlag != OrderDishPackageFlag.Main));
                }
            }

            // The base is each row's original amount minus what earlier promotions already took
            // off it, so a 120 item with 20 applied contributes 100.
            validOrderItems += validPromoItems.Sum(o => o.ItemOriginAmount - itemDic.GetValueOrDefault(o.Id));
            if (validOrderItems <= decimal.Zero)
            {
                NotUseReason = $"未达到使用门槛";
                return false;
            }
            // AmountSatisfy uses only the first rule and repeats it: a 620 base with a 300/50 rule
            // gives (int)(620/300) = 2 repeats, a 100 discount. A rule whose ConsumeAmount is zero
            // or negative yields no discount.
            if (this.RewardConfig.PreferentialType == ActivityPreferentialType.AmountSatisfy)
            {
                var rule = this.RewardConfig.PreferentialRules.FirstOrDefault();
                if (rule != null && rule.ConsumeAmount > decimal.Zero)
                {
                    int ruleCount = (int)(validOrderItems / rule.ConsumeAmount);
                    promoAmount = ruleCount * rule.PreferentialAmount;
                }
            }
            else if (this.RewardConfig.PreferentialType == ActivityPreferentialType.OrderSatisfy)
            {
                //amout desc
                foreach (var rule in this.RewardConfig.PreferentialRules.OrderByDescending(o => o.ConsumeAmount))
                {
                    // OrderSatisfy gives a single reward from the highest threshold met: with
                    // rules 100/10 and 300/50, a 250 base gets 10.
                    if (validOrderItems >= rule.ConsumeAmount)
                    {
                        promoAmount = rule.PreferentialAmount;
                        break;
                    }
                }
            }
            // Also reached when no rule matched, or when the preferential type is neither of the
            // two handled above.
            if (promoAmount <= decimal.Zero)
            {
                NotUseReason = $"未达到使用门槛";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the full eligibility check: it reruns the scope check, which refreshes
        /// CheckScopeIsOk, then runs the dish selection on a new list built from the context items.
        /// The computed amounts are discarded here and recomputed in Apply.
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
            {
                return false;
            }
            var itemDic = state.ItemAppliedAmount;

            var validPromoDishs = GetValidPromoDishs([.. orderItems], productPromoMaps, itemDic, out var promoAmount, out var validOrderItems, out var validPromoItems);
            if (!validPromoDishs)
            {
                return false;
            }
            // Clears reasons such as a conflict message that GetValidPromoDishs left even though
            // some dishes qualified.
            NotUseReason = string.Empty;

            return true;
        }
    }
}
