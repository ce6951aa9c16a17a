/*
 * Decides whether a coupon that discounts dish lines ordered at least twice can be used on an
 * order, and works out its discount per line. CanApplyByScope checks time, holiday, channel, shop
 * and payment rules and stores the result in CheckScopeIsOk, which the item check and Apply both
 * read, so it must run first. TryFormatPromoItemModel then picks qualifying dishes, drops those
 * that conflict with promotions already mapped to them, checks the spend threshold and spreads a
 * capped discount over each qualifying line. Apply writes the result into the shared promotion
 * maps. The context-based CanApply runs the same calculation on a copy of the order items and
 * keeps nothing.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon
{
    /// <summary>
    /// 商品第N份折扣优惠券
    /// </summary>
    public class WhichNumDiscountCouponVModel : ConsumeCouponVModel<CouponWhichNumDiscountScopeRuleConfig, CouponWhichNumDiscountPreferentialRuleConfig>
    {
        /// <summary>
        /// Maps the configured share type onto the relation used against member promotions; any
        /// value not listed falls back to Shared.
        /// </summary>
        public override PromoRelationType MemberPromoRelationType => PromoRuleVm.MemberActivityShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            ShareExcludeType.Share => PromoRelationType.Shared,
            _ => PromoRelationType.Shared
        };

        /// <summary>
        /// Same mapping as above, but read from ActivityShareType and used against activity
        /// promotions.
        /// </summary>
        public override PromoRelationType ActivityPromoRelationType => PromoRuleVm.ActivityShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            ShareExcludeType.Share => PromoRelationType.Shared,
            _ => PromoRelationType.Shared
        };

        public override int DefaultPriority => 13;

        /// <summary>
        /// Per-line check; it only gives a meaningful answer after CanApplyByScope has set
        /// CheckScopeIsOk for the current order.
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
            // Set-meal child lines and cooking-method lines always pass, so they never block the
            // coupon on their own.
            if (productItem.PackageFlag == OrderDishPackageFlag.Child || productItem.ItemType == OrderDishItemType.Cooking)
            {
                return true;// 促销组合的子项和做法不判断
            }
            var defaultDishConfigs = DishConfigs;
            if (ScopeConfig.IsAllDish)
            {
                // A null channel list yields null rather than false, so a coupon without channels
                // is open to every channel.
                if (ScopeConfig.CouponChannels?.Contains(order.ChannelType) == false)
                {
                    NotUseReason = "当前渠道不可用";
                    return false;
                }
                // In all-dish mode a line is rejected when its type is excluded, or when its exact
                // dish and spec pair is excluded.
                if (defaultDishConfigs.Any(i => (i.Type == DishDataType.ExcludeDishType && i.ItemId == productItem.ItemTypeId) || (i.Type == DishDataType.ExcludeDish && i.ItemId == productItem.ItemId && i.SpecId == productItem.SpecId)))
                {
                    NotUseReason = "没有适用菜品";
                    return false;
                }
            }
            else
            {
                // In the restricted mode a line passes only when its type is included, or when its
                // exact dish and spec pair is listed.
                if (!defaultDishConfigs.Any(i => (i.Type == DishDataType.DishType && i.ItemId == productItem.ItemTypeId) || (i.Type == DishDataType.Dish && i.ItemId == productItem.ItemId && i.SpecId == productItem.SpecId)))
                {
                    NotUseReason = "没有适用菜品";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Callers must go through here rather than the inner method, because the item check and
        /// Apply rely on the cached flag.
        /// </summary>
        public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            CheckScopeIsOk = CanApplyByScopeInner(order, memberPayStatus, cardInfo, holidays);// 请注意：最终结果都要赋值给当前字段
            return CheckScopeIsOk;
        }
        private bool CanApplyByScopeInner(OrderData order, MemberPayStatus memberPayStatus, CardVModel cardInfo, List<DateTime> holidays)
        {
            var fethchTime = FetchTime;
            // Holidays match on the calendar date of FetchTime alone, so any fetch time on a
            // listed holiday date is refused.
            if (TimeConfig.IsDisableStatutoryHoliday && holidays.Exists(i => i.Date == fethchTime.Date))
            {
                NotUseReason = "不在可用节假日内";
                return false;
            }
            if (!CheckTimeScope(TimeConfig, fethchTime))
            {
                NotUseReason = "不在可用时间范围内";
                return false;
            }
            // A missing scope config rejects the coupon without setting NotUseReason, so any
            // earlier reason stays in place.
            if (ScopeConfig != null)
            {
                if (ScopeConfig.CouponChannels?.Contains(order.ChannelType) == false)
                {
                    NotUseReason = "当前渠道不可用";
                    return false;
                }
                // All-shop coupons list the shops that are excluded; otherwise OrgIds is an allow
                // list, and a null list blocks every shop.
                if (ScopeConfig.IsAllShop)
                {
                    // 指定部分不可用门店
                    if (ScopeConfig.ExcludeOrgIds?.Contains(order.OrgId) == true)
                    {
                        NotUseReason = "当前门店不可用";
                        return false;
                    }
                }
                else if (ScopeConfig.OrgIds?.Contains(order.OrgId) != true)
                {
                    NotUseReason = "当前门店不可用";
                    return false;
                }
            }
            else
            {
                return false;
            }
            if (PromoRuleVm != null)
            {
                // SelfPay needs at least some stored-value payment (any status but None);
                // OnlyOrderPay needs the status to be All.
                if (PromoRuleVm.PaymentLimitType == PaymentLimitType.SelfPay)
                {
                    if (memberPayStatus == MemberPayStatus.None)
                    {
                        NotUseReason = "含储值支付才能使用";
                        return false;
                    }
                }
                else if (PromoRuleVm.PaymentLimitType == PaymentLimitType.OnlyOrderPay)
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
        /// Adds this coupon's computed lines to the shared state so promotions evaluated later can
        /// see them and check for conflicts.
        /// </summary>
        internal override void Apply(PromoContext context, PromoState state)
        {
            if (!CheckScopeIsOk)
            {
                return;
            }
            var orderItems = context.OrderItems;
            var productPromoMaps = state.ProductPromoMaps;
            var promoItemMaps = state.PromoItemMaps;
            var itemAppliedAmount = state.ItemAppliedAmount;
            if (!TryFormatPromoItemModel(orderItems, productPromoMaps, promoItemMaps, itemAppliedAmount, out var promoItems))
            {
                return;
            }
            // The list for this coupon is created on first use and appended to afterwards.
            if (!promoItemMaps.ContainsKey(this))
            {
                promoItemMaps[this] = [];
            }
            promoItemMaps[this].AddRange(promoItems);
            foreach (var item in promoItems)
            {
                if (!productPromoMaps.TryGetValue(item.Id, out var pset))
                {
                    pset = [];
                    productPromoMaps[item.Id] = pset;
                }

                // Links each discounted line id back to this coupon; later promotions read this
                // map during their own conflict checks.
                pset.Add(this);// 添加活动与菜品的映射关系
            }
        }

        /// <summary>
        /// The promoItems dictionary is the state's map of line id to amount already discounted; it
        /// is subtracted from line prices below so that discounts do not stack past the original
        /// amount.
        /// </summary>
        private bool TryFormatPromoItemModel(List<OrderItemData> orderItems, Dictionary<long, List<PromoBaseVModel>> productPromoMaps, Dictionary<PromoBaseVModel, List<ItemPromoVModel>> promoItemMaps, Dictionary<long, decimal> promoItems, out List<ItemPromoVModel> itemPromoVModel)
        {
            itemPromoVModel = [];
            if (PromoRuleVm.IsDayLimitMaxNum)
            {
                // Counts coupons from the same template that are already in the state's coupon map
                // and adds today's earlier uses. For example, with a limit of 2, DayUseCount 1 and
                // one same-template coupon already mapped, 1 + 1 >= 2 refuses the coupon.
                var overLimitMaxNum = DayUseCount + promoItemMaps.Keys
                    .Where(i => i is BaseCouponVModel coupon && coupon.TemplateRecordId == this.TemplateRecordId)
                    .Count() >= PromoRuleVm.DayLimitMaxNum;//如果最大优惠每天使用数量开启之后 检查
                if (overLimitMaxNum)
                {
                    NotUseReason = "已超过每天每人使用张数限制";
                    return false;
                }
            }
            //符合折扣条件菜品
            IEnumerable<OrderItemData> targetDishes = [];
            var defaultDishConfigs = DishConfigs;
            if (ScopeConfig.IsAllDish)
            {
                // Excluded dishes are keyed as "ItemId_SpecId" strings, so a dish is excluded only
                // for the exact spec that was configured.
                var excludeDishIds = defaultDishConfigs.Where(i => i.Type == DishDataType.ExcludeDish).Select(i => $"{i.ItemId}_{i.SpecId}").ToHashSet();
                var excludeTypeIds = defaultDishConfigs.Where(i => i.Type == DishDataType.ExcludeDishType).Select(i => i.ItemId).ToList();
                // Only plain dish lines that are not set-meal children qualify. The query is
                // deferred, so it runs again at every Any, Sum and foreach below.
                targetDishes = orderItems
                    .Where(i => i.ItemType is OrderDishItemType.Dish && i.PackageFlag is not OrderDishPackageFlag.Child)
                    .Where(i => !excludeDishIds.Contains($"{i.ItemId}_{i.SpecId}") && !excludeTypeIds.Contains(i.ItemTypeId));
            }
            else
            {
                var includeDishIds = defaultDishConfigs.Where(i => i.Type == DishDataType.Dish).Select(i => $"{i.ItemId}_{i.SpecId}").ToHashSet();
                var includeTypeIds = defaultDishConfigs.Where(i => i.Type == DishDataType.DishType).Select(i => i.ItemId).ToList();
                targetDishes = orderItems
                    .Where(i => i.ItemType is OrderDishItemType.Dish && i.PackageFlag is not OrderDishPackageFlag.Child)
                    .Where(i => includeDishIds.Contains($"{i.ItemId}_{i.SpecId}") || includeTypeIds.Contains(i.ItemTypeId));
            }

            //没有适用优惠菜品
            if (!targetDishes.Any())
            {
                NotUseReason = "没有适用菜品";
                return false;
            }

            // 菜品总金额
            var totalPrice = targetDishes.Sum(t => t.TotalOriginAmount);

            #region 判断抵扣的具体菜品
            // The dish total used for the threshold is summed before this narrowing, so it covers
            // every qualifying dish, not just the one picked here.
            if (PromoRuleVm.DiscountGoodType == DiscountGoodType.Desc)
            {
                // 判断 当前订单下最贵的那道菜
                var itemId = targetDishes.OrderByDescending(t => t.ItemOriginPrice).FirstOrDefault()?.ItemId;
                // A null id compares as false, so no narrowing happens then. When it does, every
                // line sharing that ItemId is kept, including other specs and repeated lines.
                if (itemId > 0)// 签订的协议中，此条件下只奖励赠送的那一道菜，则只返回此菜
                {
                    targetDishes = targetDishes.Where(v => v.ItemId == itemId);
                }
            }
            else if (PromoRuleVm.DiscountGoodType == DiscountGoodType.Asc)
            {
                // 判断 当前订单下最便宜的那道菜
                var itemId = targetDishes.OrderBy(t => t.ItemOriginPrice).FirstOrDefault()?.ItemId;
                if (itemId > 0)// 签订的协议中，此条件下只奖励赠送的那一道菜，则只返回此菜
                {
                    targetDishes = targetDishes.Where(v => v.ItemId == itemId);
                }
            }
            if (!targetDishes.Any() && !string.IsNullOrWhiteSpace(NotUseReason))
            {
                NotUseReason = "没有适用菜品";
                return false;
            }
            #endregion

            var fliterItems = new List<OrderItemData>();

            //条件匹配成功，进入互斥规则判定
            var lastMutexRule = new Tuple<long, List<PromoBaseVModel>>(0, null);
            foreach (var v in targetDishes)
            {
                // When CanApplyRule refuses a promotion list, the line is skipped and the reason
                // names the conflicting promotion; the other lines are still examined.
                if (lastMutexRule.Item1 > 0 && v.ItemId == lastMutexRule.Item1 && !CanApplyRule(lastMutexRule.Item2, out var promo))
                {
                    NotUseReason = "适用菜品已命中与当前优惠互斥的优惠:[" + promo.Name + "]";
                    continue;
                }
                if (productPromoMaps.TryGetValue(v.Id, out var innerMutexRule))
                {
                    lastMutexRule = new Tuple<long, List<PromoBaseVModel>>(v.ItemId, innerMutexRule);
                    if (!CanApplyRule(innerMutexRule, out var promo2))
                    {
                        NotUseReason = "适用菜品已命中与当前优惠互斥的优惠:[" + promo2.Name + "]";
                        continue;
                    }
                }
                fliterItems.Add(v);
            }

            if (fliterItems.Count == 0)
            {
                // When every line was skipped, the last conflict reason is kept; otherwise a
                // generic reason is set.
                NotUseReason = string.IsNullOrWhiteSpace(NotUseReason) ? "没有适用菜品" : NotUseReason;
                return false;
            }


            #region 第二次校验，根据优惠规则重新校验
            if (PromoRuleVm.PreferentialType == CouponPreferentialType.OrderSatisfy)
            {
                var satisfyAmount = PromoRuleVm.SatisfyAmount;
                if (PromoRuleVm.PreferentialCondition == VoucherPreferentialCondition.Order)
                {
                    // The order-level threshold sums original amounts over all lines except
                    // set-meal main lines.
                    var orderOriginAmount = orderItems.Where(i => i.PackageFlag is not OrderDishPackageFlag.Main).Sum(v => v.TotalOriginAmount);
                    if (orderOriginAmount < satisfyAmount)
                    {
                        NotUseReason = $"订单金额未达到门槛金额{satisfyAmount}元";
                        return false;
                    }
                }
                else
                {
                    // The dish-level threshold uses totalPrice. With SatisfyAmount 100 and
                    // qualifying dishes totalling 80, the coupon is refused.
                    if (totalPrice < satisfyAmount)//这个判定应该在菜品条件匹配之后，没有菜品，门槛都没法计算
                    {
                        NotUseReason = $"菜品金额未达到门槛金额{satisfyAmount}元";
                        return false;
                    }
                }
            }
            #endregion

            var maxPreferentialAmount = PromoRuleVm.MaxPreferentialAmount <= 0 ? decimal.MaxValue : PromoRuleVm.MaxPreferentialAmount;// 未设置表示不限制
            // 数量
            var groups = fliterItems
                    .GroupBy(i => new { i.ItemId, i.SpecId })
                    .ToDictionary(i => i.Key, i => new { ItemNum = i.Sum(k => k.ItemNum), Items = i.ToList() });
            // Lines are grouped by dish and spec and their quantities added, so two lines of one
            // dish and spec with quantity 1 each make a group of 2 and qualify.
            foreach (var (_, group) in groups)
            {
                // A group with fewer than two units gets no discount, but the other groups are
                // still tried.
                if (group.ItemNum < 2)
                {
                    NotUseReason = "没有适用菜品";
                    continue;
                }
                // SatisfyNum is checked only once a qualifying group exists; a value below 2
                // rejects the whole coupon.
                if (PromoRuleVm.SatisfyNum < 2)
                {
                    NotUseReason = "活动设置条件错误，当前满足数据设置0";
                    return false;
                }
                // Stops all further groups once the cap has run out. Inside a group, the remaining
                // lines are still processed, with a zero amount.
                if (maxPreferentialAmount <= 0)
                {
                    break;
                }
                foreach (var item in group.Items)
                {
                    var subItems = new List<OrderItemData>();
                    // Every line of a qualifying group is discounted, not only one unit of it; the
                    // line's sub-items are gathered here so that their amounts are discounted
                    // together.
                    OrderModel.GetItemAllSubItems(subItems, item, false, false);

                    // Main lines are left out of the sum, so a set meal's discount is based on its
                    // sub-lines.
                    var applyItems = subItems.Where(i => i.PackageFlag != OrderDishPackageFlag.Main);
                    if (!PromoRuleVm.IsHaveFeedingDish)
                    {
                        applyItems = applyItems.Where(i => i.ItemType != OrderDishItemType.Feeding);//不计算加料的金额
                    }
                    // Each price is reduced by what earlier promotions already took. For example,
                    // PreferentialDiscount 8 on a line sum of 50 gives 50 - 0.8 × 50 = 10 off,
                    // then the remaining cap is applied and the ratio 10 / 50 = 0.2 is spread over
                    // the lines.
                    var itemSumPrice = applyItems.Sum(i => i.ItemOriginAmount - promoItems.GetValueOrDefault(i.Id));
                    if (itemSumPrice <= 0 || !applyItems.Any())
                    {
                        continue;
                    }

                    //计算优惠金额
                    var itemDiscountAmout = (itemSumPrice - ((PromoRuleVm.PreferentialDiscount * (decimal).1) * itemSumPrice)).ToFixed();

                    //优惠金额不得大于订单可优惠的金额
                    var availableAmount = Math.Min(itemDiscountAmout, maxPreferentialAmount);

                    //计算优惠均摊比例
                    var promoRatio = availableAmount / itemSumPrice;
                    // The ratio is spread over the sub-lines in proportion to their prices.
                    itemPromoVModel.AddRange(PromoBaseVModel.ItemCalcPromoAmount(promoRatio, promoItems, itemSumPrice, -99, applyItems));

                    // The cap is shared across every line and group. For example, with a cap of 15
                    // and two lines worth 10 each, the first gets 10, the second gets 5, and the
                    // next group stops.
                    maxPreferentialAmount -= availableAmount;
                    // For a set-meal main line, the capped discount is also recorded against the
                    // main line itself.
                    if (item.PackageFlag == OrderDishPackageFlag.Main)
                    {
                        PromoBaseVModel.NotShareDirectlyToItem([item], availableAmount, itemPromoVModel, promoItems, 0);
                    }
                }
            }
            // Having qualifying groups is not enough; at least one line must actually have
            // received an amount.
            if (itemPromoVModel.Count == 0)
            {
                NotUseReason = "未抵扣到金额";
                return false;
            }
            // Clears any reason left by skipped groups or lines, because the coupon has applied.
            NotUseReason = string.Empty;
            return true;
        }
        /// <summary>
        /// 单单算，不考虑上下文/状态
        /// </summary>
        /// <param name="context"></param>
        /// <param name="state"></param>
        /// <returns></returns>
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
            // Runs the calculation on a DeepCloneByEmit copy of the items and drops the result.
            // Unlike Apply, it adds nothing to promoItemMaps or productPromoMaps, so only
            // NotUseReason and CheckScopeIsOk change.
            if (!TryFormatPromoItemModel(ObjectCopyUtil.DeepCloneByEmit(orderItems.ToList()), productPromoMaps, promoItemMaps, itemAppliedAmount, out var promoItems))
            {
                return false;
            }
            NotUseReason = string.Empty;
            return true;
        }
    }
}
