
/*
 * Caches BiDishPackageReplaceInfo rows; clearing related data also removes the cached PackageView
 * data, passing onlyLocal through.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishPackageReplaceCache : BaseDefaultTableCache<BiDishPackageReplaceInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<PackageView>(onlyLocal);
        }
    }
}
