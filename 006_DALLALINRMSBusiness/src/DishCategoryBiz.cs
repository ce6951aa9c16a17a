/*
 * Serves the current shop's dish type tree from one cached list and narrows it on each call. The
 * full list is read once by raw SQL. The query joins each type through its brand mapping to that
 * brand's organizations and keeps only types of the shop's organization. The FindDishTypesList
 * overloads then filter that list by parent id or by level, and GetDishTypeById searches the
 * unfiltered list.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;
namespace DALLALIN.RMS.Business
{
	public class DishCategoryBiz : BaseBiz
    {
        private static object obj = new object();
        private static DishCategoryBiz _instance;
        /// <summary>
        /// 菜贩类型列表
        /// </summary>
        public const string DishCategoryCacheTableName = "dish_type";

        public static DishCategoryBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DishCategoryBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private DishCategoryBiz()
        { }

        /// <summary>
        /// 获取菜贩类型列表
        /// </summary>
        public List<DishTypeInfo> FindDishTypesList()
        {
            return FindDishTypesList(0);
        }

        /// <summary>
        ///  获取菜贩列别列表,菜贩类型列表可能会按 parentTypeId 过滤
        /// </summary>
        public List<DishTypeInfo> FindDishTypesList(int parentTypeId)
        {
            return FindDishTypesList(parentTypeId, QueryTypeRange.All);
        }

        /// <summary>
        /// 获取菜贩列别列表,菜贩类型列表可能会按 parentTypeId/type 过滤
        /// </summary>
        /// <param name="parentTypeId">父分类id,大于0时只返回该父分类下的分类</param>
        /// <param name="type">parentTypeId不大于0时的查询范围:上级分类、下级分类,其余返回全部</param>
        public List<DishTypeInfo> FindDishTypesList(int parentTypeId, QueryTypeRange type)
        {
            // The cache holds the unfiltered list under DishCategoryCacheTableName, so every
            // parentTypeId and type combination shares one load.
            List<DishTypeInfo> cache = GetFromCache<List<DishTypeInfo>>(DishCategoryCacheTableName);
            if (cache == null)
            {
                //查询数据库
                string sql = string.Format(@"SELECT DISTINCT dt.* FROM dish_type dt
LEFT JOIN bi_dish_type_brand_map map ON map.`dish_type_id` = dt.`dish_type_id` AND map.`status_code`=1	# 关联品牌映射
LEFT JOIN `bi_organization` org ON map.`enterprise_brand_id`=org.`enterprise_brand_id`  AND org.`status_code`=1	#关联组织机构,
WHERE
org.`organization_id`= {0} 
AND dt.status_code=1 ORDER BY sort_order ASC,dish_type_serial ASC
 ;"
                    ,ShopConfig.Instance.ShopOrg);
                var dt = DbUtil.DataManager.
                    IData.
                    ExecuteDataTable(sql, false);
                cache = base.GetRepository<DishTypeInfo>()
                    .ListModel(dt);

                SetCacheValue(DishCategoryCacheTableName, cache);
            }
            List<DishTypeInfo> returnData = cache;

            // A positive parentTypeId wins over type: for parentTypeId 5, only types with ParentId
            // 5 come back, even with QueryTypeRange.Parent. Otherwise Parent keeps top-level types
            // (ParentId 0 or below), Child keeps the rest, and any other value returns the cached
            // list as is.
            if (parentTypeId > 0)
            {
                returnData = cache.FindAll(o => o.ParentId == parentTypeId);
            }
            else
            {
                switch (type)
                {
                    case QueryTypeRange.Parent:
                        returnData = cache.FindAll(o => o.ParentId <= 0);
                        break;
                    case QueryTypeRange.Child:
                        returnData = cache.FindAll(o => o.ParentId > 0);
                        break;
                }
            }

            // FindAll never yields null, so this fallback only matters when the cached list itself
            // is null.
            return returnData ?? new List<DishTypeInfo>();
        }

        /// <summary>
        /// 按ID获取菜品类型
        /// </summary>
        public DishTypeInfo GetDishTypeById(int dishTypeId)
        {
            // Searches all types regardless of level and returns null when no type has that id.
            return FindDishTypesList().Find(o => o.DishTypeId == dishTypeId);
        }
    }

}
