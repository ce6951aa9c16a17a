/*
 * Keeps deduction coupons in two forms: the raw rows loaded by the base cache, and view models
 * with their JSON config columns parsed. The view list is built on first access from
 * DataCache.Instance.DeductionCoupons. It keeps only coupons whose StatusCode and CouponStatus are
 * both 1, and is discarded whenever this cache is removed, so the next access rebuilds it.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.DeductionCoupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 扣减类优惠券缓存
    /// </summary>
    public class DeductionCouponCache : BaseDefaultTableCache<MemDeductionCouponInfo>
    {
        private List<DeductionCouponVModel> _deductionCoupons;

        /// <summary>
        /// 扣减类优惠券
        /// </summary>
        public List<DeductionCouponVModel> DeductionCoupons
        {
            get
            {
                if (_deductionCoupons == null)
                {
                    // Each config column is parsed with Json.NET during the build, so a malformed
                    // value makes the getter throw and leaves the field null for the next attempt.
                    // The null check is unlocked, so concurrent first callers may each build a
                    // list.
                    _deductionCoupons = DataCache.Instance.DeductionCoupons.Where(b => b.StatusCode == 1 && b.CouponStatus == 1)
                         .Select(b => new DeductionCouponVModel
                         {
                             BasicConfig = JsonConvert.DeserializeObject<DeductionCouponBasicConfig>(b.BasicConfig),
                             BeginDate = b.BeginDate,
                             EndDate = b.EndDate,
                             CouponName = b.CouponName,
                             CouponStatus = b.CouponStatus,
                             CouponType = b.CouponType,
                             DeductionCouponId = b.DeductionCouponId,
                             PreferentialConfig = JsonConvert.DeserializeObject<DeductionCouponPreferentialRuleConfig>(b.PreferentialConfig),
                             ScopeConfig = JsonConvert.DeserializeObject<DeductionCouponScopeRuleConfig>(b.ScopeConfig),
                             TimeConfig = JsonConvert.DeserializeObject<DeductionCouponTimeConfig>(b.TimeConfig),
                             SortIndex = b.SortIndex
                         })
                         .ToList();
                }
                return _deductionCoupons;
            }
        }

        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            // Only the parsed list is dropped here, and the base class has already cleared the raw
            // rows.
            _deductionCoupons = null;
        }
    }
}
