
/*
 * Caches BiDishPackageInfo rows; clearing related data also removes the cached PackageView data,
 * passing onlyLocal through.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishPackageCache : BaseDefaultTableCache<BiDishPackageInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<PackageView>(onlyLocal);
        }
    }
}
