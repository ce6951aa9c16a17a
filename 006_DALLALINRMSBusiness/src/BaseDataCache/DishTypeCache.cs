/*
 * Caches the dish category rows and, when cleared, also removes the DishViewModel cache, whose
 * models carry category names.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 门店菜品分类缓存
    /// 缓存数据：门店该企业下的所有菜品分类信息
    /// </summary>
    public class DishTypeCache : BaseDefaultTableCache<BiDishTypeInfo>
    {
        /// <summary>
        /// 移除相关联的缓存(默认不清移除当前缓存)
        /// </summary>
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            // The onlyLocal flag is passed through unchanged.
            CacheManager.RemoveCache<DishViewModel>(onlyLocal);
        }
    }
}
