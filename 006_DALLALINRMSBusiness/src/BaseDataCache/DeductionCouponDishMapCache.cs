/*
 * Groups deduction coupon dish rows by coupon id into lists of view models. The map is built
 * lazily from DataCache.Instance.DeductionCouponDishes and dropped whenever this cache is removed.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 优惠券菜品
    /// </summary>
    public class DeductionCouponDishMapCache : BaseDefaultTableCache<MemDeductionCouponDishMapInfo>
    {
        private Dictionary<long, List<DeductionCouponDishVModel>> deductionCoupDishMaps;

        /// <summary>
        /// 优惠券菜品
        /// </summary>
        public Dictionary<long, List<DeductionCouponDishVModel>> DeductionCoupDishMaps
        {
            get
            {
                if (deductionCoupDishMaps == null)
                {
                    // Coupons with no rows get no key, so readers need TryGetValue. For example,
                    // rows for ids 5, 5 and 7 give key 5 with two items and key 7 with one.
                    deductionCoupDishMaps = DataCache.Instance.DeductionCouponDishes.GroupBy(b => b.DeductionCouponId)
                        .ToDictionary(a => a.Key, a => a.Select(b => new DeductionCouponDishVModel
                        {
                            DataId = b.DataId,
                            DeductionCouponId = b.DeductionCouponId,
                            DataType = b.DataType,
                            OrgId = b.OrgId,
                            SpecId = b.SpecId
                        })
                        .ToList());
                }
                return deductionCoupDishMaps;
            }
        }

        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            // The next getter call rebuilds the map from current data.
            deductionCoupDishMaps = null;
        }
    }
}
