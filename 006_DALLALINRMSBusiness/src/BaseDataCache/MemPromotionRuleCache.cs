/*
 * Caches promotion rule rows and, when RemoveRelatedCache runs, also clears cached promotion rule
 * view models with the same onlyLocal flag.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class MemPromotionRuleCache : BaseDefaultTableCache<MemPromotionRuleInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<PromoRuleVModel>(onlyLocal);
        }
    }
}
