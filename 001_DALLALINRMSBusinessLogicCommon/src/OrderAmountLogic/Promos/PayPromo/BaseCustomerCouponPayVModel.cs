/*
 * Works out how much a customer's payment voucher can deduct from an order and splits that amount
 * over dishes and service fees. Init takes the order rows, fee rows and shared promo maps from the
 * context and state, totals what earlier promos left on each row, resets the payment figures and
 * runs Calc. Calc checks the voucher's dates, weekdays and mutual exclusions, then picks a money
 * or dish evaluator by CouponType. On success it writes the figures to PayData and registers this
 * promo in the shared maps, so promos evaluated later see it. CanApply runs the date, weekday and
 * per-row checks and the same evaluators to answer yes or no, without that registration.
 */
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo;

/// <summary>
/// The usage-count step casts every promo that reports both PayCashCoupon and PAY_CASH_COUPON_PROMO
/// to this type. A promo with that pair that does not derive from it makes the cast throw, which
/// Init and CanApply catch and log.
/// </summary>
public abstract class BaseCustomerCouponPayVModel : BasePayPromoVModel
{
    /// <summary>
    /// Holds the amounts earlier promos already took, keyed by order item or fee Id. Init and
    /// CanApply point it at the dictionary held by state.ItemAppliedAmount, and this class only
    /// reads it. A missing Id reads as zero through GetValueOrDefault.
    /// </summary>
    private Dictionary<long, decimal> itemPromoAmountMaps = new();

    /// <summary>
    /// Holds the order rows to evaluate. In CanApply these are the lists returned by
    /// DeepCloneByEmit, and the per-row BizExtraVm amounts the evaluators add land on whatever
    /// objects this holds.
    /// </summary>
    private IEnumerable<OrderItemData> orderItems;

    /// <summary>
    /// Holds the fee rows. Only service fees allowed by their plan can take a share, but the
    /// remaining amount of every fee counts toward orderAmount.
    /// </summary>
    private IEnumerable<OrderFeeData> orderFees;

    /// <summary>
    /// Maps each applied promo to its per-row deductions. Its keys are scanned for earlier
    /// vouchers' usage, and a successful Calc adds this instance as a key.
    /// </summary>
    private Dictionary<PromoBaseVModel, List<ItemPromoVModel>> promoItemMaps;

    /// <summary>
    /// Maps a row Id to the promos already applied to it. CanApplyRule reads these lists to drop
    /// rows, and a successful Calc appends this instance to the list of every row it deducted from,
    /// creating the list when absent.
    /// </summary>
    private Dictionary<long, List<PromoBaseVModel>> productPromoMaps;

    /// <summary>
    /// Equals allDishAmount plus the remaining amount of every fee row of any type. The money
    /// evaluator tests its OrderSatisfy and AmountSatisfy thresholds against this value, inclusive
    /// of equality.
    /// </summary>
    private decimal orderAmount;
    /// <summary>
    /// Sums the remaining amounts of rows that are neither returned nor package main rows, so a
    /// package counts once through its children. The dish evaluator compares thresholds against it
    /// with a strict greater-than.
    /// </summary>
    private decimal allDishAmount;

    /// <summary>
    /// 优惠券使用数量的映射
    /// </summary>
    private Dictionary<long, int> deductionCouponTotalUseNumMap;

    /// <summary>
    /// 适用菜品设置
    /// </summary>
    [IgnoreMember]
    [JsonIgnore, Newtonsoft.Json.JsonIgnore]
    public List<DeductionCouponDishVModel> DishConfigs { get; set; }
    /// <summary>
    /// All three identifiers report the pay-cash-coupon kind, which is exactly the pair the usage
    /// query filters on. So once this instance is a key in promoItemMaps, its UsedCouponNum counts
    /// toward its coupon's total for promos evaluated later.
    /// </summary>
    public override OrderPromoType PType => OrderPromoType.PayCashCoupon;
    public override OrderPromoType CurrentPromoType => OrderPromoType.PayCashCoupon;
    public override PromotionCode PromoCode => PromotionCode.PAY_CASH_COUPON_PROMO;
    /// <summary>
    /// This is null when PayData.CouponExtraVm is null. Calc and CanApply treat that as a missing
    /// voucher and stop before any evaluator reads it.
    /// </summary>
    protected DeductionCouponVModel Coupon => this.PayData.CouponExtraVm?.CouponInfo;


    protected BaseCustomerCouponPayVModel()
    {

    }

    /// <summary>
    /// Gives the remaining amount of a row, which is its original amount minus what earlier promos
    /// took. Example: origin 50 with 10 already applied gives 40.
    /// </summary>
    private decimal GetItemAmount(OrderItemData entry) => entry.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(entry.Id);
    private decimal GetItemAmount(OrderFeeData entry) => entry.OriginAmount - itemPromoAmountMaps.GetValueOrDefault(entry.Id);
    /// <summary>
    /// A row qualifies only if it is not returned and still has a positive remaining amount. A row
    /// with origin 50 and 50 already applied is dropped.
    /// </summary>
    private bool FilterItem(OrderItemData entry) => entry.IsReturn == 0 && entry.ItemOriginAmount > itemPromoAmountMaps.GetValueOrDefault(entry.Id);

