/*
 * Resolves which local production department a dish belongs to. Departments with normal status and
 * the 本地 using type are loaded once, newest first, and cached; Get and GetNameById search that
 * list by id. GetDishDepartment takes the mapping list from BiDishRelatedDepartmentMapBiz. It
 * prefers a mapping made for the dish itself and falls back to one made for its dish type. It then
 * resolves the mapped department id through Get, so a department missing from the local list
 * yields null.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class DishDepartmentBiz : BaseBiz
    {
        private static object obj = new object();
        private static DishDepartmentBiz _instance;

        public static DishDepartmentBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DishDepartmentBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private DishDepartmentBiz()
        { }

        private string _cacheKey = "bi_department_archives";
        public override string CacheTableName { get { return _cacheKey; } }
        /// <summary>
        /// 获取部门下拉列表
        /// </summary>
        public List<BiDepartmentArchivesInfo> FindProduceDepartmentList()
        {
            List<BiDepartmentArchivesInfo> cache = GetFromCache<List<BiDepartmentArchivesInfo>>();
            if (cache == null)
            {
                var conditions = new ConditionCollection();
                conditions.Add(new Condition("status_code", (int)StatusCodeEnum.Normal));
                conditions.Add(new Condition("using_type", (int)BiDepartmentUsingType.本地, OperationType.Equal));
                cache = base.GetRepository<BiDepartmentArchivesInfo>().ListModel(conditions).OrderByDescending(o => o.CreatedOn).ToList();
                SetCacheValue(cache);
            }
            return cache;
        }

        /// <summary>
        /// 获取部门和菜品分档
        /// </summary>
        /// <param name="departmentArchivesId"></param>
        public BiDepartmentArchivesInfo Get(int departmentArchivesId)
        {
            // Non-positive ids return null at once, without loading or searching the cached list.
            if (departmentArchivesId <= 0)
            {
                return null;
            }
            // Returns null when the id is not among the cached local departments.
            return FindProduceDepartmentList().Find(o => o.DepartmentArchivesId == departmentArchivesId);
        }

        public string GetNameById(int departmentArchivesId)
        {
            var entity = Get(departmentArchivesId);
            // Unknown or non-positive ids give an empty string, never null.
            if (entity != null)
            {
                return entity.DepartmentName;
            }
            return string.Empty;
        }


        /// <summary>
        /// 获取菜品分档
        /// </summary>
        public BiDepartmentArchivesInfo GetDishDepartment(DishInfo dish)
        {
            var dishRelatedDepartmentMapList = BiDishRelatedDepartmentMapBiz.Instance.FindRelatedDepartmentMapInfo();
            // A mapping made for the dish itself takes precedence; only when none exists is the
            // dish type's mapping used. Example: dish 10 of type 3, with only a 菜类 mapping for
            // data id 3 pointing to department 7, misses here, matches on the next search and
            // resolves to Get(7).
            var relatedDepartment = dishRelatedDepartmentMapList.Find(o => o.RelatedType == (int)BiDishRelateDepartmentType.菜品 && o.RelatedDataId == dish.DishId);
            if (relatedDepartment == null)
            {
                relatedDepartment = dishRelatedDepartmentMapList.Find(o => o.RelatedType == (int)BiDishRelateDepartmentType.菜类 && o.RelatedDataId == dish.DishTypeId);
            }
            if (relatedDepartment != null)
            {
                // Even when a mapping is found, the result is null if that department is not in
                // the local department list.
                return Get(relatedDepartment.DepartmentId);
            }
            return null;
        }

        /// <summary>
        /// 获取菜品分档
        /// </summary>
        public BiDepartmentArchivesInfo GetDishDepartment(int dishId, int dishTypeId)
        {
            // Same two-step lookup as the DishInfo overload, for callers that hold only the two
            // ids.
            var dishRelatedDepartmentMapList = BiDishRelatedDepartmentMapBiz.Instance.FindRelatedDepartmentMapInfo();
            var relatedDepartment = dishRelatedDepartmentMapList.Find(o => o.RelatedType == (int)BiDishRelateDepartmentType.菜品 && o.RelatedDataId == dishId);
            if (relatedDepartment == null)
            {
                relatedDepartment = dishRelatedDepartmentMapList.Find(o => o.RelatedType == (int)BiDishRelateDepartmentType.菜类 && o.RelatedDataId == dishTypeId);
            }
            if (relatedDepartment != null)
            {
                return Get(relatedDepartment.DepartmentId);
            }
            return null;
        }

        /// <summary>
        /// 获取菜品分档
        /// </summary>
        public int GetDishDepartmentID(DishInfo dish)
        {
            var department = GetDishDepartment(dish);
            if (department == null)
            {
                // 0 stands for no resolved department, whether no mapping matched or the mapped
                // department was not found.
                return 0;
            }
            return department.DepartmentArchivesId;
        }
    }
}
