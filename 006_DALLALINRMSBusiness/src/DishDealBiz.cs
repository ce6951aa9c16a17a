/*
 * Provides the active dish portion categories from a cache and looks up single entries by id. The
 * list is loaded once, ordered by sort_index. Both lookup methods go through FindDishPortionsList,
 * so they share the cached list, and only a call that finds the cache empty reaches the
 * repository.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
namespace DALLALIN.RMS.Business
{
    /// <summary>
    ///  处理相关
    /// </summary>
	public class DishDealBiz : BaseBiz
    {
        private static object obj = new object();
        private static DishDealBiz _instance;

        /// <summary>
        /// 菜品处理类别列表
        /// </summary>
        public const string DishDealCacheTableName = "dish_portions";

        public static DishDealBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The second check after taking the lock makes concurrent first callers end up
                    // with one shared instance.
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DishDealBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private DishDealBiz()
        { }

        /// <summary>
        /// 获取菜品处理类别
        /// </summary>
        public List<DishPortionsInfo> FindDishPortionsList()
        {
            List<DishPortionsInfo> cache = GetFromCache<List<DishPortionsInfo>>(DishDealCacheTableName);
            if (cache == null)
            {
                var condition = new ConditionCollection();
                condition.Add(new Condition("status_code", (int)StatusCodeEnum.Normal));
                // Only rows with the normal status code are kept. The ascending sort_index order
                // set here is the order every caller of FindDishPortionsList sees.
                cache = base.GetRepository<DishPortionsInfo>()
                    .ListModel(condition, null, new Evt.Framework.Common.OrderBy() { FieldName = "sort_index", SortType = SortTypeEnum.Ascending });
                SetCacheValue(DishDealCacheTableName, cache);
            }
            return cache;
        }

        /// <summary>
        /// 按ID获取菜品加工相关信息
        /// </summary>
        public string GetPortionsNameById(int id)
        {
            // A missing id gives an empty string rather than null, unlike GetPortionsById, which
            // passes on the null from List.Find.
            var portionsEntity = FindDishPortionsList().Find(o => o.DishPortionsId == id);
            if (portionsEntity != null)
            {
                return portionsEntity.DishPortionsName;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取菜品加工相关
        /// </summary>
        public DishPortionsInfo GetPortionsById(int id)
        {
            return FindDishPortionsList().Find(o => o.DishPortionsId == id) ;
        }
    }
}
