using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// Published must-order plan details, loaded with the default query.
    /// </summary>
    public class MustOrderPlanDetailPublishedCache : BaseDefaultTableCache<BmMustOrderPlanDetailPublishedInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            // Plan models embed copies of the details, so they are rebuilt on next read too.
            CacheManager.RemoveCache<MustOrderPlanVModel>(onlyLocal);
        }
    }
}
