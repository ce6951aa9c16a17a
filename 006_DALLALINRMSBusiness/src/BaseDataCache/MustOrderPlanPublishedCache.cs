/*
 * Caches published must order plan rows and clears the cached must order plan view models, which
 * are assembled from plan data.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class MustOrderPlanPublishedCache : BaseDefaultTableCache<BmMustOrderPlanPublishedInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<MustOrderPlanVModel>(onlyLocal);
        }
    }
}
