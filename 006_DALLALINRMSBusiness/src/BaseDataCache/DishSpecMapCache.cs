/*
 * Caches BiDishSpecMapInfo rows; clearing related data also removes the cached DishViewModel data,
 * passing onlyLocal through.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishSpecMapCache : BaseDefaultTableCache<BiDishSpecMapInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<DishViewModel>(onlyLocal);
        }
    }
}
