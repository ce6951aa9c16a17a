/*
 * Applies a member-price promotion to an order for a member card, and is the shared base for
 * member activities. CanApplyByScope checks the card, holidays, the time window, channel, card
 * type and payment condition, and stores the result in CheckScopeIsOk. Apply returns early unless
 * that flag is set, so a scope check must run on the same instance first. CalCouponPrice picks a
 * card-level equity and works out a reduction for each eligible dish, skipping dishes with mutex
 * promos, units already used and units past the dish-count limit. Apply then writes the reductions
 * into the PromoState maps that later promotions read.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using Mapster;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

/// <summary>
/// 会员价活动
/// </summary>
[GenerateMapper]
public class PromoActivityMemberPriceVModel : PromoBaseMemberActivityVModel<MemberPriceRewardConfig, MemberPriceScopeRuleConfig>
{
    public override PromotionCode PromoCode => PromotionCode.ACTIVITE_MEMBER_PRICE;

    /// <summary>
    /// A missing reward config, or a share type not listed here, falls back to Shared.
    /// </summary>
    public override PromoRelationType CouponPromoRelationType =>
        (RewardConfig?.CouponShareType ?? ShareExcludeType.Share) switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.Share => PromoRelationType.Shared,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            _ => PromoRelationType.Shared
        };

    /// <summary>
    /// Uses the same mapping as the coupon relation, but reads ActivityShareType.
    /// </summary>
    public override PromoRelationType ActivityPromoRelationType =>
        (RewardConfig?.ActivityShareType ?? ShareExcludeType.Share) switch
        {
            ShareExcludeType.Superposition => PromoRelationType.Stackable,
            ShareExcludeType.Share => PromoRelationType.Shared,
            ShareExcludeType.NoShare => PromoRelationType.Mutex,
            _ => PromoRelationType.Shared
        };

    /// <summary>
    /// Each hit item is added to this promo's list in PromoItemMaps, and so are the children of a
    /// package main item. This promo is also added to ProductPromoMaps under each of those item
    /// ids, which CalCouponPrice consults for mutex checks.
    /// </summary>
    internal override void Apply(PromoContext context, PromoState state)
    {
        base.Apply(context, state);

        // CheckScopeIsOk is only set by CanApplyByScope, so without a prior scope check on this
        // instance nothing is applied.
        if (!CheckScopeIsOk)
            return;

        var orderItems = context.OrderItems;

        var cardInfo = context.CardInfo;

        var productPromoMaps = state.ProductPromoMaps;
        var promoItemMaps = state.PromoItemMaps;
        var itemAppliedAmount = state.ItemAppliedAmount;

        // Reductions are computed from the state passed here, so earlier applied amounts and units
        // are taken into account.
        if (CalCouponPrice(orderItems, productPromoMaps, itemAppliedAmount, cardInfo, state,
                out var totalPromoItems))
        {
            if (!promoItemMaps.ContainsKey(this))
            {
                // The list is created only once, so a repeated Apply appends to it.
                promoItemMaps[this] = [];
            }

            foreach (var data in totalPromoItems)
            {
                // Item1 is the order item id, Item2 the units, Item3 the configured value and
                // Item4 the reduction. The ids come from this same orderItems list, so First finds
                // a match.
                var item = orderItems.First(t => t.Id == data.Item1);

                var promoNum = data.Item2;

                var promoAmount = data.Item4;

                var promoValue = data.Item3;

                var temp = new ItemPromoVModel
                {
                    Id = item.Id,
                    ItemId = item.ItemId,
                    ItemType = item.ItemType,
                    Name = item.ItemName,
                    Num = promoNum,
                    ParentId = item.ParentItemId,
                    PromoAmount = promoAmount,
                    PromoValue = promoValue,
                    ItemProperty = item.DishProperty,
                    ItemAmount = item.ItemOriginAmount - itemAppliedAmount.GetValueOrDefault(item.Id)
                };

                List<ItemPromoVModel> list = [temp];

                if (item.PackageFlag == OrderDishPackageFlag.Main)
                {
                    OrderModel.GetItemAllSubItems([], item);
                    // The rate passed on is the reduction over the main item's remaining amount;
                    // for example, 10 off a remaining 50 gives 0.2.
                    var promoPackageItems = PromoBaseVModel.ItemCalcPromoAmount(
                        promoAmount / (item.ItemOriginAmount - itemAppliedAmount.GetValueOrDefault(item.Id)),
                        itemAppliedAmount, promoAmount, promoNum, item.PackageChildItems);
                    list.AddRange(promoPackageItems);
                }

                promoItemMaps[this].AddRange(list);
                foreach (var i in list)
                {
                    // The first promo to hit an item creates that item's list.
                    if (!productPromoMaps.TryGetValue(i.Id, out var value))
                    {
                        value = [];
                        productPromoMaps[i.Id] = value;
                    }

                    value.Add(this);
                }
            }
        }
    }

    /// <summary>
    /// Returns false and sets NotUseReason when nothing qualifies. Otherwise it fills
    /// totalPromoItems with (id, units, configured value, reduction), clears the reason and returns
    /// true. It writes only NotUseReason and the out list, not the state maps.
    /// </summary>
    private bool CalCouponPrice(List<OrderItemData> userOrderItems, Dictionary<long, List<PromoBaseVModel>> productPromoMaps,
        Dictionary<long, decimal> itemAppliedAmount, CardVModel? cardInfo,
        PromoState state,
        out List<(long, decimal, decimal, decimal)> totalPromoItems)
    {
        totalPromoItems = [];

        // Package main items stay in; their children are excluded here.
        var dishItems =
            userOrderItems.AsEnumerable().Where(t =>
                t is { ItemType: OrderDishItemType.Dish, PackageFlag: not OrderDishPackageFlag.Child });

        var dishConfigs = DishConfigs;

        // Takes the first entry whose level is 0 or the card's level and that grants some equity.
        // If both kinds of entry exist, list order decides which one wins.
        var item = RewardConfig?.CardLevelRewardConfigs?.FirstOrDefault(t => (t.CardLevelId == 0 || t.CardLevelId == cardInfo.LevelId)
                                                                    && t.EquityType != PreferentialEquityType.NoPreferential);
        if (item == null)
        {
            NotUseReason = "没有适用会员等级";
            return false;
        }

        if (item.EquityType == PreferentialEquityType.DishPreferential)
        {
            // Dish-level equity narrows the default filter to the configured dish and spec pairs;
            // package children get their share through their main item.
            dishItems = dishItems.Where(t => dishConfigs.Any(m => m.DataId == t.ItemId && m.SpecId == t.SpecId));
        }

        if (!dishItems.Any())
        {
            NotUseReason = "没有适用菜品";
            return false;
        }

        List<OrderItemData> nonMutexItems = [];

        //先过滤互斥菜品
        foreach (var dishItem in dishItems)
        {
            // A conflict skips only this dish; the reason is kept in case no dish remains.
            if (productPromoMaps.TryGetValue(dishItem.Id, out var l))
            {
                if (!CanApplyRule(l, out var p))
                {
                    NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{p.Name}]";
                    continue;
                }
            }

            nonMutexItems.Add(dishItem);
        }

        if (nonMutexItems.Count == 0)
        {
            // Keeps the mutex reason from the loop if one was set.
            if (string.IsNullOrWhiteSpace(NotUseReason))
            {
                NotUseReason = "没有适用菜品";
            }

            return false;
        }

        var useCount = 0.0M;

        // Multiplying by decimal.One yields a decimal; 0 means there is no limit.
        var maxDishCount = (RewardConfig.IsLimitDishCount ? RewardConfig.LimitDishCount : 0) * decimal.One;

        foreach (var t in nonMutexItems)
        {
            PromoActivityDetailSettingModel? detailSetting = null;

            if (item.EquityType == PreferentialEquityType.DishPreferential)
            {
                // dishItems was already narrowed to dishes with a matching config, so Find finds
                // one here.
                var detailConfig = dishConfigs.Find(m => m.DataId == t.ItemId && m.SpecId == t.SpecId);
                if (detailConfig != null)
                {
                    detailSetting = new PromoActivityDetailSettingModel
                    {
                        PreferentialType = detailConfig.Setting.PreferentialType,
                        PromoValue = detailConfig.Setting.PromoValue
                    };
                }
            }
            else
            {
                // Level-wide equity treats the level's Discount as a discount on every eligible
                // dish.
                detailSetting = new PromoActivityDetailSettingModel
                {
                    PreferentialType = PreferentialType.Discount,
                    PromoValue = item.Discount
                };
            }

            // This is the whole line's amount left after earlier promotions, not a per-unit
            // amount.
            var orderAmount = t.ItemOriginAmount - itemAppliedAmount.GetValueOrDefault(t.Id);

            #region 计算应该计算的占餐数量

            // The large starting value stands for unlimited when no dish-count limit is set.
            var currOptQty = new decimal(99999999);
            if (maxDishCount > 0)
            {
                //如果有设置活动最大参与菜品数量
                currOptQty = maxDishCount - useCount;
                currOptQty = Math.Max(currOptQty, 0);
            }

            #endregion

            #region 菜品计算时候的可用数量

            // GetAppliedNum gives the units of this item already taken. With 5 ordered, 2 taken
            // and 1 left under the limit, num is min(max(5 - 2, 0), 1) = 1.
            var tempPolymerize = state?.GetAppliedNum(t.Id) ?? 0;

            var num = Math.Min(Math.Max(t.ItemNum - tempPolymerize, 0), currOptQty);
            if (num <= 0)
            {
                NotUseReason = "没有适用菜品";
                // Only this dish is skipped; later dishes are still tried.
                continue;
            }

            #endregion

            var promoAmount = 0.0M;

            if (detailSetting.PreferentialType == PreferentialType.SpecialPrice)
            {
                // A special price is a per-unit target price, so the reduction is the remaining
                // amount of the num units minus price × num. For example, 100 left on 2 units,
                // price 30 and num 2 give 100 - 60 = 40.
                promoAmount = (orderAmount * num / t.ItemNum - detailSetting.PromoValue * num).ToFixed();
            }
            else if (detailSetting.PreferentialType == PreferentialType.Discount)
            {
                // PromoValue is read as tenths, so 8 gives 0.8 of the remaining amount; with 100
                // left on 4 units and num 2 the reduction is 2 * (100 - 8 * 0.1 * 100) / 4 = 10.
                // Only the share of the num units is reduced, as the dish discount activity does.
                promoAmount = (num * (orderAmount - detailSetting.PromoValue * 0.1M * orderAmount) / t.ItemNum).ToFixed();
            }
            else if (detailSetting.PreferentialType == PreferentialType.AmountReduce)
            {
                // A fixed reduction per unit: 5 × num 2 gives 10, capped by the remaining amount
                // of the num units.
                promoAmount = Math.Min(detailSetting.PromoValue * num, orderAmount * num / t.ItemNum).ToFixed();
            }
            else
            {
                // Preferential types other than these three give no reduction.
                continue;
            }

            // A special price above the current unit amount gives a negative reduction, so the
            // dish is skipped.
            if (promoAmount <= 0)
                continue;

            // Only units that produced a reduction count toward the dish-count limit.
            useCount += num;

            totalPromoItems.Add((t.Id, num, detailSetting.PromoValue, promoAmount));
        }

        if (totalPromoItems.Count == 0)
        {
            NotUseReason = "没有适用菜品";
            return false;
        }

        // Clears any reason left by dishes that were skipped while others succeeded.
        NotUseReason = string.Empty;
        return true;
    }

    /// <summary>
    /// Per-item check: once the scope has passed, only OrderItemData items are accepted.
    /// </summary>
    public override bool CanApply(OrderData order, IOrderItem item)
    {
        if (!CheckScopeIsOk)
            return false;

        if (item is OrderItemData)
        {
            return true;
        }

        return false;
    }

    public override bool CanApplyByScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel? cardInfo,
        List<DateTime> holidays)
    {
        // The stored result is what Apply and the per-item CanApply read later.
        CheckScopeIsOk = GetCanApplyScope(order, memberPayStatus, cardInfo, holidays);
        return CheckScopeIsOk;
    }

    private bool GetCanApplyScope(OrderData order, MemberPayStatus memberPayStatus, CardVModel? cardInfo,
        List<DateTime> holidays)
    {
        // No reason is set here; CanApply(context, state) sets one before it calls this.
        if (cardInfo == null)
            return false;

        var fethchTime = FetchTime;

        // Only date parts are compared, so any time on a listed holiday matches.
        if (TimeConfig.IsDisableStatutoryHoliday && holidays.Exists(t => t.Date == fethchTime.Date))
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
            //判断渠道
            if (ScopeConfig.Channels?.Contains(order.ChannelType) == false)
            {
                NotUseReason = "当前渠道不可用";
                return false;
            }

            //会员类型不符合要求判断
            if (ScopeConfig.CardTypeId != cardInfo.CardTypeId)
            {
                NotUseReason = "当前卡类型不适用";
                return false;
            }
        }
        else
        {
            NotUseReason = "未配置使用范围";
            return false;
        }

        if (RewardConfig != null)
        {
            // SelfPay needs at least some stored-value payment (any status but None), and
            // OnlyOrderPay needs All. Other limit types add no condition.
            if (RewardConfig.PaymentLimitType == PaymentLimitType.SelfPay)
            {
                //判断使用条件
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
    /// Runs the full check as a dry run: card, scope, then CalCouponPrice. The computed items are
    /// discarded and the state maps are not changed, but CheckScopeIsOk is updated.
    /// </summary>
    public override bool CanApply(PromoContext context, PromoState state)
    {
        var order = context.Order;

        var orderItems = context.OrderItems;

        var productPromoMaps = state.ProductPromoMaps;
        var cardInfo = context.CardInfo;

        var memberPayStatus = context.MemberPayStatus;
        var holidays = context.Holidays;

        if (cardInfo == null)
        {
            NotUseReason = "没有会员卡";
            return false;
        }

        if (!CanApplyByScope(order, memberPayStatus, cardInfo, holidays))
        {
            return false;
        }

        var itemAppliedAmount = state.ItemAppliedAmount;


        if (!CalCouponPrice(orderItems.ToList(), productPromoMaps, itemAppliedAmount, cardInfo, state,
                out var promoItems))
        {
            return false;
        }

        NotUseReason = string.Empty;
        return true;
    }
}

/// <summary>
/// 活动VModel
/// </summary>
public abstract class
    PromoBaseMemberActivityVModel<TRewardConfig, TScopeConfig> : PromoBaseActivityDataVModel
{
    /// <summary>
    /// Lazy caches for the two configs, filled from Activity's JSON on first read.
    /// </summary>
    private TRewardConfig? _rewardConfig;

    private TScopeConfig? _activityUseScopeConfig;

    public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;

    public override long EquitiesCardId => 0;

    /// <summary>
    /// 奖励配置
    /// </summary>
    public TRewardConfig RewardConfig
    {
        get
        {
            // Because ??= assigns only when the field is null, a config that deserializes to null
            // is deserialized again on the next read.
            return _rewardConfig ??=
                SystemJsonConvert.Deserialize<TRewardConfig>(Activity.RewardConfig);
        }
    }

    /// <summary>
    /// 范围配置
    /// </summary>
    public TScopeConfig ScopeConfig
    {
        get
        {
            return _activityUseScopeConfig ??=
                SystemJsonConvert.Deserialize<TScopeConfig>(Activity.ScopeConfig);
        }
    }

    public override OrderPromoType CurrentPromoType => OrderPromoType.MemberActivity;

    public override PromoRelationType MemberPromoRelationType => PromoRelationType.Shared;

    public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;

    public override bool IsAutoUse(ChannelType channelType)
    {
        return true;
    }

    public override int ActivityType => Activity.ActivityType;

    public override string ActivityTypeName => ((PromotionActivityType)Activity.ActivityType).GetDescription();
    public override string Name => Activity.ActivityName;

    public override OrderPromoType PType => OrderPromoType.MemberActivity;

    /// <summary>
    /// Every member activity reports the same id, and assignments are ignored.
    /// </summary>
    public override string UniqueId
    {
        get => "MEMBER_ACTIVITY";
        set { }
    }

    public override int DefaultPriority => 8;
}

public class MemCardType
{
    public bool IsAll { get; set; }
    public long CardTypeId { get; set; }

    public List<long>? CardLevels { get; set; }
}
