/*
 * Indexes dishes by DishId on first access. On removal it clears that index and also removes the
 * DishViewModel cache.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    ///  菜品缓存
    /// </summary>
    public class DishCache : BaseDefaultTableCache<BiDishInfo>
    {
        private Dictionary<long, BiDishInfo> _dishDic;
        public Dictionary<long, BiDishInfo> DishDic
        {
            get
            {
                if (_dishDic == null)
                {
                    _dishDic = DataCache.Instance.Dishes.ToDictionary(a => a.DishId);
                }
                return _dishDic;
            }
        }

        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            _dishDic = null;
            // Passes onlyLocal through, so a shared removal of dishes also writes a new version
            // for the DishViewModel cache.
            CacheManager.RemoveCache<DishViewModel>(onlyLocal);
        }
    }
}
