/*
 * Works out which spend-threshold promotion an order qualifies for: a cash reduction through
 * GetFullCutResult or a gift through GetFullGiftResult. Both methods read the same filter setting.
 * They may stop early when other preferentials already apply, can leave service and minimum-charge
 * fees out of the amount, and then subtract the sale amount of dishes that the dish filters
 * exclude. The remaining amount is matched against promotions for the channel, and the highest
 * threshold reached wins. Instances come only from the two factory methods, and either result is
 * null when nothing applies.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataMode;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.Util;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    public class FullCutService
    {
        /// <summary>
        /// Selects the promotion channel: 1 when true, 2 otherwise.
        /// </summary>
        public bool IsTakeout { get; set; }
        public decimal PayAmount { get; set; }
        public decimal ServiceFee { get; set; }
        public decimal MinimumChargeOfFillFee { get; set; }
        public decimal PreferentialAmount { get; set; }
        /// <summary>
        /// Source dishes for filtering; excluded entries are deep-cloned, so this list is only
        /// read.
        /// </summary>
        public List<OrderDishViewModel> NotExistsPackageSubDishes { get; set; }
        public MemberCardViewModel Card { get; set; }


        /// <summary>
        /// Private, so callers must pick one of the factories, which set IsTakeout consistently.
        /// </summary>
        private FullCutService(bool isTakeout, decimal payAmount, decimal serviceFee, decimal minimumChargeOfFillFee, decimal preferentialAmount, List<OrderDishViewModel> notExistsPackageSubDishes, MemberCardViewModel card)
        {
            IsTakeout = isTakeout;
            PayAmount = payAmount;
            ServiceFee = serviceFee;
            MinimumChargeOfFillFee = minimumChargeOfFillFee;
            PreferentialAmount = preferentialAmount;
            NotExistsPackageSubDishes = notExistsPackageSubDishes;
            Card = card;
        }
        public static FullCutService CreateNotTakeoutService(decimal payAmount, decimal serviceFee, decimal minimumChargeOfFillFee, decimal preferentialAmount, List<OrderDishViewModel> notExistsPackageSubDishes, MemberCardViewModel card)
        {
            return new FullCutService(false, payAmount, serviceFee, minimumChargeOfFillFee, preferentialAmount, notExistsPackageSubDishes, card);
        }
        public static FullCutService CreateTakeoutService(decimal payAmount, decimal preferentialAmount, List<OrderDishViewModel> notExistsPackageSubDishes, MemberCardViewModel card)
        {
            // Takeout passes 0 for both fees, so the fee subtraction in the calculation has no
            // effect for takeout orders.
            return new FullCutService(true, payAmount, 0, 0, preferentialAmount, notExistsPackageSubDishes, card);
        }
        /// <summary>
        /// Example: PayAmount 120, ServiceFee 10, fill fee 5 and MinimunFeeInCoupon 0 give 105.
        /// Excluded dishes selling for 20 leave 85. With tiers at thresholds 100 and 50 sorted high
        /// to low, 100 is skipped. Tier 50 (subtraction 10) is reached, so the result is a cut of
        /// 10 from that tier.
        /// </summary>
        public FullCutResult GetFullCutResult()
        {
            decimal payAmount = PayAmount;

            MemActivityFiltersSettingInfo filter = MemActivityFiltersSettingBiz.Instance.GetFullCutFilterSetting();
            List<MemActivityFiltersSettingDishesInfo> dishFilters = new List<MemActivityFiltersSettingDishesInfo>();
            // With no filter setting there is no dish filtering and no fee subtraction; the full
            // PayAmount is used.
            if (filter != null)
            {
                // Dish filter rows are loaded only when the setting has IsFiltered 1; otherwise
                // dishFilters stays empty.
                if (filter.IsFiltered == 1)
                {
                    dishFilters = MemActivityFiltersSettingDishesBiz.Instance.FindFullCutFilter(filter.ActivityFiltersSettingId);
                }
                // Not combinable: any existing preferential amount above zero disables the full
                // cut entirely.
                if (filter.AllowUseWithOtherPreferential == 0 && PreferentialAmount > 0)
                {
                    return null;
                }
                // A value of 0 means fees do not count towards the threshold, so they are taken
                // off first.
                if (filter.MinimunFeeInCoupon == 0)//最低消费处理
                {
                    payAmount = payAmount - ServiceFee - MinimumChargeOfFillFee;
                }
            }
            if (dishFilters.Count > 0)
            {
                List<OrderDishViewModel> filterInNotExists = new List<OrderDishViewModel>();

                if (filter != null)
                {
                    // Way 1 is an allow-list by dish type (ItemType 1, IsFiltered 0). Every dish
                    // whose DishTypeId is not listed is treated as excluded.
                    if (filter.AllowDishesWay == 1)
                    {
                        List<MemActivityFiltersSettingDishesInfo> allowTypes = dishFilters.FindAll(o => o.ItemType == 1 && o.IsFiltered == 0);
                        if (allowTypes != null && allowTypes.Count > 0)
                        {
                            foreach (OrderDishViewModel dish in NotExistsPackageSubDishes)
                            {
                                // The OrderDishId check keeps a dish from being added twice.
                                if (!allowTypes.Exists(t => t.ItemId == dish.DishTypeId) && !filterInNotExists.Exists(t => t.OrderDishId == dish.OrderDishId))
                                {
                                    filterInNotExists.Add(ObjectCopyUtil.DeepCloneByEmit<OrderDishViewModel>(dish, null));
                                }
                            }
                        }
                        else
                        {
                            // No allowed types are configured, so every dish is excluded.
                            filterInNotExists = ObjectCopyUtil.DeepCloneByEmit<List<OrderDishViewModel>>(NotExistsPackageSubDishes, null);
                        }
                    }
                    else if (filter.AllowDishesWay == 2)
                    {
                        // Way 2 is an allow-list by dish and portion (ItemType 2). Both DishId and
                        // DishPortionsId must match for a dish to count.
                        List<MemActivityFiltersSettingDishesInfo> allowDishes = dishFilters.FindAll(o => o.ItemType == 2 && o.IsFiltered == 0);
                        if (allowDishes != null && allowDishes.Count > 0)
                        {
                            foreach (OrderDishViewModel dish in NotExistsPackageSubDishes)
                            {
                                if (!allowDishes.Exists(t => t.ItemId == dish.DishId && t.UnitId == dish.DishPortionsId) && !filterInNotExists.Exists(t => t.OrderDishId == dish.OrderDishId))
                                {
                                    filterInNotExists.Add(ObjectCopyUtil.DeepCloneByEmit<OrderDishViewModel>(dish, null));
                                }
                            }
                        }
                        else
                        {
                            // No allowed dishes are configured, so every dish is excluded.
                            filterInNotExists = ObjectCopyUtil.DeepCloneByEmit<List<OrderDishViewModel>>(NotExistsPackageSubDishes, null);
                        }
                    }

                    // Rows with IsFiltered 1 are explicit exclusions, by type (ItemType 1) or by
                    // dish and portion (ItemType 2). They apply whatever AllowDishesWay is,
                    // including values other than 1 or 2, which skip the allow-list step.
                    List<MemActivityFiltersSettingDishesInfo> notAllowDishes = dishFilters.FindAll(o => o.IsFiltered == 1);
                    if (notAllowDishes != null && notAllowDishes.Count > 0)
                    {
                        foreach (OrderDishViewModel dish in NotExistsPackageSubDishes)
                        {
                            if ((notAllowDishes.Exists(t => t.ItemType == 1 && t.ItemId == dish.DishTypeId) || notAllowDishes.Exists(t => t.ItemType == 2 && t.ItemId == dish.DishId && t.UnitId == dish.DishPortionsId)) && !filterInNotExists.Exists(t => t.OrderDishId == dish.OrderDishId))
                            {
                                filterInNotExists.Add(ObjectCopyUtil.DeepCloneByEmit<OrderDishViewModel>(dish, null));
                            }
                        }
                    }
                }
                if (filterInNotExists.Count > 0)
                {
                    // The amount can drop to zero or below here, and then the payAmount check
                    // returns null.
                    payAmount = payAmount - filterInNotExists.Sum(o => o.DishSaleAmount);
                }

            }
            if (payAmount > 0)
            {
                // Sorted by descending threshold, so the first tier the amount reaches is the
                // highest one available.
                List<PreferentialDeductionModel> deductionModels = BiPreferentialBiz.Instance.FindPreferentialDeductions(IsTakeout ? 1 : 2, payAmount, Card).OrderByDescending(o => o.Threshold).ToList();
                foreach (PreferentialDeductionModel deductionModel in deductionModels)
                {
                    if (payAmount >= deductionModel.Threshold)
                    {
                        // If the amount is below the matched tier's reduction, the search stops
                        // completely and lower tiers are not tried.
                        if (payAmount < deductionModel.Subtraction)
                        {
                            break;
                        }
                        return new FullCutResult()
                        {
                            FullCutActivityId = deductionModel.PreferentialId,
                            FullCutAmount = deductionModel.Subtraction,
                            DeductionModel = deductionModel
                        };
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Carries the reduction amount, the promotion id and the full deduction tier it came from.
        /// </summary>
        public class FullCutResult
        {
            public decimal FullCutAmount { get; set; }
            public int FullCutActivityId { get; set; }
            public PreferentialDeductionModel DeductionModel { get; set; }

        }
        /// <summary>
        /// Uses the same filter, fee and dish-exclusion steps as GetFullCutResult, then returns the
        /// gift model for the highest threshold reached, or null.
        /// </summary>
        internal PreferentialGiftModel GetFullGiftResult()
        {
            decimal payAmount = PayAmount;

            MemActivityFiltersSettingInfo filter = MemActivityFiltersSettingBiz.Instance.GetFullCutFilterSetting();
            List<MemActivityFiltersSettingDishesInfo> dishFilters = new List<MemActivityFiltersSettingDishesInfo>();
            if (filter != null)
            {

                if (filter.IsFiltered == 1)
                {
                    dishFilters = MemActivityFiltersSettingDishesBiz.Instance.FindFullCutFilter(filter.ActivityFiltersSettingId);
                }
                // A non-combinable setting blocks gifts too, whenever another preferential amount
                // is above zero.
                if (filter.AllowUseWithOtherPreferential == 0 && PreferentialAmount > 0)
                {
                    return null;
                }
                // Fees are left out of the threshold amount under the same rule as for discounts.
                if (filter.MinimunFeeInCoupon == 0)//最低消费处理
                {
                    payAmount = payAmount - ServiceFee - MinimumChargeOfFillFee;
                }
            }
            if (dishFilters.Count > 0)
            {
                List<OrderDishViewModel> filterInNotExists = new List<OrderDishViewModel>();

                if (filter != null)
                {
                    if (filter.AllowDishesWay == 1)
                    {
                        List<MemActivityFiltersSettingDishesInfo> allowTypes = dishFilters.FindAll(o => o.ItemType == 1 && o.IsFiltered == 0);
                        if (allowTypes != null && allowTypes.Count > 0)
                        {
                            foreach (OrderDishViewModel dish in NotExistsPackageSubDishes)
                            {
                                if (!allowTypes.Exists(t => t.ItemId == dish.DishTypeId) && !filterInNotExists.Exists(t => t.OrderDishId == dish.OrderDishId))
                                {
                                    filterInNotExists.Add(ObjectCopyUtil.DeepCloneByEmit<OrderDishViewModel>(dish, null));
                                }
                            }
                        }
                        else
                        {
                            filterInNotExists = ObjectCopyUtil.DeepCloneByEmit<List<OrderDishViewModel>>(NotExistsPackageSubDishes, null);
                        }
                    }
                    else if (filter.AllowDishesWay == 2)
                    {
                        List<MemActivityFiltersSettingDishesInfo> allowDishes = dishFilters.FindAll(o => o.ItemType == 2 && o.IsFiltered == 0);
                        if (allowDishes != null && allowDishes.Count > 0)
                        {
                            foreach (OrderDishViewModel dish in NotExistsPackageSubDishes)
                            {
                                if (!allowDishes.Exists(t => t.ItemId == dish.DishId && t.UnitId == dish.DishPortionsId) && !filterInNotExists.Exists(t => t.OrderDishId == dish.OrderDishId))
                                {
                                    filterInNotExists.Add(ObjectCopyUtil.DeepCloneByEmit<OrderDishViewModel>(dish, null));
                                }
                            }
                        }
                        else
                        {
                            filterInNotExists = ObjectCopyUtil.DeepCloneByEmit<List<OrderDishViewModel>>(NotExistsPackageSubDishes, null);
                        }
                    }

                    // Explicit exclusions are applied after the allow-list step, as in
                    // GetFullCutResult.
                    List<MemActivityFiltersSettingDishesInfo> notAllowDishes = dishFilters.FindAll(o => o.IsFiltered == 1);
                    if (notAllowDishes != null && notAllowDishes.Count > 0)
                    {
                        foreach (OrderDishViewModel dish in NotExistsPackageSubDishes)
                        {
                            if ((notAllowDishes.Exists(t => t.ItemType == 1 && t.ItemId == dish.DishTypeId) || notAllowDishes.Exists(t => t.ItemType == 2 && t.ItemId == dish.DishId && t.UnitId == dish.DishPortionsId)) && !filterInNotExists.Exists(t => t.OrderDishId == dish.OrderDishId))
                            {
                                filterInNotExists.Add(ObjectCopyUtil.DeepCloneByEmit<OrderDishViewModel>(dish, null));
                            }
                        }
                    }
                }
                if (filterInNotExists.Count > 0)
                {
                    // Excluded dishes' sale amounts come off before any gift tier is matched.
                    payAmount = payAmount - filterInNotExists.Sum(o => o.DishSaleAmount);
                }

            }
            if (payAmount > 0)
            {
                // Gifts are looked up with the same channel as discounts. Unlike
                // discounts, there is no check of the amount against a subtraction.
                List<PreferentialGiftModel> models = BiPreferentialBiz.Instance.FindPreferentialGifts(IsTakeout ? 1 : 2, payAmount, Card).OrderByDescending(o => o.Threshold).ToList();
                foreach (PreferentialGiftModel model in models)
                {
                    // Because of the descending sort, the first tier reached is the highest, and
                    // lower tiers are never returned.
                    if (payAmount >= model.Threshold)
                    {
                        return model;
                    }
                }
            }
            return null;
        }
    }
}
