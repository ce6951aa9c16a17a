/*
 * Decides whether a percentage-discount coupon fits an order and, if it does, works out how much
 * it takes off each eligible dish. CanApplyByScope checks holidays, the time window, channel,
 * store and stored-value payment, and caches the result in CheckScopeIsOk. Both CanApply overloads
 * and Apply read that flag, so the scope check has to run first. TryPromoItem does the real work:
 * it narrows the order to eligible dishes, drops dishes that already hold a conflicting promo,
 * checks the daily-use, threshold and count limits, then spreads the discount over each dish's sub
 * items. Apply records the outcome in the shared PromoState maps, while CanApply(PromoContext,
 * PromoState) runs the same calculation as a trial and keeps nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;

/// <summary>
/// 优惠券类型
/// </summary>
public class DiscountCouponVModel : ConsumeCouponVModel<CouponDiscountScopeRuleConfig, CouponDiscountPreferentialRuleConfig>
{
    /// <summary>
    /// A null PromoRuleVm makes the switch input null, which falls to the default arm, so the
    /// coupon is treated as Shared with member promos. Superposition maps to Stackable and NoShare
    /// to Mutex.
    /// </summary>
    public override PromoRelationType MemberPromoRelationType => PromoRuleVm?.MemberActivityShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            _ => PromoRelationType.Shared
        };

    /// <summary>
    /// Uses the same mapping as MemberPromoRelationType, but reads ActivityShareType to set how the
    /// coupon relates to activity promos.
    /// </summary>
    public override PromoRelationType ActivityPromoRelationType => PromoRuleVm?.ActivityShareType switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            _ => PromoRelationType.Shared
        };

    public override int DefaultPriority => 11;

    /// <summary>
    /// This per-item check does no scope work itself and relies on the CheckScopeIsOk value left by
    /// an earlier CanApplyByScope call, so calling it before that call returns false.
    /// </summary>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        if (!CheckScopeIsOk)
        {
            return false;
        }

        // Only OrderItemData rows are judged; any other IOrderItem is rejected.
        var productItem = item as OrderItemData;
        if (productItem == null)
        {
            return false;
        }

        //赠菜或规格为厨房留言不参与任何优惠
        if (productItem.PackageFlag == OrderDishPackageFlag.Child
            || productItem.ItemType == OrderDishItemType.Cooking)
        {
            // Package child rows and Cooking rows return true without any channel or dish check.
            return true;
        }

        var canApplyDishConfigs = this.DishConfigs;

        // In all-dish mode the dish configs act as an exclusion list; otherwise they act as an
        // inclusion list. A dish matches on item and spec together, and a dish type matches on
        // ItemTypeId alone.
        if (this.ScopeConfig.IsAllDish)
        {
            //可用微信渠道 当前商品下单渠道如果有一个渠道不被支持则不可使用
            if (this.ScopeConfig.CouponChannels?.Contains(order.ChannelType) == false)
            {
                this.NotUseReason = "当前渠道不可用";
                return false;
            }

            // Example: with an ExcludeDish config for item 5 spec 2, item 5 with spec 3 still
            // passes, because both ids must match.
            if (canApplyDishConfigs.Any(c => c.Type == DishDataType.ExcludeDishType && c.ItemId == productItem.ItemTypeId
                                              || c.Type == DishDataType.ExcludeDish && c.ItemId == productItem.ItemId && c.SpecId == productItem.SpecId))
            {
                this.NotUseReason = "没有适用菜品";
                return false;
            }
        }
        else
        {
            if (!canApplyDishConfigs.Any(c => c.Type == DishDataType.DishType && c.ItemId == productItem.ItemTypeId
                                              || c.Type == DishDataType.Dish && c.ItemId == productItem.ItemId && c.SpecId == productItem.SpecId))
            {
                this.NotUseReason = "没有适用菜品";
                return false;
            }
        }

        return true;
    }

    public override bool CanApplyByScope(OrderData order, 
        MemberPayStatus memberPayStatus, 
        CardVModel? cardInfo,
        List<DateTime> holidays)
    {
        // Apply and CanApply(OrderData, IOrderItem) test the stored flag, so this call must come
        // before them on the same instance.
        this.CheckScopeIsOk = this.CheckScope(order, memberPayStatus, cardInfo, holidays);
        return this.CheckScopeIsOk;
    }
    
    private bool CheckScope(OrderData order,
        MemberPayStatus memberPayStatus,
        CardVModel? cardInfo,
        List<DateTime> holidays)
    {
        // All time checks use the coupon's FetchTime, not the order's time.
        var fethchTime = this.FetchTime;

        if (this.TimeConfig.IsDisableStatutoryHoliday)
        {
            // Only the date part is compared, so a holiday entry on the same calendar day blocks
            // the coupon whatever its time of day.
            bool isHolidays = holidays.Exists(h => h.Date == fethchTime.Date);
            if (isHolidays)
            {
                this.NotUseReason = "不在可用节假日内";
                return false;
            }
        }

        if (!CheckTimeScope(this.TimeConfig, fethchTime))
        {
            this.NotUseReason = "不在可用时间范围内";
            return false;
        }

        if (this.ScopeConfig != null)
        {
            // A null CouponChannels list lets every channel through, because the null-conditional
            // yields null and null == false is false.
            if (ScopeConfig.CouponChannels?.Contains(order.ChannelType) == false)
            {
                this.NotUseReason = "当前渠道不可用";
                return false;
            }

            if (this.ScopeConfig.IsAllShop)
            {
                // For all-shop coupons a null ExcludeOrgIds excludes nothing. For listed-shop
                // coupons below, a null OrgIds fails the test, because null != true is true.
                if (this.ScopeConfig.ExcludeOrgIds?.Contains(order.OrgId) == true)
                {
                    this.NotUseReason = "当前门店不可用";
                    return false;
                }
            }
            else
            {
                if (this.ScopeConfig.OrgIds?.Contains(order.OrgId) != true)
                {
                    this.NotUseReason = "当前门店不可用";
                    return false;
                }
            }
        }
        else
        {
            // A coupon with no ScopeConfig is rejected without setting NotUseReason.
            return false;
        }


        //储值支付次数限制
        //PaymentLimitType  无限制,含储值,仅储值
        if (this.PromoRuleVm != null)
        {
            // SelfPay needs some stored-value payment, meaning any status except None;
            // OnlyOrderPay needs MemberPayStatus.All. Any other limit type, or a null PromoRuleVm,
            // passes.
            if (this.PromoRuleVm.PaymentLimitType == PaymentLimitType.SelfPay)
            {
                //含储值支付才能使用
                if (memberPayStatus == MemberPayStatus.None)
                {
                    this.NotUseReason = "含储值支付才能使用";
                    return false;
                }
            }
            else if (this.PromoRuleVm.PaymentLimitType == PaymentLimitType.OnlyOrderPay)
            {
                //仅储值支付才能使用
                if (memberPayStatus != MemberPayStatus.All)
                {
                    this.NotUseReason = "仅储值支付才能使用";
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Commits the coupon. The items it discounts are appended to PromoItemMaps under this
    /// instance, and this instance is added to each discounted item's list in ProductPromoMaps,
    /// where later promos look for conflicts and same-template use.
    /// </summary>
    internal override void Apply(PromoContext context, PromoState state)
    {
        if (!this.CheckScopeIsOk)
        {
            return;
        }

        var orderItems = context.OrderItems;

        var productPromoMaps = state.ProductPromoMaps;

        var promoItemMaps = state.PromoItemMaps;

        var promoItems = state.ItemAppliedAmount;

        //计算 适用菜品 优惠菜品
        if (!this.TryPromoItem(orderItems, productPromoMaps, promoItemMaps, promoItems, out var currentItmePromos)) return;

        // Appending rather than replacing keeps the entries from an earlier Apply of the same
        // instance.
        if (!promoItemMaps.ContainsKey(this))
        {
            promoItemMaps[this] = new List<ItemPromoVModel>();
        }

        promoItemMaps[this].AddRange(currentItmePromos);

        foreach (var itmePromo in currentItmePromos)
        {
            if (!productPromoMaps.TryGetValue(itmePromo.Id, out var previousProductPromos))
            {
                previousProductPromos = new List<PromoBaseVModel>();
                productPromoMaps[itmePromo.Id] = previousProductPromos;
            }

            previousProductPromos.Add(this);
        }
    }

    /// <summary>
    /// Returns false with NotUseReason set at the first rule that fails; on success
    /// resultItemPromos holds the item discounts and NotUseReason is cleared.
    /// </summary>
    private bool TryPromoItem(List<OrderItemData> orderItems,
        Dictionary<long, List<PromoBaseVModel>> productPromoMaps,
        Dictionary<PromoBaseVModel, List<ItemPromoVModel>> promoItemMaps,
        Dictionary<long, decimal> promoItems,
        out List<ItemPromoVModel> resultItemPromos)
    {
        resultItemPromos = new List<ItemPromoVModel>();

        //每日使用次数限制
        if (this.PromoRuleVm.IsDayLimitMaxNum)
        {
            // Adds the coupons of the same template already committed in this calculation to
            // DayUseCount. Example: DayUseCount 1, one other coupon of the template already in
            // PromoItemMaps and DayLimitMaxNum 2 give 2 >= 2, so this coupon is refused.
            int dayUseCount = this.DayUseCount
                              + promoItemMaps.Keys.Where(c => c is BaseCouponVModel productPromo && productPromo.TemplateRecordId == this.TemplateRecordId).Count();

            if (dayUseCount >= this.PromoRuleVm.DayLimitMaxNum)
            {
                this.NotUseReason = "已超过每天每人使用张数限制";
                return false;
            }
        }

        IEnumerable<OrderItemData> availableItems = Array.Empty<OrderItemData>();

        //过滤掉可用菜品和菜品类型

        {
            //获取是排除菜品和菜品类型的ID
            var excludeDiahes = this.DishConfigs.Where(c => c.Type == DishDataType.ExcludeDish).Select(c => $"{c.ItemId}_{c.SpecId}").ToHashSet();
            // Excluded dishes are keyed as "ItemId_SpecId" strings so that item and spec must both
            // match, while excluded types compare ItemTypeId only.
            var excludeDihesTypes = this.DishConfigs.Where(c => c.Type == DishDataType.ExcludeDishType).Select(c => c.ItemId).ToList();

            // In both branches only Dish rows that are not package children can become candidates.
            availableItems = this.ScopeConfig.IsAllDish
                ? orderItems
                    .Where(c => c.ItemType == OrderDishItemType.Dish && c.PackageFlag != OrderDishPackageFlag.Child)
                    .Where(c => !excludeDiahes.Contains($"{c.ItemId}_{c.SpecId}")
                                && !excludeDihesTypes.Contains(c.ItemTypeId))
                : orderItems
                    .Where(c => c.ItemType == OrderDishItemType.Dish && c.PackageFlag != OrderDishPackageFlag.Child)
                    .Where(c => this.DishConfigs.Any(d => d.Type == DishDataType.Dish && d.ItemId == c.ItemId && d.SpecId == c.SpecId)
                                || this.DishConfigs.Any(d => d.Type == DishDataType.DishType && d.ItemId == c.ItemTypeId));
        }

        //无可用消费商品 不做优惠
        if (!availableItems.Any())
        {
            this.NotUseReason = "没有适用菜品";
            return false;
        }

        var productPromoItemChainedExcludedAvailableItems = new List<OrderItemData>();
        foreach (var availableItem in availableItems)
        {
            // A dish is dropped when CanApplyRule rejects the promos already recorded on it.
            if (productPromoMaps.TryGetValue(availableItem.Id, out var previousProductPromos)
                && !this.CanApplyRule(previousProductPromos, out var previousProductPromo))
            {
                this.NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{previousProductPromo.Name}]";
            }
            else
            {
                productPromoItemChainedExcludedAvailableItems.Add(availableItem);
            }
        }

        if (productPromoItemChainedExcludedAvailableItems.Count == 0)
        {
            this.NotUseReason = "没有适用菜品";
            return false;
        }

        availableItems = productPromoItemChainedExcludedAvailableItems;

        //订单金额是否达到满减设定值
        if (this.PromoRuleVm.PreferentialType == CouponPreferentialType.OrderSatisfy)
        {
            var satisfyAmount = this.PromoRuleVm.SatisfyAmount;

            // The Order condition measures the whole order; otherwise only the surviving eligible
            // dishes count. Package main rows are left out in both cases. Example: a SatisfyAmount
            // of 100 against an eligible total of 80 fails with the threshold message.
            var itemsAmount = this.PromoRuleVm.PreferentialCondition == VoucherPreferentialCondition.Order
                ? orderItems.Where(x => x.PackageFlag != OrderDishPackageFlag.Main).Sum(x => x.TotalOriginAmount)
                : availableItems.Where(x => x.PackageFlag != OrderDishPackageFlag.Main).Sum(x => x.TotalOriginAmount);

            if (itemsAmount < satisfyAmount)
            {
                this.NotUseReason = $"菜品金额未达到门槛金额{satisfyAmount}元";

                return false;
            }
        }

        // Without a count limit this stays at int.MaxValue, which works as no limit.
        var limitPreferentialNum = (decimal)int.MaxValue;

        //限制优惠菜品单数
        if (this.PromoRuleVm.IsLimitPreferentialNum)
        {
            if (this.PromoRuleVm.LimitPreferentialNum <= 0)
            {
                this.NotUseReason = "无满足条件";
                return false;
            }

            limitPreferentialNum = this.PromoRuleVm.LimitPreferentialNum;

            //优先级 降序
            if (this.PromoRuleVm.DiscountGoodType == DiscountGoodType.Desc)
            {
                // The ordering decides which dishes use up the limited count: Desc discounts the
                // dearest dishes first, Asc the cheapest. Any other value keeps the existing
                // order.
                availableItems = availableItems.OrderByDescending(c => c.ItemOriginPrice).ToList();
            }
            //优先级 升序
            else if (this.PromoRuleVm.DiscountGoodType == DiscountGoodType.Asc)
            {
                availableItems = availableItems.OrderBy(c => c.ItemOriginPrice).ToList();
            }
        }

        //可优惠上限金额
        var availableMaxDeduction = this.PromoRuleVm.MaxPreferentialAmount <= 0 ? decimal.MaxValue : this.PromoRuleVm.MaxPreferentialAmount;

        foreach (var availableItem in availableItems)
        {
            if (limitPreferentialNum <= 0)
            {
                break;
            }

            //可优惠额度已用完
            if (availableMaxDeduction <= 0)
            {
                break;
            }

            //-----------------------------------------订单总金额
            var allSubItems = new List<OrderItemData>();
            // Gathers the dish's sub items into allSubItems, and the discount is spread over these
            // rather than over the anchor row.
            OrderModel.GetItemAllSubItems(allSubItems, availableItem, false, false);

            var allSubItemsWhereFodod = allSubItems.Where(c => c.PackageFlag != OrderDishPackageFlag.Main);
            if (!this.PromoRuleVm.IsHaveFeedingDish)
            {
                allSubItemsWhereFodod = allSubItemsWhereFodod.Where(x => x.ItemType != OrderDishItemType.Feeding);
            }

            // The base is what remains of each sub item after earlier promos, read from
            // ItemAppliedAmount, with zero when the item is absent. Example: an origin of 30 with
            // 10 already applied leaves 20.
            var allSubPromoAmount = allSubItemsWhereFodod.Sum(item => item.ItemOriginAmount - promoItems.GetValueOrDefault(item.Id));

            // Dishes with nothing left to discount are skipped without using up the count or the
            // cap.
            if (allSubPromoAmount <= 0 || !allSubItemsWhereFodod.Any())
            {
                continue;
            }

            var itemNum = Math.Min(availableItem.ItemNum, limitPreferentialNum);
            // PreferentialDiscount is on a ten-point scale: with 8 and a base of 50, amount is 50
            // - 0.8 * 50 = 10. The amount is computed on the whole base; itemNum is passed on
            // separately and counted against the limit.
            var amount = (allSubPromoAmount - ((this.PromoRuleVm.PreferentialDiscount / 10) * allSubPromoAmount)).ToFixed(2);
            var priceAmount = Math.Min(amount, availableMaxDeduction);
            // The capped amount becomes a ratio of the base, e.g. 10 / 50 = 0.2, which
            // ItemCalcPromoAmount receives together with the sub items. If the cap has shrunk
            // priceAmount to 4, the ratio is 0.08.
            var itemDiscount = priceAmount / allSubPromoAmount;

            resultItemPromos.AddRange(PromoBaseVModel.ItemCalcPromoAmount(itemDiscount, promoItems, allSubPromoAmount, itemNum, allSubItemsWhereFodod));

            // Example: a limit of 3 and a dish with ItemNum 2 uses 2, leaving 1 for the next dish,
            // which then gets Math.Min(ItemNum, 1).
            limitPreferentialNum -= itemNum;

            //-----------------------------------------最大优惠金额

            availableMaxDeduction -= priceAmount;

            //菜品打包
            if (availableItem.PackageFlag == OrderDishPackageFlag.Main)
            {
                // Package main dishes get the capped priceAmount, after their sub items were
                // already built above.
                NotShareDirectlyToItem([availableItem], priceAmount, resultItemPromos, promoItems, decimal.Zero);
            }

        }

        // Reached when no candidate dish produced an item promo.
        if (resultItemPromos.Count == 0)
        {
            this.NotUseReason = "无可抵扣金额";
            return false;
        }

        this.NotUseReason = string.Empty;
        return true;
    }

    /// <summary>
    /// This trial run repeats the scope check, which also refreshes CheckScopeIsOk. It then runs
    /// TryPromoItem, throws away the item promos and, unlike Apply, records nothing in
    /// ProductPromoMaps or PromoItemMaps.
    /// </summary>
    public override bool CanApply(PromoContext context, PromoState state)
    {
        //PromoContext
        var orderData = context.Order;
        var orderItems = context.OrderItems;

        //PromoState
        var productPromoMaps = state.ProductPromoMaps;
        var promoItemMaps = state.PromoItemMaps;

        //PromoContext, PromoState
        var cardInfo = context.CardInfo;
        var memberPayStatus = context.MemberPayStatus;
        var holidays = context.Holidays;
        var promoItems = state.ItemAppliedAmount;

        //条件检查
        if (!this.CanApplyByScope(orderData, memberPayStatus, cardInfo, holidays))
        {
            return false;
        }

        // The trial runs on the list returned by ObjectCopyUtil.DeepCloneByEmit instead of on
        // context.OrderItems, while the state dictionaries are passed as they are.
        var clonedOrderItems = ObjectCopyUtil.DeepCloneByEmit(orderItems.ToList());

        if (!this.TryPromoItem(clonedOrderItems, productPromoMaps, promoItemMaps, promoItems, out _))
        {
            return false;
        }

        // Clears any reason left from earlier checks, so a successful trial reports none.
        this.NotUseReason = string.Empty;
        return true;
    }
}
