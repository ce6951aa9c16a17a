
/*
 * Removes the dish label map cache whenever dish labels are removed, using the same onlyLocal
 * choice.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    ///  菜品标签缓存
    /// </summary>
    public class DishLabelCache : BaseDefaultTableCache<BiDishLabelInfo>
    {
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            //菜品标签映射缓存
            CacheManager.RemoveCache<BiDishLabelMapInfo>(onlyLocal);
        }
    }
}
