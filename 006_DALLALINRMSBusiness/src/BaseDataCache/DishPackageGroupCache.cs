
/*
 * Caches BiDishPackageGroupInfo rows; clearing related data also removes the cached PackageView
 * data, passing onlyLocal through.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class DishPackageGroupCache : BaseDefaultTableCache<BiDishPackageGroupInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            CacheManager.RemoveCache<PackageView>(onlyLocal);
        }
    }
}
