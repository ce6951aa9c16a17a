/*
 * Loads the active dish-to-department mappings of the current shop and keeps them in the cache, so
 * that department lookups elsewhere can search them in memory. Instance builds the single object
 * lazily, and later calls to FindRelatedDepartmentMapInfo reuse the list once it has been stored.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;
namespace DALLALIN.RMS.Business
{
    public class BiDishRelatedDepartmentMapBiz : BaseBiz
    {
        private static object obj = new object();
        private static BiDishRelatedDepartmentMapBiz _instance;

        public static BiDishRelatedDepartmentMapBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The second null check inside the lock stops two threads that both saw null
                    // from each creating an instance.
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new BiDishRelatedDepartmentMapBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private BiDishRelatedDepartmentMapBiz()
        { }

        private string _cacheKey = "bi_dish_related_department_map";
        public override string CacheTableName { get { return _cacheKey; } }
        /// <summary>
        /// 获取菜品分档映射
        /// </summary>
        public List<BiDishRelatedDepartmentMapInfo> FindRelatedDepartmentMapInfo()
        {
            List<BiDishRelatedDepartmentMapInfo> cache = GetFromCache<List<BiDishRelatedDepartmentMapInfo>>();
            if (cache == null)
            {
                var condition = new ConditionCollection();
                condition.Add(new Condition("status_code", (int)StatusCodeEnum.Normal));
                condition.Add(new Condition("organization_id", ShopConfig.Instance.ShopOrg));
                condition.Add(new Condition("department_id", 0, OperationType.GreaterThan));
                // Rows come newest first by CreatedOn, so a List.Find over this list returns the
                // most recently created of several matching mappings. The department_id > 0
                // condition keeps rows without a department out.
                cache = base.GetRepository<BiDishRelatedDepartmentMapInfo>().ListModel(condition).OrderByDescending(o => o.CreatedOn).ToList();
                SetCacheValue(cache);
            }
            return cache;
        }
    }

}