    /// <summary>
    /// Sets the fields every helper reads, so it must run before Calc. Calc's result goes only to
    /// PayData and the shared maps. Any exception from the usage query or from Calc is logged and
    /// swallowed, which leaves PayData at whatever point the run reached.
    /// </summary>
    internal override void Init(PromoContext context, PromoState state)
    {
        this.orderItems = context.OrderItems;
        this.orderFees = context.FeeItems;
        this.promoItemMaps = state.PromoItemMaps;
        this.productPromoMaps = state.ProductPromoMaps;
        this.itemPromoAmountMaps = state.ItemAppliedAmount;
        // Example: two live dishes with 30 and 20 remaining give 50, while a returned dish and a
        // package main row add nothing. Fee rows are then added to form orderAmount.
        this.allDishAmount = this.orderItems.Where(p => p.PackageFlag != OrderDishPackageFlag.Main && p.IsReturn == 0).Sum(p => GetItemAmount(p));
        this.orderAmount = this.allDishAmount + this.orderFees.Sum(p => GetItemAmount(p));
        try
        {
            // Sums UsedCouponNum per CouponId across vouchers already in the promo map, so
            // per-order use limits include uses made by other applications of the same coupon.
            // Example: two earlier entries for one coupon with 1 and 2 uses give 3.
            this.deductionCouponTotalUseNumMap = this.promoItemMaps.Keys.Where(p => p.CurrentPromoType == OrderPromoType.PayCashCoupon && p.PromoCode == PromotionCode.PAY_CASH_COUPON_PROMO)
                .GroupBy(t => ((BaseCustomerCouponPayVModel)t).PayData.CouponId).ToDictionary(k => k.Key, v => v.Sum(p => ((BaseCustomerCouponPayVModel)p).PayData.CouponExtraVm.UsedCouponNum));

            // 设置初始费用
            this.PayData.PaidAmount = this.PayData.PaidPromoAmount = this.PayData.PaidIncomeAmount = this.PayData.CouponChargeAmount = this.PayData.CouponCostAmount = 0m;

            this.Calc();

        }
        catch (Exception exp)
        {
            ConsumptionLogic.LogError?.Invoke($"计算抵扣券错误！", exp);
        }
    }

    /// <summary>
    /// Runs the checks in order and stops at the first failure, recording the reason through
    /// SetDeductionCouponPayErr. The score and cashbox flags at the end are written whenever the
    /// switch completes, which includes CouponType values that match no case and deduct nothing.
    /// </summary>
    private void Calc()
    {
        var conponinfo = this.Coupon;
        if (conponinfo is null)
        {
            this.SetDeductionCouponPayErr("优惠券不存在");
            return;
        }
        // 验证有效日期
        if (conponinfo.BeginDate.Date > this.FetchTime || (conponinfo.EndDate.Date.AddDays(1).AddSeconds(-1) < this.FetchTime))
        {
            this.SetDeductionCouponPayErr($"不在有效期内");
            return;
        }
        // 验证周期
        if (conponinfo.TimeConfig.WeekDays?.Contains((int)this.FetchTime.DayOfWeek) != true)
        {
            this.SetDeductionCouponPayErr($"今天不能使用");
            return;
        }
        var newPromoList = this.promoItemMaps.Keys.Distinct().ToList();
        // ExistMutexRule sees every promo applied so far. A conflict with any of them rejects the
        // whole voucher, whereas the row checks below only drop single rows.
        if (this.ExistMutexRule(newPromoList, out var excludePromo))
        {
            this.SetDeductionCouponPayErr($"与[{excludePromo.Name}]不能同享");
            return;
        }
        var orderItem = this.orderItems.Where(this.FilterItem);
        // Only service fees whose plan sets AllowUseCoupon to 1 can be deducted. Other fee types
        // stay in orderAmount but never receive a share.
        var orderFeeItem = this.orderFees.Where(p => p.FeeType == OrderFeeType.ServiceFee && p.FeeRuleVm.ServiceFeePlan.AllowUseCoupon == 1);

        var availableFeeItems = new List<OrderFeeData>();
        // A fee or item that already carries a promo rejected by CanApplyRule is left out and the
        // reason is kept in NotUseReason. Each later rejection overwrites the previous one, so the
        // reported reason comes from the last row rejected.
        foreach (var serviceFee in orderFeeItem)
        {
            if (this.productPromoMaps.TryGetValue(serviceFee.Id, out var currentList) && !this.CanApplyRule(currentList, out var mutexpromo))
            {
                this.NotUseReason = $"适用服务费已命中与当前优惠互斥的优惠:[{mutexpromo.Name}]";
            }
            else
            {
                availableFeeItems.Add(serviceFee);
            }
        }

        var availableItems = new List<OrderItemData>();
        foreach (var entry in orderItem)
        {
            if (this.productPromoMaps.TryGetValue(entry.Id, out var currentList) && !this.CanApplyRule(currentList, out var promo))
            {
                this.NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{promo.Name}]";
            }
            else
            {
                availableItems.Add(entry);
            }
        }
        // When nothing is left to deduct, the last recorded exclusion reason is reported if one
        // exists, and otherwise the message saying there are no applicable dishes.
        if (availableItems.Count == 0 && !availableFeeItems.Any())
        {
            if (string.IsNullOrWhiteSpace(this.NotUseReason))
            {
                this.SetDeductionCouponPayErr("没有适用菜品");
            }
            else
            {
                this.SetDeductionCouponPayErr(this.NotUseReason);
            }
            return;
        }

        // 计算抵扣
        switch (conponinfo.CouponType)
        {
            // 金额券
            case 1:
                var (isSuccess, amount, counts, itemPromos) = this.ApplyDeductionCouponMoney(availableFeeItems, availableItems);
                if (!isSuccess)
                {
                    return;
                }
                // The evaluators only compute amounts. The Handle methods write PayData and
                // register this promo in the shared maps, and CanApply never calls them.
                this.ApplyDeductionCouponHandle(amount, counts, itemPromos);
                break;
            case 10:
                // Type 10 goes to the dish evaluator, which applies its own row filter to
                // orderItems rather than using the fee and item lists built above.
                var (isSuccessDish, amountDish, countsDish, itemPromosDish) = this.ApplyDeductionCouponDish();
                if (!isSuccessDish)
                {
                    return;
                }
                this.ApplyDeductionCouponHandleDish(amountDish, countsDish, itemPromosDish);
                break;
            default:
                break;
        }

        // 支付模块
        this.PayData.PaymentPatternExtraVm.IsAllowScore = conponinfo.BasicConfig.IsGiftConsumeScore != false ? 1 : 0;
        this.PayData.PaymentPatternExtraVm.IsAllowCashbox = conponinfo.BasicConfig.IsOpenMoneyBox != false ? 1 : 0;
        // The payment pattern is pushed into BizExtraInfo first. The coupon extra is then attached
        // to the refreshed BizExtraInfo and pushed again, so BizExtraInfo carries both.
        this.PayData.RefreshBizExtra(this.PayData.PaymentPatternExtraVm);

