/*
 * Works with the mappings between main dishes and sub dishes in multi-variant dishes.
 * FindMultiDishList caches the active mappings. GetDish uses that list to check that a dish takes
 * part in a mapping before fetching it from DishBiz. FindMultiInfoByDishId reads dishes and
 * mappings from the repositories on each call and reports the main dish names linked to a dish.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
namespace DALLALIN.RMS.Business
{
    public class DishMultiBiz : BaseBiz
    {
        private static object obj = new object();
        private static DishMultiBiz _instance;

        public static DishMultiBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DishMultiBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private DishMultiBiz()
        { }

        private string _cacheKey = "dish_multi_mapping";
        public override string CacheTableName { get { return _cacheKey; } }
        /// <summary>
        /// 获取菜品多规映射
        /// </summary>
        public List<DishMultiMappingInfo> FindMultiDishList()
        {
            var list = this.GetFromCache<List<DishMultiMappingInfo>>();
            if (list == null)
            {
                var condition = new ConditionCollection();
                condition.Add(new Condition("status_code", (int)StatusCodeEnum.Normal));
                list = base.GetRepository<DishMultiMappingInfo>().ListModel(condition);
                this.SetCacheValue(list);
            }
            return list;
        }

        /// <summary>
        /// 根据菜品Id获取映射信息
        /// </summary>
        /// <param name="dishId"></param>
        /// <returns>Key=0:按主菜匹配,Key=1:按子菜匹配,值为映射中的主菜名称</returns>
        public Dictionary<int, List<string>> FindMultiInfoByDishId(int dishId)
        {
            int key = 0;
            List<string> listDishName =new List<string>();
            var listdish = GetRepository<DishInfo>().ListModel();
            List<DishMultiMappingInfo> listTemp = new List<DishMultiMappingInfo>();
            var list = GetRepository<DishMultiMappingInfo>().ListModel();
            // 查找主菜id
            listTemp = list.Where(l => l.MainDishId.Equals(dishId)).ToList();
            // Key becomes 1 whenever the dish is not a main dish, even when it is not a sub dish
            // either; then listTemp is empty and the dictionary comes back empty.
            if (listTemp.Count <= 0)
            {
                // 查找副菜id
                listTemp = list.Where(l => l.SubDishId.Equals(dishId)).ToList();
                key = 1;
            }
            // The join is on MainDishId, so names are always main dish names. For dishId 20, which
            // is only the SubDishId of a mapping with MainDishId 8, the result is {1: [name of
            // dish 8]}. For a main dish it is {0: [its own name]}, with duplicates removed.
            var temp =
            from a in listdish
            join b in listTemp on a.DishId equals b.MainDishId
            select new DishInfo
            { DishName = a.DishName, };
            if (temp.Count() > 0)
            {
                listDishName = temp.Select(m => m.DishName).Distinct().ToList();
            }
            Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
            // 查询
            if (listDishName.Count > 0)
            {
                dic[key] = listDishName;
            }
            return dic;
        }

        public DishInfo GetDish(int dishId)
        {
            if (dishId <= 0)
            {
                return null;
            }
            // A dish comes back only when it appears as main or sub dish in an active mapping;
            // otherwise the result is null even if the dish exists.
            var entity = FindMultiDishList().Find(o => o.MainDishId == dishId || o.SubDishId == dishId);
            if (entity == null)
            {
                return null;
            }
            return DishBiz.Instance.GetDish(dishId);
        }
    }
}
