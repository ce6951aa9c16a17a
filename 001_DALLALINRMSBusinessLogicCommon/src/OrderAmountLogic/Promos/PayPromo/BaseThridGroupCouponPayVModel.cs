/*
 * Works out how much a third-party group-buy coupon can pay on an order and spreads that amount
 * over order lines and, for type 1 coupons, service fees. CanApply and Apply both run a gate of
 * date, weekday, time-of-day and per-order count checks, drop lines already held by conflicting
 * promos, then dispatch on ThirdCouponType: 1 goes to CouponAllocForServiceFee and 2 goes to
 * CouponAllocForItem. CanApply runs that allocation on deep copies of the items and fees and never
 * calls the After* writers. Apply works on the live lists, then writes the paid, income, promo,
 * cost and charge figures into PayData and registers this promo in the shared PromoState maps.
 * Checks that fail record a message through SetDeductionCouponPayErr or NotUseReason.
 */
#nullable disable
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using System.Collections.Concurrent;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo
{
    public abstract class BaseThridGroupCouponPayVModel : BasePayPromoVModel
    {
        /// <summary>
        /// Maps an order line or fee Id to the amount earlier promos have already taken from it.
        /// Every remaining amount below is the origin amount minus this value, with 0 for Ids not
        /// in the map. It holds the same dictionary as PromoState.ItemAppliedAmount.
        /// </summary>
        private Dictionary<long, decimal> itemPromoAmountMaps;
        /// <summary>
        /// In Apply these are the context's own lists. In CanApply they are deep copies, so the
        /// PayCouponAmount increments that CalculateDish makes on utm lines during a trial land on
        /// the copies.
        /// </summary>
        private List<OrderItemData> orderItems;
        private List<OrderFeeData> orderFees;

        /// <summary>
        /// Maps each promo to the deduction entries it placed and is shared by all promos in the
        /// run. Its keys are the promos already applied, which the mutex check and the
        /// same-template coupon count read. Each successful allocation adds this instance to it.
        /// </summary>
        private Dictionary<PromoBaseVModel, List<ItemPromoVModel>>
            promoItemMaps;

        /// <summary>
        /// Maps a line or fee Id to the promos that already touched it. CanApplyRule is checked
        /// against these lists to skip lines held by a conflicting promo. Each successful
        /// allocation appends this instance under every deduction entry Id.
        /// </summary>
        private Dictionary<long, List<PromoBaseVModel>> productPromoMaps;
        /// <summary>
        /// Counts coupons of the same template already used by other pay promos in this order. It
        /// is recomputed only when PreOrderLimitType is 1; otherwise it keeps its last value, which
        /// is 0 on a new instance. The per-unit rule in CouponAllocForItem subtracts it from its
        /// cap.
        /// </summary>
        private int otherPayUsedCouponCounts = 0;

        /// <summary>
        /// Both accessors null-propagate, so Coupon is null when PayData or its ThirdCouponExtraVm
        /// is missing. Allocation and CanApply test for that before anything else.
        /// </summary>
        protected ThirdCouponTemplateVModel Coupon => this.PayData?.ThirdCouponExtraVm?.CouponInfo;
        public override OrderPromoType PType => OrderPromoType.PayGroupCoupon;
        public override OrderPromoType CurrentPromoType { get; } = OrderPromoType.PayGroupCoupon;

        protected ThirdGroupCouponPayExtraVModel PayExtra => PayData?.ThirdCouponExtraVm;

        /// <summary>
        /// Binds the shared run state first, because every helper reads these fields rather than
        /// taking parameters.
        /// </summary>
        internal override void Apply(PromoContext context, PromoState state)
        {
            orderItems = context.OrderItems;
            orderFees = context.FeeItems;
            promoItemMaps = state.PromoItemMaps;
            productPromoMaps = state.ProductPromoMaps;
            itemPromoAmountMaps = state.ItemAppliedAmount;
            try
            {
                // Zeroes the five amounts so that a check which returns early does not keep
                // figures from an earlier run.
                PayData.PaidAmount = PayData.PaidPromoAmount = PayData.PaidIncomeAmount = PayData.CouponChargeAmount = PayData.CouponCostAmount = 0M;
                Allocation();
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so PayData keeps whatever was written
                // before the failure.
                ConsumptionLogic.LogError?.Invoke("计算抵扣券错误！", e);
            }
        }

        /// <summary>
        /// Runs the checks in this order: coupon present, not inside an unavailable date range, not
        /// on an unavailable weekday, no mutex with promos already applied, inside a daily window,
        /// and within the per-order count. Any failure calls SetDeductionCouponPayErr and returns.
        /// After that it needs at least one usable line or fee, runs the allocator for the coupon
        /// type, and on success writes the results through the matching After* method.
        /// </summary>
        private void Allocation()
        {
            var coupon = Coupon;
            if (coupon is null)
            {
                //如果优惠券不存在，则提示优惠券不存在
                SetDeductionCouponPayErr("优惠券不存在");
                return;
            }
            //首先判断当前日期是否合法 
            //既没有设定不可用日期，又没有设定不可用星期 ，那么默认表示日期的合法性为成立。
            if (coupon.TimeConfig.IsUnavailableDateRanges && coupon.TimeConfig.UnavailableDateRanges.Any(IsInDateRange))
            {
                // IsInDateRange treats each range as whole days, and matching any one range blocks
                // the coupon.
                SetDeductionCouponPayErr("不在有效期内");
                return;
            }

            if (coupon.TimeConfig.IsUnavailableWeekDays)
            {
                // DayOfWeek is cast to int, so the configured list must use Sunday = 0 through
                // Saturday = 6. A null list blocks no weekday.
                if (coupon.TimeConfig.UnavailableWeekDays?.Contains((int)FetchTime.DayOfWeek) ?? false)
                {
                    SetDeductionCouponPayErr("今天不能使用");
                    return;
                }
            }

            // 互斥验证
            List<PromoBaseVModel> otherPromos = promoItemMaps.Keys.Distinct().ToList();
            // ExistMutexRule compares this promo against the promos already in promoItemMaps and
            // hands back a conflicting one for the message.
            if (ExistMutexRule(otherPromos, out PromoBaseVModel mutexPromo))
            {
                SetDeductionCouponPayErr($"与[{mutexPromo.Name}]不能同享");
                return;
            }

            //每日可用时段限制
            if (coupon.TimeConfig.DailyAvailableTimePeriodLimit == 1 && coupon.TimeConfig.DailyAvailableTimePeriods != null && coupon.TimeConfig.DailyAvailableTimePeriods.Count > 0)
            {
                var nowTs = FetchTime.TimeOfDay;
                // Both bounds are exclusive, so at exactly BeginTime or EndTime the coupon is
                // refused. The window applies only when the limit flag is 1 and at least one
                // period exists.
                if (!coupon.TimeConfig.DailyAvailableTimePeriods.Any(i => i.BeginTime < nowTs && i.EndTime > nowTs))
                {
                    SetDeductionCouponPayErr("不在可用时间段内");
                    return;
                }
            }

            //优惠限制（每单限制张数）
            if (coupon.PreferentialConfig.PreOrderLimitType == 1)
            {
                // Sums CouponCounts over pay promos in the order that use the same coupon
                // template. Example: with a limit of 5, 3 used by others and 4 requested, 3 + 4 >
                // 5, so CouponCounts becomes 2. If the others had used 5 it becomes 0 and the
                // coupon is refused. The clamp writes PayData.CouponCounts, so it persists into
                // the allocation.
                otherPayUsedCouponCounts =
                    promoItemMaps.Keys.Where(ContainsCurrentPromoType).Sum(i => ((BaseThridGroupCouponPayVModel)i).PayData.CouponCounts);
                if (otherPayUsedCouponCounts + PayData.CouponCounts > coupon.PreferentialConfig.PreOrderLimitNum)
                {
                    PayData.CouponCounts = coupon.PreferentialConfig.PreOrderLimitNum - otherPayUsedCouponCounts;
                }

                if (PayData.CouponCounts <= 0)
                {
                    SetDeductionCouponPayErr("已超过每单限制张数");
                    return;
                }
            }

            // Candidate lines are those not returned and with some amount still open. canUseItems
            // only decides whether to go on; both allocators pick their own lines from orderItems
            // again.
            IEnumerable<OrderItemData> utmInner = orderItems.Where(i =>
                i.IsReturn == 0 && i.ItemOriginAmount > (itemPromoAmountMaps.GetValueOrDefault(i.Id)));
            List<OrderItemData> canUseItems = new List<OrderItemData>();
            foreach (OrderItemData item in utmInner)
            {
                // A line already held by a promo whose rules reject this one is skipped.
                // NotUseReason keeps the last such conflict so the empty-case error below can name
                // it.
                if (productPromoMaps.TryGetValue(item.Id, out List<PromoBaseVModel> infos)
                    && !CanApplyRule(infos, out PromoBaseVModel pbVm))
                {
                    NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{pbVm.Name}]";
                    continue;
                }

                canUseItems.Add(item);
            }

            List<OrderFeeData> canUseFees = new List<OrderFeeData>();
            // Fees take part only for type 1 coupons. Only service fees whose plan allows coupons
            // qualify, minus those held by conflicting promos.
            if (coupon.ThirdCouponType == 1)
            {
                List<OrderFeeData> feeEnumerable = (orderFees?.Where(i =>
                            i.FeeType == OrderFeeType.ServiceFee && i.FeeRuleVm.ServiceFeePlan.AllowUseCoupon == 1).ToList()) ??
                        [];

                foreach (OrderFeeData item in feeEnumerable)
                {
                    if (productPromoMaps.TryGetValue(item.Id, out List<PromoBaseVModel> infos)
                        && !CanApplyRule(infos, out PromoBaseVModel pbVm))
                    {
                        NotUseReason = $"适用服务费已命中与当前优惠互斥的优惠:[{pbVm.Name}]";
                        continue;
                    }

                    canUseFees.Add(item);
                }
            }

            // When no line or fee is left, the stored conflict reason is preferred over the
            // generic no-items message.
            if (canUseItems.Count == 0 && canUseFees.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(NotUseReason))
                {
                    SetDeductionCouponPayErr("没有适用菜品");
                }
                else
                {
                    SetDeductionCouponPayErr(NotUseReason);
                }

                return;
            }


            // The tuple holds the covered amount, the coupons used and the per-line deduction
            // entries. On failure the allocator has already recorded the error, so returning is
            // enough.
            if (coupon.ThirdCouponType == 1)
            {
                (bool isApply,
                    decimal couponAmount,
                    int couponCount,
                    List<ItemPromoVModel> deductionItems) = CouponAllocForServiceFee(canUseFees);
                if (!isApply)
                {
                    return;
                }

                AfterFeeCouponAllocFor(couponAmount, couponCount, deductionItems);
            }
            else if (coupon.ThirdCouponType == 2)
            {
                (bool isApply,
                    decimal couponAmount,
                    int couponCount,
                    List<ItemPromoVModel> deductionItems) = CouponAllocForItem();
                if (!isApply)
                {
                    return;
                }

                AfterCouponAllocFor(couponAmount, couponCount, deductionItems);
            }


            // Reached after a successful allocation, or when ThirdCouponType is neither 1 nor 2
            // and no allocator ran. It sets the scoring and cash-box flags on the payment pattern
            // extra and refreshes the biz extra with it. It then attaches the coupon extra data
            // and refreshes again.
            PayData.PaymentPatternExtraVm.IsAllowScore = 1;
            PayData.PaymentPatternExtraVm.IsAllowCashbox = 0;
            PayData.RefreshBizExtra(PayData.PaymentPatternExtraVm);
            var bizExtraVm = PayData.BizExtraInfo;
            bizExtraVm.ThridGroupCouponExtraInfo = PayData.ThirdCouponExtraVm;
            PayData.RefreshBizExtra(bizExtraVm);
        }

        //代金券抵扣逻辑

        private (bool, decimal, int, List<ItemPromoVModel>) CouponAllocForItem()
        {
            // Selects order lines according to DeductionRule and scope. Rule 2 then applies one
            // coupon per dish unit; any other rule spends face value over the lines. Each
            // rejection sets an error and returns false; success returns the amount, the coupon
            // count and the entries for AfterCouponAllocFor.
            var couponAmount = 0.0M;
            var couponCounts = 0;
            var deductionItems = new List<ItemPromoVModel>();
            //其次校验封闭性和开放型
            var coupon = Coupon;
            IEnumerable<OrderItemData> utm = [];
            // Rule 0 ignores the scope config. It takes every live dish line that is not a package
            // child and has an amount open, largest origin amount first.
            if (coupon.BasicConfig.DeductionRule == 0) //限价抵扣：使用数量上限金额最大菜品抵扣
            {
                utm = orderItems.Where(i =>
                    i.IsReturn == 0 && i.ItemType == OrderDishItemType.Dish &&
                    i.PackageFlag != OrderDishPackageFlag.Child && i.ItemOriginAmount > (itemPromoAmountMaps.GetValueOrDefault(i.Id))).OrderByDescending(i => i.ItemOriginAmount);
            }
            else
            {
                // Scope 1 keeps that same ordered set and removes excluded dishes (DataType 3) and
                // excluded categories (DataType 2). With no mappings nothing is removed.
                if (coupon.ScopeConfig.ItemScopeType == 1) //开放型 金额大小排序 高到低
                {
                    utm = orderItems.Where(i =>
                        i.IsReturn == 0 && i.ItemType == OrderDishItemType.Dish &&
                        i.PackageFlag != OrderDishPackageFlag.Child && i.ItemOriginAmount > (itemPromoAmountMaps.GetValueOrDefault(i.Id))).OrderByDescending(i => i.ItemOriginAmount);
                    if (coupon.DishMapInfos != null && coupon.DishMapInfos.Count > 0)
                    {
                        // The key joins dish Id and spec Id. For example, dish 12 with spec 3
                        // gives 12_3, which is matched against ItemId_SpecId of each line.
                        var excludeDishIds = coupon.DishMapInfos.Where(i => i.DataType == 3).Select(i => $"{i.DataId}_{i.SpecId}").ToHashSet();
                        var excludeTypeIds = coupon.DishMapInfos.Where(i => i.DataType == 2).Select(i => i.DataId).ToList();
                        utm = utm.Where(i => excludeDishIds.Contains($"{i.ItemId}_{i.SpecId}") is false &&
                                             excludeTypeIds.Contains(i.ItemTypeId) is false);
                    }
                }
                else if (coupon.ScopeConfig.ItemScopeType == 3)
                {
                    //指定菜品
                    //需要先校验是否有包含的菜品

                    if (coupon.DishMapInfos == null || coupon.DishMapInfos.Count == 0)
                    {
                        SetDeductionCouponPayErr("没有设置可用菜品");
                        return (false, couponAmount, couponCounts, deductionItems);
                    }

                    // Scope 3 needs at least one mapping. It keeps dishes listed by DataType 4 or
                    // whose category is listed by DataType 1.
                    var includeDishIds = coupon.DishMapInfos.Where(i => i.DataType == 4).Select(i => $"{i.DataId}_{i.SpecId}").ToHashSet();
                    var includeTypeIds = coupon.DishMapInfos.Where(i => i.DataType == 1).Select(i => i.DataId).ToList();
                    // This selection filters by item type, package flag and the include lists
                    // only, and keeps the order of the order list.
                    utm = orderItems.Where(i => i.ItemType == OrderDishItemType.Dish && i.PackageFlag != OrderDishPackageFlag.Child).Where(i => includeDishIds.Contains($"{i.ItemId}_{i.SpecId}")
                                                                                                                                                        || includeTypeIds.Contains(i.ItemTypeId));
                }
                else if (coupon.ScopeConfig.ItemScopeType == 2)
                {
                    //指定菜品
                    var config = coupon.DishMapInfos?.FirstOrDefault();
                    // Scope 2 needs exactly one mapping. It keeps live dish lines with an amount
                    // open whose ItemId and SpecId both match that mapping.
                    if (coupon.DishMapInfos == null || coupon.DishMapInfos.Count == 0)
                    {
                        SetDeductionCouponPayErr("没有设置可用菜品");
                        return (false, couponAmount, couponCounts, deductionItems);
                    }

                    if (coupon.DishMapInfos.Count > 1)
                    {
                        SetDeductionCouponPayErr("优惠券只能选择一个菜品");
                        return (false, couponAmount, couponCounts, deductionItems);
                    }

                    utm = orderItems.Where(i =>
                        i.IsReturn == 0 && i.ItemType == OrderDishItemType.Dish &&
                        i.PackageFlag != OrderDishPackageFlag.Child && i.ItemOriginAmount > (itemPromoAmountMaps.GetValueOrDefault(i.Id)) &&
                        config.DataId == i.ItemId && config.SpecId == i.SpecId);
                }
            }

            // An unknown scope type leaves utm empty and ends here.
            if (!utm.Any())
            {
                SetDeductionCouponPayErr("订单中没有可用菜品");
                return (false, couponAmount, couponCounts, deductionItems);
            }

            var deductionItemResults = new List<ItemPromoVModel>();
            // Rule 2 is per unit: each coupon covers one unit of a selected dish, whatever that
            // unit costs.
            if (coupon.BasicConfig.DeductionRule == 2)
            {
                //抵扣1，则可优惠金额为 对应金额所表达的份数
                var couponCount = coupon.PreferentialConfig.PreOrderLimitType == 0 ? int.MaxValue : coupon.PreferentialConfig.PreOrderLimitNum;
                //再减去其他优惠的已用数量
                couponCount = couponCount - otherPayUsedCouponCounts;
                // The requested count is capped by the per-order limit minus the same-template
                // coupons used elsewhere. With no limit the cap is int.MaxValue minus that figure.
                couponCounts = Math.Min(PayData.CouponCounts, couponCount);

                if (couponCounts <= 0)
                {
                    SetDeductionCouponPayErr("订单中没有可用菜品");
                    return (false, couponAmount, couponCounts, deductionItems);
                }

                // validCouponCounts is the budget still to spend, and couponCounts is rebuilt as
                // the number of coupons actually placed.
                var validCouponCounts = couponCounts;
                couponCounts = 0;

                foreach (OrderItemData item in utm)
                {
                    if (validCouponCounts <= 0)
                    {
                        break;
                    }

                    //其实这里是需要考虑到子级菜品会参与其他优惠的，这种情况下，抵扣类优惠，实际需要以主菜为分母来进行抵扣数额计算
                    //已预付抵扣的数量
                    decimal paymentDishNum = HasDeductionNum(promoItemMaps, item);
                    //换算方式： x张抵y元，1元可抵y/x，x元可抵多少，则为 y除以x再乘以x
                    //可用数量要考虑，已参与其他优惠的数量
                    int bestDishUseCount = (int)Math.Min(validCouponCounts, item.ItemNum - paymentDishNum);
                    // bestDishUseCount is the smaller of the coupons left and the units not yet
                    // covered. Example: with ItemNum 4, HasDeductionNum reporting 1 and 5 coupons
                    // left, it is min(5, 3) = 3. The cast drops any fraction.
                    if (bestDishUseCount > 0)
                    {
                        //主菜优惠先不计算，后续子级菜品确认后，再设置
                        //请先统一计算好，主菜，子级菜品 优惠对应的金额，然后统一设置优惠金额
                        List<OrderItemData> items = [];
                        // Collects the dish together with its sub-lines. Package main lines are
                        // removed next, so only real dishes share the amount.
                        OrderModel.GetItemAllSubItems(items, item, false, false);
                        //套餐主菜不参与分摊，只用实际菜品
                        IEnumerable<OrderItemData> subItems = items.Where(i => i.PackageFlag != OrderDishPackageFlag.Main);
                        decimal itemTotalAmount = subItems.Sum(i => i.ItemOriginAmount);
                        decimal paidTotalAmount = subItems.Sum(i => (itemPromoAmountMaps.GetValueOrDefault(i.Id)));
                        // The discount is the open amount of the real sub-lines scaled by units
                        // covered over units open. Example: sub-lines total 90 with nothing
                        // applied and 2 coupons on 3 open units gives 90 × 2/3 = 60. The division
                        // is decimal because the denominator is decimal.
                        var bestDiscount = (itemTotalAmount - paidTotalAmount) * (bestDishUseCount / (item.ItemNum - paymentDishNum));

                        bestDiscount = bestDiscount.ToFixed();
                        if (bestDiscount > 0)
                        {
                            //计算这些菜品应该的优惠权重比
                            //算出要优惠的金额，这些菜品要平均分摊
                            var proportion = bestDiscount / (itemTotalAmount - paidTotalAmount);
                            // proportion is the fraction taken from each sub-line's open amount,
                            // here 60/90. ItemCalcPromoAmount builds the sub-line entries, and a
                            // package main line gets its own entry for the whole discount through
                            // NotShareDirectlyToItem.
                            if (subItems.Any())
                            {
                                deductionItemResults.AddRange(PromoBaseVModel.ItemCalcPromoAmount(proportion, itemPromoAmountMaps, bestDiscount, bestDishUseCount,
                                    subItems));
                                if (item.PackageFlag == OrderDishPackageFlag.Main)
                                {
                                    PromoBaseVModel.NotShareDirectlyToItem([item], bestDiscount, deductionItemResults, itemPromoAmountMaps, bestDishUseCount);
                                }
                            }


                            // Only a line with a positive discount uses coupons. A line whose
                            // discount rounds to 0 is passed over without spending any.
                            couponAmount += bestDiscount;
                            validCouponCounts = validCouponCounts - bestDishUseCount;
                            couponCounts = couponCounts + bestDishUseCount;
                            if (validCouponCounts <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                //判断面额是否有效
                if (coupon.FaceAmount <= 0)
                {
                    // The face-value rules need a positive face value. The coupons' combined face
                    // is then capped at the open amount of the selected non-main lines.
                    SetDeductionCouponPayErr("优惠券面额错误");
                    return (false, couponAmount, couponCounts, deductionItems);
                }

                //总额
                var totalCanUseAmount = utm.Where(i => i.PackageFlag != OrderDishPackageFlag.Main).Sum(i => (i.ItemOriginAmount - (itemPromoAmountMaps.GetValueOrDefault(i.Id))));
                //校验是否有可用的面额
                if (totalCanUseAmount <= 0)
                {
                    SetDeductionCouponPayErr("没有可抵扣金额");
                    return (false, couponAmount, couponCounts, deductionItems);
                }

                //先试算能抵扣的面额
                var tryCouponAmount = 0.0M;
                //最大抵扣的次数
                var bestCount = Math.Min(coupon.PreferentialConfig.PreOrderLimitType == 0 ? int.MaxValue : coupon.PreferentialConfig.PreOrderLimitNum, PayData.CouponCounts);
                // Drops coupons one at a time until their combined face fits. Example: face 30, 70
                // open and 4 coupons: 120 and 90 exceed 70, 60 fits, giving 2 coupons and 60. A
                // single coupon with face 100 against 70 open stops at count 1 and covers 70.
                if (bestCount > 0)
                {
                    while (true)
                    {
                        tryCouponAmount = bestCount * coupon.FaceAmount;
                        //多张票券的抵扣金额达到上限，则不需要再多张
                        if (tryCouponAmount <= totalCanUseAmount)
                        {
                            break;
                        }

                        tryCouponAmount = totalCanUseAmount;

                        if (bestCount == 1)
                        {
                            break;
                        }

                        bestCount--;
                        if (bestCount <= 0)
                        {
                            break;
                        }
                    }
                }

                //计算最终允许抵扣的金额
                tryCouponAmount = Math.Min(tryCouponAmount, totalCanUseAmount);

                // A bestCount of 0, when no coupons were requested, leaves the amount at 0 and
                // fails just below.
                couponCounts = bestCount;
                couponAmount = tryCouponAmount;
                if (couponAmount > 0 && couponCounts > 0)
                {
                    // CalculateDish walks utm in its selection order, so under rule 0 and scope 1
                    // the most expensive lines take the amount first.
                    deductionItemResults = CalculateDish(tryCouponAmount, utm);
                }
                else
                {
                    SetDeductionCouponPayErr("未满足使用条件");
                    return (false, couponAmount, couponCounts, deductionItems);
                }
            }

            // Final guard that both an amount and a coupon count came out positive.
            if (couponAmount <= 0 || couponCounts <= 0)
            {
                SetDeductionCouponPayErr("没有抵扣到金额");
                return (false, couponAmount, couponCounts, deductionItems);
            }

            return (true, couponAmount, couponCounts, deductionItemResults);
        }

        /// <summary>
        /// Writes the settled figures into PayData. PaidIncomeAmount is what the coupons sold for
        /// and PaidPromoAmount is the rest of the covered amount: 2 coupons sold at 40 covering 100
        /// give 80 income and 20 promo. Cost and charge amounts are the rounded per-coupon
        /// SalePrice and ServiceCharge times the count.
        /// </summary>
        private bool AfterCouponAllocFor(decimal deductionAmount, int couponCount, List<ItemPromoVModel> dishs)
        {
            if (deductionAmount > 0 && couponCount > 0)
            {
                PayData.PaidAmount = deductionAmount;
                PayData.TotalPaidAmount = deductionAmount;
                PayData.PaidIncomeAmount = (Coupon.SalePrice * couponCount).ToFixed();
                PayData.PaidPromoAmount = deductionAmount - PayData.PaidIncomeAmount;
                PayData.ThirdCouponExtraVm.UsedCouponNum = couponCount;

                PayData.CouponCostPrice = Coupon.SalePrice.ToFixed();
                PayData.CouponChargePrice = Coupon.ServiceCharge.ToFixed();
                PayData.CouponCostAmount = PayData.CouponCostPrice * couponCount;
                PayData.CouponChargeAmount = PayData.CouponChargePrice * couponCount;

                PayData.CouponFaceAmount = Coupon.FaceAmount.ToFixed();


                PayData.ThirdCouponExtraVm.DeductionItems = dishs;
                // Adding this promo to promoItemMaps lets later promos see it in their mutex
                // checks and same-template counts. The productPromoMaps entries let CanApplyRule
                // find it for each line.
                if (dishs.Count > 0)
                {
                    promoItemMaps[this] = dishs;
                }

                foreach (ItemPromoVModel dish in dishs)
                {
                    if (!productPromoMaps.TryGetValue(dish.Id, out List<PromoBaseVModel> lstPm))
                    {
                        lstPm = [];
                        productPromoMaps[dish.Id] = lstPm;
                    }

                    lstPm.Add(this);
                }
            }
            else
            {
                SetDeductionCouponPayErr("没有抵扣到金额");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Spends couponAmount greedily over the lines in order. Each line takes the smaller of its
        /// open amount and what is still left, until nothing is left. Example: 70 over lines with
        /// 50 and 40 open gives 50, then 20.
        /// </summary>
        private List<ItemPromoVModel> CalculateDish(decimal couponAmount, IEnumerable<OrderItemData> items)
        {
            var deductionItems = new List<ItemPromoVModel>();
            //这个是真正可以优惠的项目，但是可能因为这个原子项目，内有子项目，导致此项目无法单独优惠完，所以实际优惠的时候，需要找到最佳组合，但是优惠金额不能超过此项
            //所以，要确保子级菜品没有优惠的情况下，将此项金额算出来
            var maxCanUseAmount = couponAmount;

            foreach (OrderItemData item in items)
            {
                //优惠总额达到最优优惠之后，迅速不算
                if (maxCanUseAmount <= 0)
                {
                    break;
                }

                // maxDiscount is the line's open amount, rounded.
                decimal maxDiscount = (item.ItemOriginAmount - (itemPromoAmountMaps.GetValueOrDefault(item.Id))).ToFixed();
                decimal itemDiscount = maxDiscount;
                //不能超过剩余可抵扣金额
                itemDiscount = Math.Min(maxCanUseAmount, itemDiscount);
                //要防止增减为负
                maxCanUseAmount = maxCanUseAmount - itemDiscount;
                if (itemDiscount > 0)
                {
                    //算出数量，需要向下取整
                    var integerCount = Math.Floor((maxDiscount / itemDiscount));
                    // Num is the floor of open amount divided by discount. It is 1 when the line
                    // is fully covered and 2 when 20 of a 50 line is covered (2.5 floored).
                    var dish = new ItemPromoVModel()
                    {
                        ItemAmount = item.ItemOriginAmount - (itemPromoAmountMaps.GetValueOrDefault(item.Id)),
                        ItemId = item.ItemId,
                        Id = item.Id,
                        ItemType = OrderDishItemType.None,
                        Name = item.ItemName,
                        ItemProperty = item.DishProperty,
                        IsPayCoupon = true,
                        Num = integerCount,
                        PromoAmount = itemDiscount
                    };

                    // PayCouponAmount adds to what is already on the line, so several coupon
                    // payments on one line add up.
                    item.BizExtraVm.PayCouponAmount += itemDiscount;
                    deductionItems.Add(dish);
                    // For a package main line, the same fraction of its open amount is spread over
                    // its real sub-lines through CalculatePackage, with integerCount as the unit
                    // count.
                    if (item.PackageFlag == OrderDishPackageFlag.Main)
                    {
                        List<OrderItemData> subItems = [];
                        OrderModel.GetItemAllSubItems(subItems, item, false, false);
                        subItems = subItems.Where(i => i.PackageFlag != OrderDishPackageFlag.Main).ToList();
                        var itemProportion = itemDiscount / (item.ItemOriginAmount - (itemPromoAmountMaps.GetValueOrDefault(item.Id)));
                        deductionItems.AddRange(CalculatePackage(itemProportion,
                            itemDiscount, integerCount,
                            subItems));
                    }
                }
            }

            return deductionItems;
        }


        //服务费抵扣逻辑

        private (bool, decimal, int, List<ItemPromoVModel>) CouponAllocForServiceFee(List<OrderFeeData> fees)
        {
            // Works out a coupon amount over eligible dishes plus the fees passed in, then spreads
            // it. Fees get a proportional share, dishes get a rate through ItemCalcPromoValue,
            // rounding leftovers are shared out, and NotShareDirectlyToItem runs over the whole
            // order.
            var couponAmount = 0.0M;
            var couponCounts = 0;
            var deductionItems = new List<ItemPromoVModel>();
            var coupon = Coupon;
            IEnumerable<OrderItemData> possibleItems = [];
            // A null mapping list is treated as empty, so scope 1 with no mappings keeps every
            // non-child dish. No DeductionRule split is made on this path.
            List<ThirdCouponTemplateVModel.DishMapInfo> dishMapInfos = coupon.DishMapInfos ?? [];
            if (coupon.ScopeConfig.ItemScopeType == 1) //开放型 金额大小排序 高到低
            {
                var excludeDishIds = dishMapInfos.Where(i => i.DataType == 3).Select(i => $"{i.DataId}_{i.SpecId}").ToHashSet();
                var excludeTypeIds = dishMapInfos.Where(i => i.DataType == 2).Select(i => i.DataId).ToList();
                possibleItems = orderItems.Where(i => i.ItemType == OrderDishItemType.Dish &&
                                                   i.PackageFlag != OrderDishPackageFlag.Child).Where(i => excludeDishIds.Contains($"{i.ItemId}_{i.SpecId}") is
                    false && excludeTypeIds.Contains(i.ItemTypeId) is false); //排除不要的菜品和品类，开放型
            }
            else if (coupon.ScopeConfig.ItemScopeType == 3)
            {
                var includeDishIds = dishMapInfos.Where(i => i.DataType == 4).Select(i => $"{i.DataId}_{i.SpecId}").ToHashSet();
                var includeTypeIds = dishMapInfos.Where(i => i.DataType == 1).Select(i => i.DataId).ToList();
                possibleItems = orderItems.Where(i => i.ItemType == OrderDishItemType.Dish &&
                                                   i.PackageFlag != OrderDishPackageFlag.Child).Where(i => includeDishIds.Contains($"{i.ItemId}_{i.SpecId}")
                                                                                                           || includeTypeIds.Contains(i.ItemTypeId));
            }
            else if (coupon.ScopeConfig.ItemScopeType == 2)
            {
                //指定菜品
                if (dishMapInfos.Count == 0)
                {
                    SetDeductionCouponPayErr("没有设置可用菜品");
                    return (false, couponAmount, couponCounts, deductionItems);
                }

                if (dishMapInfos.Count > 1)
                {
                    SetDeductionCouponPayErr("优惠券只能选择一个菜品");
                    return (false, couponAmount, couponCounts, deductionItems);
                }

                var config = dishMapInfos.FirstOrDefault();

                // Scope 2 here also requires that the line needs no weight confirmation.
                possibleItems = orderItems.Where(i => i.IsReturn == 0 && i.ItemType == OrderDishItemType.Dish &&
                                                   i.PackageFlag != OrderDishPackageFlag.Child && i.ItemOriginAmount > (itemPromoAmountMaps.GetValueOrDefault(i.Id))
                                                                                               && config.DataId == i.ItemId && config.SpecId == i.SpecId
                                                                                               && i.ConfirmWeightStatus == OrderDishConfirmWeightType.NotNeedConfirmWeight);
            }

            // Fails only when no dish was selected and the fee list is empty; any dish or fee lets
            // it go on.
            if (!possibleItems.Any() && fees?.Count == 0)
            {
                SetDeductionCouponPayErr("订单中没有可用菜品");
                return (false, couponAmount, couponCounts, deductionItems);
            }

            //满足服务费抵扣，能抵扣的金额
            List<OrderItemData> aimItems = [];
            // Each selected dish is expanded into its real sub-lines, with package main lines
            // dropped. The open amounts below are summed over these sub-lines.
            foreach (OrderItemData item in possibleItems)
            {
                List<OrderItemData> items = [];
                OrderModel.GetItemAllSubItems(items, item, false, false);
                //排除套餐主菜，只取实际菜品
                aimItems.AddRange(items.Where(i => i.PackageFlag != OrderDishPackageFlag.Main));
            }

            //子级菜品和主菜不能重复，已经身处后置菜品抵扣时的情况，服务费抵扣中处理
            //上述情况，如果主菜不参与抵扣，而子级菜品参与的话，如果主菜可以抵扣，主菜应该参与优惠，不应该传染子级菜品
            //可以传递主级菜品
            var potentialAmount = aimItems.Sum(i => (i.ItemOriginAmount - (itemPromoAmountMaps.GetValueOrDefault(i.Id))));
            // Dishes must have something open on their own. Fees are added only after this check,
            // so fees alone never make the coupon usable.
            if (potentialAmount <= 0)
            {
                SetDeductionCouponPayErr("未满足使用条件");
                return (false, couponAmount, couponCounts, deductionItems);
            }

            potentialAmount += fees != null ? fees.Sum(i => (i.OriginAmount - (itemPromoAmountMaps.GetValueOrDefault(i.Id)))) : 0.0M;
            if (potentialAmount <= 0)
            {
                SetDeductionCouponPayErr("未满足使用条件");
                return (false, couponAmount, couponCounts, deductionItems);
            }

            couponAmount = 0.0M;
            // Coupons are added one face value at a time. Example: face 50, open 120, 3 coupons:
            // 50, then 100, then 150 > 120. That step adds the 20 still open, giving 120 with 3
            // coupons.
            for (var i = 1; i <= PayData.CouponCounts; i++)
            {
                if (potentialAmount >= Coupon.FaceAmount * i)
                {
                    couponAmount = Coupon.FaceAmount * i;
                    couponCounts = i;
                }
                else
                {
                    couponAmount = couponAmount + (potentialAmount - Coupon.FaceAmount * (i - 1));
                    couponCounts = i;
                    break;
                }
            }

            // couponCounts can still be 0 here only when CouponCounts is 0 or less, because the
            // loop sets it on its first pass. In that case one coupon covers the open amount if it
            // is not above face value.
            if (couponCounts == 0 && potentialAmount <= Coupon.FaceAmount)
            {
                couponCounts = 1;
                couponAmount = potentialAmount;
            }

            if (couponAmount <= 0)
            {
                SetDeductionCouponPayErr("未满足使用条件");
                return (false, couponAmount, couponCounts, deductionItems);
            }

            if (couponAmount > 0)
            {
                // The loop yields at most potentialAmount, and this cap keeps allWeightRate at 1
                // or below.
                if (couponAmount > potentialAmount)
                {
                    couponAmount = potentialAmount;
                }

                var leftAmount = couponAmount;
                var canUseItems = new List<ItemPromoVModel>();
                // allWeightRate is the share of every open amount that the coupon takes. Example:
                // 30 over 150 open gives 0.2, so a fee with 50 open gets 10.
                var allWeightRate = couponAmount / potentialAmount;
                if (fees != null && fees.Count > 0)
                {
                    foreach (OrderFeeData temp in fees)
                    {
                        ItemPromoVModel item = new ItemPromoVModel()
                        {
                            ItemAmount = temp.OriginAmount - (itemPromoAmountMaps.GetValueOrDefault(temp.Id)),
                            Id = temp.Id,
                            ItemId = 0,
                            ItemType = OrderDishItemType.None,
                            Num = 1,
                            Name = temp.FeeTypeName,
                            PromoAmount = ((temp.OriginAmount - (itemPromoAmountMaps.GetValueOrDefault(temp.Id))) * allWeightRate).ToFixed(),
                            ItemProperty = OrderDishProperty.None,
                            IsPayCoupon = true
                        };
                        // leftAmount tracks what is still to place after the rounded shares.
                        leftAmount -= item.PromoAmount;
                        canUseItems.Add(item);
                    }
                }


                foreach (OrderItemData item in aimItems)
                {
                    // The rate is passed as 10 − rate × 10, for example 8 for rate 0.2. leftAmount
                    // drops by the returned promo amounts, excluding PackageDishMain entries.
                    var threeCouponPromoVModels = PromoBaseVModel.ItemCalcPromoValue(item, itemPromoAmountMaps, 10M - allWeightRate * 10, 0, false);
                    //将券均化到菜品上
                    //剩余金额，还是需要各个优惠不同的进行计算
                    canUseItems.AddRange(threeCouponPromoVModels);

                    var itemDeductionAmount = threeCouponPromoVModels.Where(i => i.ItemProperty != OrderDishProperty.PackageDishMain).Sum(i => i.PromoAmount);
                    leftAmount -= itemDeductionAmount;
                }

                // Rounding leaves a gap between couponAmount and the shares placed.
                // ShareItemsLeftAmount gets the dish lines first, then the fees if a gap remains
                // and fees exist.
                if (leftAmount != 0)
                {
                    PromoBaseVModel.ShareItemsLeftAmount(aimItems, itemPromoAmountMaps, ref leftAmount, canUseItems,
                        fees?.Count == 0);
                }

                if (leftAmount != 0 && fees?.Count > 0)
                {
                    PromoBaseVModel.ShareItemsLeftAmount(fees, itemPromoAmountMaps, ref leftAmount, canUseItems, true);
                }

                // NotShareDirectlyToItem receives the whole order list and couponAmount with count
                // 0, after every share is already in canUseItems.
                PromoBaseVModel.NotShareDirectlyToItem(orderItems, couponAmount, canUseItems, itemPromoAmountMaps, 0);
                deductionItems = canUseItems;
            }

            if (couponAmount <= 0 || couponCounts <= 0)
            {
                SetDeductionCouponPayErr("没有抵扣到金额");
                return (false, couponAmount, couponCounts, deductionItems);
            }

            return (true, couponAmount, couponCounts, deductionItems);
        }

        /// <summary>
        /// Makes the same PayData writes and state registration as AfterCouponAllocFor, for the
        /// service-fee path.
        /// </summary>
        private bool AfterFeeCouponAllocFor(decimal deductionAmount, int couponCount, List<ItemPromoVModel> dishs)
        {
            if (deductionAmount > 0 && couponCount > 0)
            {
                PayData.PaidAmount = deductionAmount;
                PayData.TotalPaidAmount = deductionAmount;

                PayData.PaidIncomeAmount = (Coupon.SalePrice * couponCount).ToFixed();
                PayData.PaidPromoAmount = deductionAmount - PayData.PaidIncomeAmount;
                PayData.ThirdCouponExtraVm.UsedCouponNum = couponCount;
                PayData.CouponCostPrice = Coupon.SalePrice.ToFixed();
                PayData.CouponChargePrice = Coupon.ServiceCharge.ToFixed();
                PayData.CouponCostAmount = PayData.CouponCostPrice * couponCount;
                PayData.CouponChargeAmount = PayData.CouponChargePrice * couponCount;


                PayData.CouponFaceAmount = Coupon.FaceAmount.ToFixed();

                PayData.ThirdCouponExtraVm.DeductionItems = dishs;
                if (dishs.Count > 0)
                {
                    promoItemMaps[this] = dishs;
                }

                foreach (ItemPromoVModel dish in dishs)
                {
                    if (!productPromoMaps.TryGetValue(dish.Id, out List<PromoBaseVModel> lstPm))
                    {
                        lstPm = [];
                        productPromoMaps[dish.Id] = lstPm;
                    }

                    lstPm.Add(this);
                }
            }
            else
            {
                SetDeductionCouponPayErr("没有抵扣到金额");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears the paid figures, the used count and the deduction entries, stores the message on
        /// the coupon extra and in NotUseReason, and pushes the extra into BizExtraInfo. It leaves
        /// CouponCounts and the cost and charge amounts as they are; Apply zeroes the latter
        /// beforehand.
        /// </summary>
        public void SetDeductionCouponPayErr(string error)
        {
            PayData.PaidAmount = PayData.PaidIncomeAmount = PayData.PaidPromoAmount = 0.0M;
            PayData.ThirdCouponExtraVm.NoDeductionMsg = error;
            PayData.ThirdCouponExtraVm.UsedCouponNum = 0;
            PayData.ThirdCouponExtraVm.DeductionItems = [];
            PayBizExtraVModel extra = PayData.BizExtraInfo;
            extra.ThridGroupCouponExtraInfo = PayData.ThirdCouponExtraVm;
            PayData.RefreshBizExtra(extra);
            NotUseReason = error;
        }


        /// <summary>
        /// Gives each sub-line its open amount times itemProportion, rounded, skipping zero shares,
        /// with Num set to couponCount × MultipleNum. Each share is also added to the sub-line's
        /// PayCouponAmount.
        /// </summary>
        private List<ItemPromoVModel> CalculatePackage(decimal itemProportion, decimal bestDiscount, decimal couponCount,
            List<OrderItemData> subItems)
        {
            List<ItemPromoVModel> dishResults = [];
            decimal payAmount = 0M;
            foreach (OrderItemData subItem in subItems)
            {
                var offerPrice = ((subItem.ItemOriginAmount - (itemPromoAmountMaps.GetValueOrDefault(subItem.Id))) * itemProportion).ToFixed();
                payAmount = payAmount + offerPrice.ToFixed();
                if (offerPrice == 0)
                {
                    continue;
                }

                dishResults.Add(new ItemPromoVModel()
                {
                    ItemAmount = subItem.ItemOriginAmount - (itemPromoAmountMaps.GetValueOrDefault(subItem.Id)),
                    ItemId = subItem.ItemId,
                    Id = subItem.Id,
                    ItemType = subItem.ItemType,
                    IsPayCoupon = true,
                    Num = couponCount * subItem.MultipleNum,
                    Name = subItem.ItemName,
                    ItemProperty = subItem.DishProperty,
                    PromoAmount = offerPrice.ToFixed()
                });
                subItem.BizExtraVm.PayCouponAmount += offerPrice;
            }

            // If the rounded shares miss bestDiscount, the whole difference goes to the first
            // sub-line with an entry whose origin amount stays above the difference plus its share
            // plus what earlier promos took. Example: shares summing to 9.99 against 10 move 0.01
            // there. If no sub-line qualifies, nothing is adjusted.
            if (payAmount != bestDiscount)
            {
                decimal diffAmount = bestDiscount - payAmount;
                foreach (OrderItemData subItem in subItems)
                {
                    ItemPromoVModel? item = dishResults.Find(i => i.Id == subItem.Id);
                    if (item != null && subItem.ItemOriginAmount > diffAmount + item.PromoAmount + (itemPromoAmountMaps.GetValueOrDefault(subItem.Id)))
                    {
                        item.PromoAmount += diffAmount;
                        subItem.BizExtraVm.PayCouponAmount += diffAmount;
                        break;
                    }
                }
            }


            return dishResults;
        }

        /// <summary>
        /// Runs the date, weekday, time-window and per-order count checks, recording failures in
        /// NotUseReason, then a trial allocation. The trial uses deep copies of items and fees but
        /// the live PromoState maps, and never calls the After* methods. It still writes
        /// PayData.CouponCounts when clamping, sets otherPayUsedCouponCounts and rebinds the fields
        /// Apply also sets. A failing allocator writes PayData through SetDeductionCouponPayErr.
        /// </summary>
        public override bool CanApply(PromoContext context, PromoState state)
        {
            List<OrderItemData> orderItems = context.OrderItems;
            List<OrderFeeData> orderFees = context.FeeItems;
            Dictionary<PromoBaseVModel, List<ItemPromoVModel>> promoItemMaps = state.PromoItemMaps;
            Dictionary<long, List<PromoBaseVModel>> productPromoMaps = state.ProductPromoMaps;

            //首先判断当前日期是否合法 
            //既没有设定不可用日期，又没有设定不可用星期 ，那么默认表示日期的合法性为成立。
            ThirdCouponTemplateVModel coupon = Coupon;
            if (coupon is null)
            {
                NotUseReason = "优惠券不存在";
                return false;
            }
            if (coupon.TimeConfig.IsUnavailableDateRanges 
                && coupon.TimeConfig.UnavailableDateRanges.Any(IsInDateRange))
            {
                NotUseReason = "不在有效期内";
                return false;
            }

            if (coupon.TimeConfig.IsUnavailableWeekDays)
            {
                if (coupon.TimeConfig.UnavailableWeekDays?.Contains((int)FetchTime.DayOfWeek) ?? false)
                {
                    NotUseReason = "今天不能使用";
                    return false;
                }
            }

            //每日可用时段限制
            if (coupon.TimeConfig.DailyAvailableTimePeriodLimit == 1
                && coupon.TimeConfig.DailyAvailableTimePeriods != null
                && coupon.TimeConfig.DailyAvailableTimePeriods.Count > 0)
            {
                TimeSpan nowTs = FetchTime.TimeOfDay;
                if (!coupon.TimeConfig.DailyAvailableTimePeriods.Any(i => i.BeginTime < nowTs && i.EndTime > nowTs))
                {
                    NotUseReason = "不在可用时间段内";
                    return false;
                }
            }

            //优惠限制（每单限制张数）
            if (coupon.PreferentialConfig.PreOrderLimitType == 1)
            {
                otherPayUsedCouponCounts =
                    promoItemMaps.Keys.Where(ContainsCurrentPromoType).Sum(i => ((BaseThridGroupCouponPayVModel)i).PayData.CouponCounts);
                if (otherPayUsedCouponCounts + PayData.CouponCounts > coupon.PreferentialConfig.PreOrderLimitNum)
                {
                    PayData.CouponCounts = coupon.PreferentialConfig.PreOrderLimitNum - otherPayUsedCouponCounts;
                }

                if (PayData.CouponCounts <= 0)
                {
                    NotUseReason = "已超过每单限制张数";
                    return false;
                }
            }

            // Copies are taken so that the trial's line updates do not reach the context's lists.
            this.orderItems = ObjectCopyUtil.DeepCloneByEmit(orderItems.ToList());
            this.orderFees = ObjectCopyUtil.DeepCloneByEmit(orderFees.ToList());
            this.promoItemMaps = promoItemMaps;
            this.productPromoMaps = productPromoMaps;
            this.itemPromoAmountMaps = state.ItemAppliedAmount;
            IEnumerable<OrderItemData> utmInner = this.orderItems.Where(i =>
                i.IsReturn == 0 && i.ItemOriginAmount > (itemPromoAmountMaps.GetValueOrDefault(i.Id)));
            List<OrderItemData> canUseItems = [];
            foreach (OrderItemData item in utmInner)
            {
                if (productPromoMaps.TryGetValue(item.Id, out List<PromoBaseVModel> infos)
                    && !CanApplyRule(infos, out PromoBaseVModel pbVm))
                {
                    NotUseReason = $"适用菜品已命中与当前优惠互斥的优惠:[{pbVm.Name}]";
                    continue;
                }

                canUseItems.Add(item);
            }

            List<OrderFeeData> canUseFees = [];
            if (coupon.ThirdCouponType == 1)
            {
                List<OrderFeeData> feeEnumerable = (this.orderFees?.Where(i =>
                            i.FeeRuleVm.ServiceFeePlan.AllowUseCoupon == 1).ToList()) ??
                        [];

                foreach (OrderFeeData item in feeEnumerable)
                {
                    if (productPromoMaps.TryGetValue(item.Id, out List<PromoBaseVModel> infos)
                        && !CanApplyRule(infos, out PromoBaseVModel pbVm))
                    {
                        NotUseReason = $"适用服务费已命中与当前优惠互斥的优惠:[{pbVm.Name}]";
                        continue;
                    }

                    canUseFees.Add(item);
                }
            }

            if (canUseItems.Count == 0 && canUseFees.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(NotUseReason))
                {
                    NotUseReason = "没有适用菜品";
                }

                return false;
            }


            // Only success matters here, and the computed amounts are discarded.
            if (coupon.ThirdCouponType == 1)
            {
                (bool isApply,
                    decimal couponAmount,
                    int couponCount,
                    List<ItemPromoVModel> deductionItems) = CouponAllocForServiceFee(canUseFees);
                if (!isApply)
                {
                    return false;
                }
            }
            else if (coupon.ThirdCouponType == 2)
            {
                (bool isApply,
                    decimal couponAmount,
                    int couponCount,
                    List<ItemPromoVModel> deductionItems) = CouponAllocForItem();
                if (!isApply)
                {
                    return false;
                }
            }

            // A successful trial clears any reason left by a skipped conflicting line.
            NotUseReason = string.Empty;
            return true;
        }

        private bool IsInDateRange(ThirdCouponTimeConfig.DateRangeModel window)
        {
            // A range covers its begin date from midnight through one second before midnight after
            // its end date, with the time parts of both dates dropped. FetchTime keeps its time of
            // day, so a range ending today still matches until 23:59:59.
            if (window.BeginDate.Date <= FetchTime && window.EndDate.Date.AddDays(1).AddSeconds(-1) >= FetchTime)
            {
                return true;
            }

            return false;
        }

        private bool ContainsCurrentPromoType(PromoBaseVModel model)
        {
            if (model is not BaseThridGroupCouponPayVModel threeCouponPromoVModel)
            {
                return false;
            }

            // Two coupon promos count as the same kind when their templates match. Any other promo
            // type returns false.
            return threeCouponPromoVModel.Coupon.ThirdCouponTemplateId == Coupon.ThirdCouponTemplateId;
        }

        protected BaseThridGroupCouponPayVModel()
        {
        }
    }
}
