/*
 * Caches BmDishShowPlanInfo rows; clearing related data also removes the cached DishShowPlanVModel
 * list, passing onlyLocal through.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishShowPlanCache : BaseDefaultTableCache<BmDishShowPlanInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<DishShowPlanVModel>(onlyLocal);
        }
    }
}