        var payExtra = this.PayData.BizExtraInfo;
        payExtra.CouponExtraInfo = this.PayData.CouponExtraVm;
        this.PayData.RefreshBizExtra(payExtra);
    }

    /// <summary>
    /// Writes a successful dish-path result. Unlike ApplyDeductionCouponHandle, it accepts an empty
    /// deduction list and refreshes BizExtraInfo afterwards.
    /// </summary>
    private bool ApplyDeductionCouponHandleDish(decimal amount, int counts, List<ItemPromoVModel> itemPromos)
    {
        var couponInfo = this.Coupon;
        if (amount > 0m && counts > 0)
        {
            this.PayData.PaidAmount = amount;
            this.PayData.TotalPaidAmount = amount;
            // Income is the voucher cost times the number of uses, and the rest of the deducted
            // amount is booked as promo. Example: 30 deducted over 2 uses with cost 8 gives income
            // 16 and promo 14. With ServiceCharge 6, the charge price is 0.48 and the charge
            // amount is 0.96.
            this.PayData.PaidIncomeAmount = (couponInfo.BasicConfig.CouponCost * counts).ToFixed(2);
            this.PayData.PaidPromoAmount = amount - this.PayData.PaidIncomeAmount;
            this.PayData.CouponExtraVm.UsedCouponNum = counts;
            this.PayData.CouponCostPrice = couponInfo.BasicConfig.CouponCost.ToFixed(2);
            this.PayData.CouponChargePrice = (couponInfo.BasicConfig.ServiceCharge * couponInfo.BasicConfig.CouponCost / 100m).ToFixed(2);
            this.PayData.CouponCostAmount = this.PayData.CouponCostPrice * counts;
            this.PayData.CouponChargeAmount = this.PayData.CouponChargePrice * counts;
            this.PayData.CouponFaceAmount = couponInfo.BasicConfig.FaceValue.ToFixed(2);
            this.PayData.CouponExtraVm.DeductionItems = itemPromos;
            // Registering this instance in both maps lets promos evaluated later see the rows it
            // touched and count its uses.
            if (itemPromos.Count > 0)
            {
                this.promoItemMaps[this] = itemPromos;
            }
            foreach (var item in itemPromos)
            {
                if (!this.productPromoMaps.TryGetValue(item.Id, out var prolist))
                {
                    prolist = new List<PromoBaseVModel>();
                    this.productPromoMaps[item.Id] = prolist;
                }
                prolist.Add(this);
            }
            this.PayData.RefreshBizExtra(this.PayData.BizExtraInfo);
        }
        else
        {
            this.SetDeductionCouponPayErr($"没有抵扣到金额");
            return false;
        }
        return true;
    }
    private (bool, decimal, int, List<ItemPromoVModel>) ApplyDeductionCouponDish()
    {
        var dishAmount = 0m;
        var counts = 0;

        var couponInfo = this.Coupon;

        // The first DishConfigs entry with DataType 4 names the single dish and spec this path
        // accepts, and later entries are ignored.
        var couponItem = this.DishConfigs?.FirstOrDefault(p => p.DataType == 4);
        if (couponItem == null)
        {
            this.SetDeductionCouponPayErr($"没有设置可用菜品");
            return (false, dishAmount, counts, new List<ItemPromoVModel>());
        }

        // Matching rows must be live dish rows, not package children, with remaining amount, and
        // must carry the configured ItemId and SpecId.
        var availableItems = this.orderItems.Where(p => p.IsReturn == 0 && p.ItemType == OrderDishItemType.Dish && p.PackageFlag != OrderDishPackageFlag.Child
        && p.ItemOriginAmount > this.itemPromoAmountMaps.GetValueOrDefault(p.Id) && couponItem.DataId == p.ItemId && couponItem.SpecId == p.SpecId);

        if (!availableItems.Any())
        {
            this.SetDeductionCouponPayErr($"订单中没有可用菜品");
            return (false, dishAmount, counts, new List<ItemPromoVModel>());
        }
        var itemPromos = new List<ItemPromoVModel>();
        // Grants one use per unit of matching dish, truncated to whole units and capped by the
        // per-order limit minus uses already counted for this coupon. OrderLimitMaxNum 0 means no
        // limit. Example: 5 units with limit 3 and 1 already used gives 2.
        if (couponInfo.PreferentialConfig.PreferentialType == DeductionCouponPreferentialType.NoThreshold)
        {
            counts = (int)availableItems.Sum(p => p.ItemNum);
            var limit = couponInfo.PreferentialConfig.OrderLimitMaxNum == 0 ? int.MaxValue : couponInfo.PreferentialConfig.OrderLimitMaxNum;
            this.deductionCouponTotalUseNumMap.TryGetValue(this.PayData.CouponId, out var currentTotalNum);
            counts = Math.Min(limit - currentTotalNum, counts);
            dishAmount = this.ApplyDeductionCouponDishItem(counts, availableItems, out counts, out itemPromos);
        }
        else if (couponInfo.PreferentialConfig.PreferentialType == DeductionCouponPreferentialType.OrderSatisfy)
        {
            // OrderSatisfy here needs allDishAmount strictly above SatisfyAmount. Below that,
            // counts stay 0 and the final check rejects the voucher.
            if (this.allDishAmount > couponInfo.PreferentialConfig.SatisfyAmount)
            {
                counts = (int)availableItems.Sum(p => p.ItemNum);
                var limit = couponInfo.PreferentialConfig.OrderLimitMaxNum == 0 ? int.MaxValue : couponInfo.PreferentialConfig.OrderLimitMaxNum;
                this.deductionCouponTotalUseNumMap.TryGetValue(this.PayData.CouponId, out var currentTotalNum);
                counts = Math.Min(limit - currentTotalNum, counts);
                dishAmount = this.ApplyDeductionCouponDishItem(counts, availableItems, out counts, out itemPromos);
            }
        }
        else if (couponInfo.PreferentialConfig.PreferentialType == DeductionCouponPreferentialType.AmountSatisfy)
        {
            // Grants one use per full SatisfyAmount of the matching rows' remaining amount,
            // counted with a strict comparison. Example: 250 against 100 gives 2 uses, while
            // exactly 200 gives 1. Requiring SatisfyAmount above 0 keeps the subtraction loop
            // finite.
            if (this.allDishAmount > couponInfo.PreferentialConfig.SatisfyAmount && couponInfo.PreferentialConfig.SatisfyAmount > 0)
            {
                var num = 0m;
                var limitAmount = availableItems.Where(p => p.PackageFlag != OrderDishPackageFlag.Main).Sum(p => p.ItemOriginAmount - this.itemPromoAmountMaps.GetValueOrDefault(p.Id));
                while (limitAmount > couponInfo.PreferentialConfig.SatisfyAmount)
                {
                    limitAmount -= couponInfo.PreferentialConfig.SatisfyAmount;
                    num++;
                }
                var limit = couponInfo.PreferentialConfig.OrderLimitMaxNum == 0 ? int.MaxValue : couponInfo.PreferentialConfig.OrderLimitMaxNum;
                this.deductionCouponTotalUseNumMap.TryGetValue(this.PayData.CouponId, out var currentTotalNum);
                counts = Math.Min(limit - currentTotalNum, (int)num);
                dishAmount = this.ApplyDeductionCouponDishItem(counts, availableItems, out counts, out itemPromos);
            }
        }
        // A limit that is already used up and a case where no branch matched both end here with
        // the message that nothing was deducted.
        if (dishAmount <= 0m || counts <= 0)
        {
            this.SetDeductionCouponPayErr($"没有抵扣到金额");
            return (false, dishAmount, counts, new List<ItemPromoVModel>());
        }
        return (true, dishAmount, counts, itemPromos);
    }

    /// <summary>
    /// Chooses the amount and the use count by PreferentialType, then splits the amount across
    /// rows. A type matched by no branch, or an order threshold that is not met, leaves the amount
    /// at 0 and ends in the error at the bottom.
    /// </summary>
    private (bool, decimal, int, List<ItemPromoVModel>) ApplyDeductionCouponMoney(IEnumerable<OrderFeeData> availableFeeItems, List<OrderItemData> availableItems)
    {
        var moneyAmount = 0m;
        var counts = 0;
        var couponInfo = this.Coupon;
        var itemPromos = new List<ItemPromoVModel>();
        if (couponInfo.PreferentialConfig.PreferentialType == DeductionCouponPreferentialType.NoThreshold)
        {
            // The base amount is the remaining value of the non-main item rows plus the allowed
            // service fees.
            var amount = availableItems.Where(p => p.PackageFlag != OrderDishPackageFlag.Main).Sum(this.GetItemAmount) + availableFeeItems.Sum(this.GetItemAmount);
            moneyAmount = this.ApplyDeductionCouponMoneyValue(amount, out counts);
            if (moneyAmount > 0 && counts > 0)
            {
                itemPromos = this.ApplyDeductionCouponMoneyItem(moneyAmount, availableItems, availableFeeItems);
            }
            else
            {
                this.SetDeductionCouponPayErr($"未满足使用条件");
                return (false, moneyAmount, counts, itemPromos);
            }
        }
        else if (couponInfo.PreferentialConfig.PreferentialType == DeductionCouponPreferentialType.OrderSatisfy)
        {
            // The threshold uses orderAmount, which covers all fees and every live dish, not only
            // the rows left after filtering.
            if (this.orderAmount >= couponInfo.PreferentialConfig.SatisfyAmount)
            {
                var amount = availableItems.Where(p => p.PackageFlag != OrderDishPackageFlag.Main).Sum(this.GetItemAmount) + availableFeeItems.Sum(this.GetItemAmount);
                moneyAmount = this.ApplyDeductionCouponMoneyValue(amount, out counts);
                if (moneyAmount > 0 && counts > 0)
                {
                    itemPromos = this.ApplyDeductionCouponMoneyItem(moneyAmount, availableItems, availableFeeItems);
                }
                else
                {
                    this.SetDeductionCouponPayErr($"未满足使用条件");
                    return (false, moneyAmount, counts, itemPromos);
                }
            }
        }
        else if (couponInfo.PreferentialConfig.PreferentialType == DeductionCouponPreferentialType.AmountSatisfy)
        {
            if (this.orderAmount >= couponInfo.PreferentialConfig.SatisfyAmount)
            {
                var amount = availableItems.Where(p => p.PackageFlag != OrderDishPackageFlag.Main).Sum(this.GetItemAmount) + availableFeeItems.Sum(this.GetItemAmount);
                // AmountSatisfy uses the stepped evaluator, which grants one use per SatisfyAmount
                // slab.
                moneyAmount = this.ApplyDeductionCouponMoneyValue2(amount, out counts);
                if (moneyAmount > 0 && counts > 0)
                {
                    itemPromos = this.ApplyDeductionCouponMoneyItem(moneyAmount, availableItems, availableFeeItems);
                }
                else
                {
                    this.SetDeductionCouponPayErr($"未满足使用条件");
                    return (false, moneyAmount, counts, itemPromos);
                }
            }
        }
        else if (couponInfo.PreferentialConfig.PreferentialType == DeductionCouponPreferentialType.DishOrderSatisfy || couponInfo.PreferentialConfig.PreferentialType == DeductionCouponPreferentialType.DishAmountSatisfy)
        {
            var dishAmount = 0m;
            IEnumerable<OrderItemData> availableDishItems = Array.Empty<OrderItemData>();
            var configDishs = this.DishConfigs ?? new List<DeductionCouponDishVModel>();
            // Dish and spec pairs are compared as an ItemId_SpecId string key, so a dish listed
            // with one spec does not match its other specs. In both scopes only non-child dish
            // rows are considered.
            if (couponInfo.ScopeConfig.IsAllDish)
            {
                // 设置了全部菜品的排除菜品
                var excludeDishIds = configDishs.Where(p => p.DataType == 3).Select(p => $"{p.DataId}_{p.SpecId}").ToHashSet();
                // 设置了全部菜品的排除类别
                var excludeTypeIds = configDishs.Where(p => p.DataType == 2).Select(p => p.DataId).ToList();
                availableDishItems = availableItems.Where(p => p.ItemType == OrderDishItemType.Dish && p.PackageFlag != OrderDishPackageFlag.Child).Where(p => !excludeDishIds.Contains($"{p.ItemId}_{p.SpecId}") && !excludeTypeIds.Contains(p.ItemTypeId));
            }
            else
            {
                // 设置的指定菜品
                var includeDishIds = configDishs.Where(p => p.DataType == 4).Select(p => $"{p.DataId}_{p.SpecId}").ToHashSet();
                // 设置的指定类别
                var includeTypeIds = configDishs.Where(p => p.DataType == 1).Select(p => p.DataId).ToList();
                availableDishItems = availableItems.Where(p => p.ItemType == OrderDishItemType.Dish && p.PackageFlag != OrderDishPackageFlag.Child).Where(p => includeDishIds.Contains($"{p.ItemId}_{p.SpecId}") || includeTypeIds.Contains(p.ItemTypeId));
            }
            if (!availableDishItems.Any())
            {
                this.SetDeductionCouponPayErr($"没有适用菜品");
                return (false, moneyAmount, counts, itemPromos);
            }
            // The threshold amount is the remaining value of the sub rows that GetItemAllSubItems
            // returns for each scoped row, excluding package main rows, so a package is valued
            // through its children. Fees never count here.
            foreach (var entry in availableDishItems)
            {
                var subItems = new List<OrderItemData>();
                OrderModel.GetItemAllSubItems(subItems, entry, false, false);
                dishAmount += subItems.Where(p => p.PackageFlag != OrderDishPackageFlag.Main).Sum(GetItemAmount);
            }

            // DishOrderSatisfy grants face-value uses against the scoped amount, while
            // DishAmountSatisfy grants one cost-valued use per SatisfyAmount slab. Both need a
            // positive scoped amount at least equal to SatisfyAmount.
            if (couponInfo.PreferentialConfig.PreferentialType == DeductionCouponPreferentialType.DishOrderSatisfy)
            {
                if (dishAmount > 0 && dishAmount >= couponInfo.PreferentialConfig.SatisfyAmount)
                {
                    moneyAmount = this.ApplyDeductionCouponMoneyValue(dishAmount, out counts);
                }
                else
                {
                    this.SetDeductionCouponPayErr($"没有达到门槛金额:{couponInfo.PreferentialConfig.SatisfyAmount}");
                    return (false, moneyAmount, counts, itemPromos);
                }
            }
            else
            {
                if (dishAmount > 0 && dishAmount >= couponInfo.PreferentialConfig.SatisfyAmount)
                {
                    moneyAmount = this.ApplyDeductionCouponMoneyValue2(dishAmount, out counts);
                }
                else
                {
                    this.SetDeductionCouponPayErr($"没有达到门槛金额:{couponInfo.PreferentialConfig.SatisfyAmount}");
                    return (false, moneyAmount, counts, itemPromos);
                }
            }

            if (moneyAmount > 0 && counts > 0)
            {
                // Only the scoped dishes share the deduction, and the empty fee array keeps
                // service fees out.
                itemPromos = this.ApplyDeductionCouponMoneyItem(moneyAmount, availableDishItems, Array.Empty<OrderFeeData>());
            }
            else
            {
                this.SetDeductionCouponPayErr($"未满足使用条件");
                return (false, moneyAmount, counts, itemPromos);
            }
        }

        if (moneyAmount <= 0m || counts <= 0)
        {
            this.SetDeductionCouponPayErr($"没有抵扣到金额");
            return (false, moneyAmount, counts, itemPromos);
        }
        return (true, moneyAmount, counts, itemPromos);
    }

    /// <summary>
    /// Returns false without touching PayData when IsNullOrEmpty reports the split list empty.
    /// Otherwise it writes the same figures as the dish version.
    /// </summary>
    private bool ApplyDeductionCouponHandle(decimal amount, int counts, List<ItemPromoVModel> itemPromos)
    {
        if (itemPromos.IsNullOrEmpty())
        {
            return false;
        }
        var couponInfo = this.Coupon;
        if (amount > 0m && counts > 0)
        {
            this.PayData.PaidAmount = amount;
            this.PayData.TotalPaidAmount = amount;
            this.PayData.PaidIncomeAmount = (couponInfo.BasicConfig.CouponCost * counts).ToFixed(2);
            this.PayData.PaidPromoAmount = amount - this.PayData.PaidIncomeAmount;
            this.PayData.CouponExtraVm.UsedCouponNum = counts;
            this.PayData.CouponCostPrice = couponInfo.BasicConfig.CouponCost.ToFixed(2);
            this.PayData.CouponChargePrice = (couponInfo.BasicConfig.ServiceCharge * couponInfo.BasicConfig.CouponCost / 100m).ToFixed(2);
            this.PayData.CouponCostAmount = this.PayData.CouponCostPrice * counts;
            this.PayData.CouponChargeAmount = this.PayData.CouponChargePrice * counts;
            this.PayData.CouponFaceAmount = couponInfo.BasicConfig.FaceValue.ToFixed(2);
            this.PayData.CouponExtraVm.DeductionItems = itemPromos;
            if (itemPromos.Count > 0)
            {
                this.promoItemMaps[this] = itemPromos;
            }
            foreach (var item in itemPromos)
            {
                if (!this.productPromoMaps.TryGetValue(item.Id, out var prolist))
                {
                    prolist = new List<PromoBaseVModel>();
                    this.productPromoMaps[item.Id] = prolist;
                }
                prolist.Add(this);
            }
        }
        else
        {
            this.SetDeductionCouponPayErr($"没有抵扣到金额");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Face-value evaluator: finds the most whole vouchers whose combined face value fits the
    /// amount, within maxCounts. Example: face 50, amount 120 and 5 available vouchers give 2 uses
    /// and 100.
    /// </summary>
    private decimal ApplyDeductionCouponMoneyValue(decimal amount, out int counts)
    {
        counts = 0;
        if (amount <= 0)
            return 0m;

        var couponInfo = this.Coupon;
        decimal moneyAmount = 0;
        var limit = couponInfo.PreferentialConfig.OrderLimitMaxNum == 0 ? int.MaxValue : couponInfo.PreferentialConfig.OrderLimitMaxNum;
        this.deductionCouponTotalUseNumMap.TryGetValue(this.PayData.CouponId, out var currentTotalNum);
        // maxCounts is the smaller of the per-order allowance left and PayData.CouponCounts. A
        // limit that is already used up makes it zero or negative, so nothing is deducted.
        var maxCounts = Math.Min(limit - currentTotalNum, this.PayData.CouponCounts);

        if (maxCounts > 0)
        {
            for (int i = 1; i <= maxCounts; i++)
            {
                if (amount >= couponInfo.BasicConfig.FaceValue * i)
                {
                    moneyAmount = couponInfo.BasicConfig.FaceValue * i;
                    counts = i;
                }
                else
                {
                    break;
                }
            }
        }

        // When even one face value exceeds the amount, a single voucher is used, if the cap leaves
        // one, and deducts only the amount. Example: face 50, amount 30 deducts 30 with one voucher.
        if (counts == 0)
        {
            // 如果最小面额比金额大的情况下， 就特殊处理
            if (amount < couponInfo.BasicConfig.FaceValue && maxCounts > 0)
            {
                counts = 1;
                moneyAmount = amount;
            }
        }
        return moneyAmount;
    }


    /// <summary>
    /// Stepped evaluator: each full SatisfyAmount in the amount earns one use worth CouponCost, not
    /// FaceValue, until maxCounts is reached. Example: amount 250, SatisfyAmount 100 and cost 20
    /// give 2 uses and 40.
    /// </summary>
    private decimal ApplyDeductionCouponMoneyValue2(decimal amount, out int counts)
    {
        counts = 0;
        if (amount <= 0)
            return 0m;

        var couponInfo = this.Coupon;
        decimal moneyAmount = 0;
        var limit = couponInfo.PreferentialConfig.OrderLimitMaxNum == 0 ? int.MaxValue : couponInfo.PreferentialConfig.OrderLimitMaxNum;
        this.deductionCouponTotalUseNumMap.TryGetValue(this.PayData.CouponId, out var currentTotalNum);
        var maxCounts = Math.Min(limit - currentTotalNum, this.PayData.CouponCounts);

        if (maxCounts > 0)
        {
            var currentAmount = amount;
            while (currentAmount >= couponInfo.PreferentialConfig.SatisfyAmount)
            {
                moneyAmount += couponInfo.BasicConfig.CouponCost;
                counts++;
                currentAmount -= couponInfo.PreferentialConfig.SatisfyAmount;
                // A SatisfyAmount at or below zero would never shrink the remainder, so the loop
                // stops after one use in that case.
                if (counts >= maxCounts || currentAmount <= 0 || couponInfo.PreferentialConfig.SatisfyAmount <= 0)
                    break;
            }
        }

        return moneyAmount;
    }

    /// <summary>
    /// 返回已经抵扣的金额， 数量要自己处理
    /// </summary>
    /// <param name="availableItems"></param>
    /// <param name="counts"></param>
    /// <returns></returns>
    private decimal ApplyDeductionCouponDishItem(int currentCounts, IEnumerable<OrderItemData> availableItems, out int counts, out List<ItemPromoVModel> itemPromos)
    {
        itemPromos = new List<ItemPromoVModel>();
        var moneyAmount = 0m;
        counts = 0;
        // Hands out uses row by row in order, one per unit, until the smaller of the caller's
        // quota and PayData.CouponCounts runs out. counts reports the units taken, even from rows
        // whose share rounds to zero.
        var maxCounts = Math.Min(currentCounts, this.PayData.CouponCounts);
        if (maxCounts > 0)
        {
            var usedCount = 0;
            foreach (var entry in availableItems)
            {
                // 刚好大于
                if (usedCount >= maxCounts) break;
                var currentMaxCount = Math.Min((int)entry.ItemNum, maxCounts - usedCount);
                // Each row deducts its remaining amount in proportion to the units taken. Example:
                // 60 remaining over 3 units with 2 taken deducts 40.
                var entryDeductAmount = ((entry.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(entry.Id)) * currentMaxCount / entry.ItemNum).ToFixed(2);
                if (entryDeductAmount > 0)
                {
                    var entryPromo = new ItemPromoVModel()
                    {
                        ItemAmount = entry.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(entry.Id),
                        ItemId = entry.ItemId,
                        Id = entry.Id,
                        ItemType = OrderDishItemType.None,
                        Name = entry.ItemName,
                        ItemProperty = entry.DishProperty,
                        IsPayCoupon = true,
                        Num = currentMaxCount,
                        PromoAmount = entryDeductAmount
                    };
                    entry.BizExtraVm.PayCouponAmount += entryDeductAmount;
                    itemPromos.Add(entryPromo);
                    // For a package main row, the deduction is spread over its non-main sub rows
                    // at the ratio of deduction to remaining amount, so the children carry
                    // matching shares.
                    if (entry.PackageFlag == OrderDishPackageFlag.Main)
                    {
                        var subItems = new List<OrderItemData>();
                        OrderModel.GetItemAllSubItems(subItems, entry, false, false);
                        var availableItemsSub = subItems.Where(p => p.PackageFlag != OrderDishPackageFlag.Main);
                        var shareAmount = entryDeductAmount / (entry.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(entry.Id));
                        itemPromos.AddRange(this.ApplyDeductionCouponValue(shareAmount, entryDeductAmount, currentMaxCount, availableItemsSub.ToList()));
                    }
                }
                moneyAmount += entryDeductAmount;
                usedCount += currentMaxCount;
            }
            counts = usedCount;
        }
        return moneyAmount;
    }

    /// <summary>
    /// Resets only the paid amounts and usage, so TotalPaidAmount and the coupon cost, charge and
    /// face fields keep their earlier values. The message is also stored as NotUseReason for
    /// callers.
    /// </summary>
    public void SetDeductionCouponPayErr(string error)
    {
        this.PayData.PaidPromoAmount = this.PayData.PaidIncomeAmount = this.PayData.PaidAmount = 0m;
        this.PayData.CouponExtraVm.NoDeductionMsg = error;
        this.PayData.CouponExtraVm.UsedCouponNum = 0;
        this.PayData.CouponExtraVm.DeductionItems = new List<ItemPromoVModel>();
        var payExtra = this.PayData.BizExtraInfo;
        payExtra.CouponExtraInfo = this.PayData.CouponExtraVm;
        this.PayData.RefreshBizExtra(payExtra);
        this.NotUseReason = error;
    }

    /// <summary>
    /// Splits moneyAmount across fees and dishes in proportion to their remaining amounts. Example:
    /// 30 spread over dish rows with 60 left and a fee with 40 left gives a ratio of 0.3, so the
    /// fee gets 12 and the dish rows 18. A zero moneyAmount or no remaining amount returns null.
    /// </summary>
    private List<ItemPromoVModel> ApplyDeductionCouponMoneyItem(decimal moneyAmount, IEnumerable<OrderItemData> availableItems, IEnumerable<OrderFeeData> availableFeeItems)
    {
        if (moneyAmount == 0m)
            return null;
        var entries = availableItems.Where(p => p.ItemType == OrderDishItemType.Dish && p.PackageFlag != OrderDishPackageFlag.Child);
        var fees = availableFeeItems;
        var amount = entries.Sum(this.GetItemAmount) + fees.Sum(this.GetItemAmount);
        if (moneyAmount > 0 && amount > 0m)
        {
            decimal leftShareAmount = moneyAmount;
            var itemPromos = new List<ItemPromoVModel>();
            var shareAmount = moneyAmount / amount;
            foreach (var serviceFee in fees)
            {
                var feePromo = new ItemPromoVModel()
                {
                    ItemAmount = serviceFee.OriginAmount - itemPromoAmountMaps.GetValueOrDefault(serviceFee.Id),
                    ItemId = 0L,
                    Id = serviceFee.Id,
                    ItemType = OrderDishItemType.None,
                    Name = serviceFee.FeeTypeName,
                    Num = 1m,
                    ItemProperty = OrderDishProperty.None,
                    PromoAmount = ((serviceFee.OriginAmount - itemPromoAmountMaps.GetValueOrDefault(serviceFee.Id)) * shareAmount).ToFixed(2),
                    IsPayCoupon = true
                };
                // Each fee's share is added to the fee's own DeductionCouponAmount and taken out
                // of leftShareAmount.
                serviceFee.BizExtraVm.DeductionCouponAmount += feePromo.PromoAmount;
                leftShareAmount -= feePromo.PromoAmount;
                itemPromos.Add(feePromo);
            }
            foreach (var entry in entries)
            {
                var subItems = new List<OrderItemData>();
                OrderModel.GetItemAllSubItems(subItems, entry, false, false);
                var availableItemsSub = subItems.Where(p => p.PackageFlag != OrderDishPackageFlag.Main);
                var sum = availableItemsSub.Sum(GetItemAmount);
                if (sum <= 0) continue;
                // An entry's share is based on its sub rows' remaining amount. It is then spread
                // over those rows by the ratio of the share to the entry's own remaining amount.
                var currentShareAmount = (sum * shareAmount).ToFixed(2);
                if (availableItemsSub.Any() && entry.ItemOriginAmount > 0)
                {
                    var itempromos = new List<ItemPromoVModel>();
                    var shareAmount2 = (currentShareAmount / (entry.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(entry.Id)));
                    itempromos.AddRange(this.ApplyDeductionCouponValue(shareAmount2, currentShareAmount, entry.ItemNum, availableItemsSub.ToList()));
                    itempromos.RemoveAll(p => p == null);
                    // A package main row gets one extra row that sums its children's deductions,
                    // and its own PayCouponAmount is raised by that total.
                    if (entry.PackageFlag == OrderDishPackageFlag.Main)
                    {
                        var itemPromo = new ItemPromoVModel()
                        {
                            ItemAmount = entry.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(entry.Id),
                            ItemId = entry.ItemId,
                            Id = entry.Id,
                            ItemType = entry.ItemType,
                            IsPayCoupon = true,
                            Name = entry.ItemName,
                            Num = entry.ItemNum,
                            ItemProperty = entry.DishProperty,
                            PromoAmount = itempromos.Sum(p => p.PromoAmount)
                        };
                        entry.BizExtraVm.PayCouponAmount += itemPromo.PromoAmount;
                        itempromos.Add(itemPromo);
                    }
                    itemPromos.AddRange(itempromos);
                    leftShareAmount -= currentShareAmount;
                }
            }
            // At this point leftShareAmount is moneyAmount minus every fee share and every entry
            // share that was taken, which is the amount lost to rounding, and it can be negative.
            if (leftShareAmount != 0m)
            {
                var newPromoItems = itemPromos.GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.Sum(t => t.PromoAmount));
                var item = entries.LastOrDefault(p => p.PackageFlag == OrderDishPackageFlag.None && p.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(p.Id) - newPromoItems.GetValueOrDefault(p.Id) > 0 && p.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(p.Id) - newPromoItems.GetValueOrDefault(p.Id) > leftShareAmount && itemPromos.Any(t => t.ItemId == p.Id))
                    ?? entries.LastOrDefault(p => p.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(p.Id) - newPromoItems.GetValueOrDefault(p.Id) > leftShareAmount);
                if (item != null)
                {
                    var itempromo = itemPromos.FirstOrDefault(p => p.ItemId == item.Id);
                    if (itempromo != null)
                    {
                        itempromo.PromoAmount += leftShareAmount;
                        item.BizExtraVm.PayCouponAmount += leftShareAmount;
                        if (item.PackageFlag == OrderDishPackageFlag.Main)
                        {
                            var firstChild = item.PackageChildItems.FirstOrDefault();
                            if (firstChild != null)
                            {
                                firstChild.BizExtraVm.PayCouponAmount += leftShareAmount;
                                var childItemPromo = itemPromos.FirstOrDefault(p => p.ItemId == firstChild.Id);
                                if (childItemPromo != null)
                                {
                                    childItemPromo.PromoAmount += leftShareAmount;
                                }
                            }
                        }
                    }
                }
            }
            return itemPromos;
        }
        return null;
    }


    /// <summary>
    /// Gives each row its remaining amount times shareAmount and adds that to the row's
    /// PayCouponAmount, skipping rows whose share is 0. Num scales the caller's count by the row's
    /// MultipleNum, so a child with multiple 2 across 3 packages reports 6.
    /// </summary>
    private List<ItemPromoVModel> ApplyDeductionCouponValue(decimal shareAmount, decimal amount, decimal counts, List<OrderItemData> availableItems)
    {
        var itemPromos = new List<ItemPromoVModel>();
        var currentAmount = 0m;
        foreach (var entry in availableItems)
        {
            var itemAmount = ((entry.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(entry.Id)) * shareAmount).ToFixed(2);
            currentAmount += itemAmount;
            if (itemAmount == 0)
                continue;
            itemPromos.Add(new ItemPromoVModel()
            {
                ItemAmount = entry.ItemOriginAmount - itemPromoAmountMaps.GetValueOrDefault(entry.Id),
                ItemId = entry.ItemId,
                Id = entry.Id,
                ItemType = entry.ItemType,
                IsPayCoupon = true,
                Num = counts * entry.MultipleNum,
                Name = entry.ItemName,
                ItemProperty = entry.DishProperty,
                PromoAmount = itemAmount.ToFixed(2)
            });
            entry.BizExtraVm.PayCouponAmount += itemAmount;
        }
        // 由于精度计算不一定完全匹配信奖金额
        if (currentAmount != amount)
        {
            var leftShareAmount = amount - currentAmount;
            foreach (var subItem in availableItems)
            {
                var itempromo = itemPromos.Find(p => p.ItemId == subItem.Id);
                if (itempromo != null && subItem.ItemOriginAmount > leftShareAmount + itempromo.PromoAmount + this.itemPromoAmountMaps.GetValueOrDefault(subItem.Id))
                {
                    itempromo.PromoAmount += leftShareAmount;
                    subItem.BizExtraVm.PayCouponAmount += leftShareAmount;
                    break;
                }
            }
        }
        return itemPromos;
    }

    /// <summary>
    /// Answers whether the voucher would deduct anything and leaves NotUseReason empty on success.
    /// It fills the same fields as Init but never calls the Handle methods, so the shared maps gain
    /// no entry for this instance. Failures inside the evaluators still go through
    /// SetDeductionCouponPayErr and write PayData.
    /// </summary>
    public override bool CanApply(PromoContext context, PromoState state)
    {
        var orderItems = context.OrderItems;
        var orderFees = context.FeeItems;
        var promoItemMaps = state.PromoItemMaps;
        var productPromoMaps = state.ProductPromoMaps;

        var conponinfo = this.Coupon;
        if (conponinfo is null)
        {
            this.NotUseReason = "优惠券不存在";
            return false;
        }
        // 验证有效日期
        if (conponinfo.BeginDate.Date > this.FetchTime || (conponinfo.EndDate.Date.AddDays(1).AddSeconds(-1) < this.FetchTime))
        {
            this.NotUseReason = $"不在有效期内";
            return false;
        }
        // 验证周期
        if (conponinfo.TimeConfig.WeekDays?.Contains((int)this.FetchTime.DayOfWeek) != true)
        {
            this.NotUseReason = $"今天不能使用";
            return false;
        }

        // The evaluators add to BizExtraVm on the rows they use, and here those rows are the
        // objects DeepCloneByEmit returned rather than the context lists.
        this.orderItems = ObjectCopyUtil.DeepCloneByEmit(orderItems.ToList());
        this.orderFees = ObjectCopyUtil.DeepCloneByEmit(orderFees.ToList());
        this.promoItemMaps = promoItemMaps;
        this.productPromoMaps = productPromoMaps;
        this.itemPromoAmountMaps = state.ItemAppliedAmount;
        this.allDishAmount = orderItems.Where(p => p.PackageFlag != OrderDishPackageFlag.Main && p.IsReturn == 0).Sum(p => GetItemAmount(p));
        this.orderAmount = this.allDishAmount + this.orderFees.Sum(p => GetItemAmount(p));
        try
        {
            // If this query throws, the exception is logged and evaluation continues with whatever
            // map the field already held.
            this.deductionCouponTotalUseNumMap = promoItemMaps.Keys.Where(p => p.CurrentPromoType == OrderPromoType.PayCashCoupon && p.PromoCode == PromotionCode.PAY_CASH_COUPON_PROMO)
                .GroupBy(t => ((BaseCustomerCouponPayVModel)t).PayData.CouponId).ToDictionary(k => k.Key, v => v.Sum(p => ((BaseCustomerCouponPayVModel)p).PayData.CouponExtraVm.UsedCouponNum));
        }
        catch (Exception exp)
        {
            ConsumptionLogic.LogError?.Invoke($"计算抵扣券错误！", exp);
        }
        var entries = this.orderItems.Where(p => FilterItem(p));
        // As in Calc, only service fees whose plan allows vouchers are considered.
        var fees = this.orderFees.Where(p => p.FeeType == OrderFeeType.ServiceFee && p.FeeRuleVm.ServiceFeePlan.AllowUseCoupon == 1);
        var availableFeeItems = new List<OrderFeeData>();

        foreach (var serviceFee in fees)
        {
            if (productPromoMaps.TryGetValue(serviceFee.Id, out var currentList) && !this.CanApplyRule(currentList, out var mutexpromo))
            {
                this.NotUseReason = $"适用服务费已命中与当前优惠互斥的优惠:[{mutexpromo.Name}]";
            }
            else
            {
                availableFeeItems.Add(serviceFee);
            }
        }

        var availableItems = new List<OrderItemData>();
        foreach (var entry in entries)
        {
            if (productPromoMaps.TryGetValue(entry.Id, out var currentList) && !this.CanApplyRule(currentList, out var promo))
            {
                this.NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{promo.Name}]";
            }
            else
            {
                availableItems.Add(entry);
            }
        }
        // Unlike in Calc, an empty result only sets NotUseReason and returns false, without
        // writing PayData.
        if (availableItems.Count == 0 && !availableFeeItems.Any())
        {
            if (string.IsNullOrWhiteSpace(this.NotUseReason))
            {
                this.NotUseReason = "没有适用菜品";
            }
            return false;
        }

        // 计算抵扣
        switch (conponinfo.CouponType)
        {
            // 金额券
            case 1:
                var (isSuccess, amount, counts, itemPromos) = this.ApplyDeductionCouponMoney(availableFeeItems, availableItems);
                if (!isSuccess)
                {
                    return false;
                }
                break;
            case 10:
                var (isSuccessDish, amountDish, countsDish, itemPromosDish) = this.ApplyDeductionCouponDish();
                if (!isSuccessDish)
                {
                    return false;
                }
                break;
            default:
                break;
        }
        this.NotUseReason = string.Empty;
        return true;
    }
}
