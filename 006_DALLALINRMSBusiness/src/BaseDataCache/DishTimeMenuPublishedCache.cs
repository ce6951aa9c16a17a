/*
 * Caches BmDishTimeMenuPublishedInfo rows; clearing related data also removes the cached
 * DishTimeMenuVModel data, so the two published caches are cleared together.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache;

public class DishTimeMenuPublishedCache: BaseDefaultTableCache<BmDishTimeMenuPublishedInfo>
{
    /// <summary>
    /// 清除指定缓存
    /// </summary>
    protected override void RemoveRelatedCache(bool onlyLocal)
    {
        CacheManager.RemoveCache<DishTimeMenuVModel>(false);
    }
}
