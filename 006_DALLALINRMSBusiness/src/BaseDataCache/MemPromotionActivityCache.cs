/*
 * Caches promotion activity rows. When RemoveRelatedCache runs, it also clears seven promotion
 * view model caches: order, category, item, special, full reduce, member day and member price.
 * Each is cleared with the same onlyLocal flag, so all of them drop in the same scope as this
 * cache.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class MemPromotionActivityCache : BaseDefaultTableCache<MemPromotionActivityInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<PromoActivityOrderDiscountVModel>(onlyLocal);
            CacheManager.RemoveCache<PromoActivityCategoryDiscountVModel>(onlyLocal);
            CacheManager.RemoveCache<PromoActivityItemDiscountVModel>(onlyLocal);
            CacheManager.RemoveCache<PromoActivitySpecialVModel>(onlyLocal);
            CacheManager.RemoveCache<PromoActivityFullReduceVModel>(onlyLocal);
            CacheManager.RemoveCache<PromoActivityMemberDayVModel>(onlyLocal);
            CacheManager.RemoveCache<PromoActivityMemberPriceVModel>(onlyLocal);
        }
    }
}
