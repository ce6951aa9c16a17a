/*
 * Serves dish data for the current shop from a single shared instance. It reads dishes, portion
 * mappings, dish-portion listings and images from the database and caches each result under one of
 * the key constants through the base class's GetFromCache and SetCacheValue. FindDishViewList
 * joins cached dishes, dish types, portion mappings and portion records into view models, keeping
 * only dishes that have portion mappings. IsMathDishCondition narrows the base class's condition
 * matching by department, category and extra attributes. FindDishList and Get wrap the base search
 * into DishView objects that also carry the department and, when not simple, the cooking-practice
 * mappings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Business
{
    public class DishBiz : BaseDishBiz
    {
        /// <summary>
        /// Lock target used only while the shared instance is first created.
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// Set once by the Instance getter and reused for every later call.
        /// </summary>
        private static DishBiz _instance;

        /// <summary>
        /// Created on first read of SortIndexHelper; that getter takes no lock.
        /// </summary>
        private SortIndexHelper<DishInfo> _sortIndexHelper;

        /// <summary>
        /// Cache key under which FindAllDishList stores the shop's dish list.
        /// </summary>
        public const string DishCacheTableName = "dish";

        /// <summary>
        /// Cache key for the list returned by FindDishPortionsMappingList.
        /// </summary>
        public const string DishPortionsMappingCacheTableName = "dish_portions_mapping";

        /// <summary>
        /// Cache key for the unfiltered view-model list built by the parameterless
        /// FindDishViewList.
        /// </summary>
        public const string DishModelCacheName = "dish_model_cache_key";

        /// <summary>
        /// Cache key for the list returned by GetDishImages.
        /// </summary>
        public const string ImageModelCacheName = "image_model_cache_key";

        /// <summary>
        /// Cache key for the dish-portion pairs built by FindDishWithPortionsList.
        /// </summary>
        public const string DishPortionsViewCacheTableName = "DishUnitViewModel";

        public static DishBiz Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops a second thread that passed the outer test from
                // creating another one.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DishBiz();
                        }
                    }
                }

                return _instance;
            }
        }

        public SortIndexHelper<DishInfo> SortIndexHelper
        {
            get
            {
                if (_sortIndexHelper == null)
                {
                    // The helper is built over the DishInfo repository, with the strings
                    // "SortIndex" and "StatusCode" passed as they stand.
                    _sortIndexHelper = SortIndexHelper<DishInfo>.CreateInstance(GetRepository<DishInfo>(), "SortIndex", "StatusCode");
                }

                return _sortIndexHelper;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private DishBiz()
        {
        }

        public List<DishInfo> FindAllDishList()
        {
            return FindAllDishList(true);
        }
        /// <summary>
        /// Maps a table the caller has already loaded into DishInfo objects, with no query and no
        /// cache access.
        /// </summary>
        public List<DishInfo> GetDishesByDataTable(DataTable dt) {
            return this.GetRepository<DishInfo>().ListModel(dt);
        }
        /// <summary>
        /// With isNeedCache true, a non-null cached list is returned as is, even an empty one; only
        /// a null triggers the query. With isNeedCache false, the database is always queried and
        /// the cache is neither read nor refreshed.
        /// </summary>
        public List<DishInfo> FindAllDishList(bool isNeedCache)
        {
            List<DishInfo> modelList = null;
            if (isNeedCache)
            {
                modelList = GetFromCache<List<DishInfo>>(DishCacheTableName);
            }

            if (modelList == null)
            {
                // Selects active dishes mapped through an active brand to the shop's organization,
                // whose type is active and also mapped to that organization. The WHERE test on
                // org.organization_id drops rows with no match, so the LEFT JOINs act as inner
                // joins. DISTINCT collapses the repeats that come from several matching brand
                // rows. Results are ordered by sort_index, then dish_serial.
                string sql = $@"
SELECT DISTINCT dish.* FROM dish 
LEFT JOIN bi_dish_brand_map map ON map.dish_id=dish.`dish_id` AND map.status_code=1		# 关联品牌映射
LEFT JOIN `bi_organization` org ON map.`enterprise_brand_id`=org.`enterprise_brand_id` AND org.status_code=1	#关联组织机构,
INNER JOIN (
    SELECT dt.* FROM dish_type dt
    #关联品牌映射
    LEFT JOIN bi_dish_type_brand_map map ON map.`dish_type_id` = dt.`dish_type_id` AND map.`status_code`=1	
    #关联组织机构
    LEFT JOIN `bi_organization` org ON map.`enterprise_brand_id`=org.`enterprise_brand_id`  AND org.`status_code`=1	
    WHERE
    org.`organization_id`= {ShopConfig.Instance.ShopOrg}
    AND dt.status_code=1 
) dishType
WHERE org.`organization_id`=  {ShopConfig.Instance.ShopOrg}
AND dish.status_code=1 AND dish.`dish_type_id` = dishType.dish_type_id
ORDER BY dish.sort_index ASC,dish_serial ASC
;";
                DataTable query = DataManager.IData.ExecuteDataTable(sql);
                modelList = GetRepository<DishInfo>().ListModel(query);
                if (isNeedCache)
                {
                    this.SetCacheValue(DishCacheTableName, modelList);
                }
            }

            return modelList;
        }

        public List<DishInfo> FindAllDishListForApi()
        {
            // Filters the cached list further to enabled dishes whose property is Common.
            return FindAllDishList().FindAll(d => d.IsEnable == 1 && d.DishProperty == (int)DishPropertyType.Common);
        }
        public List<DishInfo> FindAllDishListWithAllWithOutCache() {
            // Returns every row of the dish table, with no status or organization filter, and
            // never uses the cache.
            string sql = $@"SELECT * FROM dish;";
            DataTable table = DataManager.IData.ExecuteDataTable(sql);
            return this.GetRepository<DishInfo>().ListModel(table);
        }
        public DishInfo GetDish(int dishId)
        {
            // Linear search of the cached list. List.Find returns null when no dish has this id.
            return FindAllDishList().Find(o => { return o.DishId.Equals(dishId); });
        }

        public List<DishPortionsMappingInfo> GetDishPortionsMapping(int dishId)
        {
            // Returns an empty list when the dish has no active mapping.
            return FindDishPortionsMappingList().FindAll(o => { return o.DishId.Equals(dishId); });
        }

        public List<DishPortionsMappingInfo> FindDishPortionsMappingList()
        {
            // Always cached. A null cache entry is the only thing that causes the database read.
            List<DishPortionsMappingInfo> mappingList = GetFromCache<List<DishPortionsMappingInfo>>(DishPortionsMappingCacheTableName);
            if (mappingList == null)
            {
                // The two strings are a column list and the alias m with its joins. A mapping is
                // kept only if it, its portion record and its dish all have status_code 1.
                DataTable table = GetRepository<DishPortionsMappingInfo>().QueryData(
                    $@" m.dish_portions_mapping_id,m.dish_id,m.dish_portions_id,m.price, m.price1, m.price2,m.estimated_cost,m.vip_price,m.vip_price1,m.vip_price2,
                                            m.price_multiple, m.price_pattern, m.has_formula, m.is_default",
                    $@" m INNER JOIN dish_portions p ON m.dish_portions_id=p.dish_portions_id AND p.status_code=1 AND m.status_code = 1
                                          INNER JOIN dish d ON m.dish_id=d.dish_id AND d.status_code=1 AND m.status_code=1
                                          ");
                // Sorted by mapping id, so callers see a stable order across reloads.
                mappingList = GetRepository<DishPortionsMappingInfo>().ListModel(table).OrderBy(x => x.DishPortionsMappingId).ToList();
                SetCacheValue(DishPortionsMappingCacheTableName, mappingList);
            }

            return mappingList;
        }

        public List<DishUnitViewModel> FindDishWithPortionsList()
        {
            var unitList = GetFromCache<List<DishUnitViewModel>>(DishPortionsViewCacheTableName);
            if (unitList == null)
            {
                // Lists one row per dish-portion mapping for the shop's organization through the
                // dish brand map. The column order matters because the loop below reads the
                // columns by position.
                String sql = $@" SELECT t.dish_type_id,d.dish_id,d.dish_name,p.dish_portions_id,p.dish_portions_name
                FROM dish d
                INNER JOIN dish_type t ON t.dish_type_id = d.dish_type_id
                INNER JOIN `dish_portions_mapping` m ON d.dish_id=m.dish_id
                INNER JOIN `dish_portions` p ON m.dish_portions_id=p.dish_portions_id
                INNER JOIN `bi_dish_brand_map` brand ON brand.dish_id=d.dish_id AND brand.`status_code`=1
                INNER JOIN `bi_organization` org ON brand.`enterprise_brand_id`=org.`enterprise_brand_id`  AND org.`status_code`=1
                WHERE org.organization_id={ShopConfig.Instance.ShopOrg} and d.status_code=1 AND m.status_code=1 AND p.status_code=1;";
                DataTable dt = DataManager.IData.ExecuteDataTable(sql);

                unitList = new List<DishUnitViewModel>();
                // Each row scans the whole table for rows with the same dish_id. When a dish has
                // more than one portion, the portion name is added to its display name: a dish
                // "Rice" with portions "Small" and "Large" yields "Rice(Small)" and "Rice(Large)",
                // while a one-portion dish keeps "Rice".
                foreach (DataRow dr in dt.Rows)
                {
                    // Positions 0 to 4 are dish_type_id, dish_id, dish_name, dish_portions_id and
                    // dish_portions_name. Int32.Parse throws if an id column's text is not
                    // numeric.
                    var dishName = dr[2].ToString();
                    var item = dt.AsEnumerable().Where(a => a["dish_id"].ToString() == dr[1].ToString()).ToList();
                    if (item.Count() > 1)
                    {
                        dishName += "(" + dr[4] + ")";
                    }

                    unitList.Add(new DishUnitViewModel()
                    {
                        DishTypeId = Int32.Parse(dr[0].ToString()),
                        DishId = Int32.Parse(dr[1].ToString()),
                        DishName = dishName,
                        DishPortionsId = Int32.Parse(dr[3].ToString()),
                        DishPortionsName = dr[4].ToString()
                    });
                }

                SetCacheValue(DishPortionsViewCacheTableName, unitList);
            }

            return unitList;
        }

        public List<DishUnitViewModel> FindCanDishUnitViewList()
        {
            // Builds from POSLocalDataCache instead of the database, and the result is not cached
            // here.
            var ListTypes = POSLocalDataCache.Instance.DishTypes;
            var dishViewModels = POSLocalDataCache.Instance.FindDishViewList(RMSDateTime.Now);
            // Keeps dishes that are not child dishes, are enabled and have IsSingleOrder equal to
            // 1. The next line also requires the dish's type to be in the local DishTypes list.
            var ls = dishViewModels.Where(o => o.Dish.DishProperty != DishPropertyType.ChildDish && o.Dish.IsEnable == 1 && o.Dish.IsSingleOrder ==1).ToList();
            var list = ls.FindAll(o => ListTypes.Exists(t => t.DishTypeId == o.DishType.DishTypeId));
            var dishUnitViewModel = new List<DishUnitViewModel>();
            foreach (var dishView in list)
            {
                var dishName = dishView.Dish.DishName;
                foreach (var d in dishView.Units)
                {
                    dishUnitViewModel.Add(new DishUnitViewModel()
                    {
                        DishTypeId = (int)dishView.DishType.DishTypeId,
                        DishId = (int)dishView.Dish.DishId,
                        DishName = dishView.Units.Count > 1 ? dishName + "(" + d.PortionsName + ")" : dishName,
                        DishPortionsId = d.PortionsId,
                        DishPortionsName = d.PortionsName,
                        DishSerial = dishView.Dish.DishSerial,
                        DishSpell = dishView.Dish.DishSpell
                    });
                }
            }
            return dishUnitViewModel;
        }


        /// <summary>
        /// Each filter is skipped for a null or blank string, or for a non-positive id. isTemporary
        /// filters only when it is 0 or 1, so a value such as -1 keeps both kinds. The serial and
        /// spell filters are case-insensitive substring matches.
        /// </summary>
        public List<DishViewModel> FindDishViewList(string dishSerial, string dishSpell, int dishTypeId, int dishId, int isTemporary)
        {
            List<DishInfo> dishList = Instance.FindAllDishList();
            List<DishTypeInfo> dishTypeList = DishCategoryBiz.Instance.FindDishTypesList();
            List<DishPortionsMappingInfo> mappingList = Instance.FindDishPortionsMappingList();
            List<DishPortionsInfo> portions = DishDealBiz.Instance.FindDishPortionsList();

            List<DishInfo> dishInfos = dishList;
            if (!string.IsNullOrWhiteSpace(dishSerial))
            {
                dishInfos = dishInfos.FindAll(o => o.DishSerial.ToLower().Contains(dishSerial.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(dishSpell))
            {
                dishInfos = dishInfos.FindAll(o => o.DishSpell.ToLower().Contains(dishSpell.ToLower()));
            }

            if (dishTypeId > 0)
            {
                dishInfos = dishInfos.FindAll(o => o.DishTypeId.Equals(dishTypeId));
            }

            if (dishId > 0)
            {
                dishInfos = dishInfos.FindAll(o => o.DishId.Equals(dishId));
            }

            if ((isTemporary == 0) || (isTemporary == 1))
            {
                dishInfos = dishInfos.FindAll(o => o.IsTemporary.Equals(isTemporary));
            }

            // ToDictionary throws on duplicate keys, so type ids and portion ids must be unique in
            // their lists. Mappings are grouped per dish so each dish is looked up once.
            Dictionary<int, DishTypeInfo> dict = dishTypeList.ToDictionary(k => k.DishTypeId, v => v);
            Dictionary<int, List<DishPortionsMappingInfo>> mapDict = mappingList.GroupBy(g => g.DishId).ToDictionary(k => k.Key, v => v.ToList());

            Dictionary<int, DishPortionsInfo> unitDict = portions.ToDictionary(k => k.DishPortionsId, v => v);
            Dictionary<long, DishViewModel> dishViewDict = new Dictionary<long, DishViewModel>();
            foreach (var model in dishInfos)
            {
                DishViewModel dishView = new DishViewModel();
                dishView.Dish = model.CopyToDishModel();
                // The indexer throws if the dish's type id is missing from the type list. The
                // fallback to a new DishTypeModel only covers a null entry stored under that id.
                dishView.DishType = dict[model.DishTypeId]?.CopyToDishTypeModel() ?? new DishTypeModel();
                dishView.Portions = new List<DishPortionsMappingViewModel>();
                // A dish with no portion mapping never reaches dishViewDict, so it is missing from
                // the result.
                if (mapDict.ContainsKey(model.DishId))
                {
                    List<DishPortionsMappingInfo> dishPortionsMapping = mapDict[model.DishId];
                    if ((dishPortionsMapping != null) && (dishPortionsMapping.Count > 0) && (dishView.DishType != null))
                    {
                        dishPortionsMapping.ForEach(o =>
                        {
                            // Each mapped portion id must exist in the portion list, or the
                            // indexer throws. Price0 repeats Price.
                            DishPortionsInfo dishPortions = unitDict[o.DishPortionsId];
                            DishPortionsMappingViewModel dishPortionsMappingView = new DishPortionsMappingViewModel()
                            {
                                IsDefault = (o.IsDefault == 1),
                                PortionsId = o.DishPortionsId,
                                PortionsSerial = dishPortions == null ? string.Empty : dishPortions.SerialNumber,
                                PortionsName = dishPortions == null ? string.Empty : dishPortions.DishPortionsName,
                                SortIndex = dishPortions == null ? 0 : dishPortions.SortIndex,
                                Price = o.Price,
                                VipPrice = o.VipPrice,
                                Price1 = o.Price1,
                                Price2 = o.Price2,
                                Price0 = o.Price,
                                VipPrice1 = o.VipPrice1,
                                VipPrice2 = o.VipPrice2
                            };
                            dishView.Portions.Add(dishPortionsMappingView);
                        });
                        // If the same dish id appears twice, only the first view is kept.
                        if (!dishViewDict.ContainsKey(dishView.Dish.DishId))
                        {
                            dishViewDict.Add(dishView.Dish.DishId, dishView);
                        }
                    }
                }
            }

            return dishViewDict.Values.ToList();
        }

        public List<DishViewModel> FindDishViewList()
        {
            // Caches only the unfiltered result. The null strings and -1 values switch off every
            // filter of the overload above.
            List<DishViewModel> dishViewModels = GetFromCache<List<DishViewModel>>(DishModelCacheName);
            if (dishViewModels == null)
            {
                dishViewModels = FindDishViewList(null, null, -1, -1, -1);
                SetCacheValue(DishModelCacheName, dishViewModels);
            }

            return dishViewModels;
        }

        public BiImageInfo GetImage(int imageId)
        {
            // Direct repository lookup by id, not cached.
            return GetRepository<BiImageInfo>().GetModel(imageId);
        }

        public List<BiImageInfo> FindDishImages()
        {
            // Combines two sources: images referenced by dish.image_id with image_type 0, and
            // images whose item_id equals a dish_id with image_type 11. UNION ALL keeps any
            // duplicates, and active status is required on both sides.
            string sql = @"SELECT img.* FROM bi_image img 
INNER JOIN dish d ON img.image_id = d.image_id 
WHERE d.status_code=1 AND img.status_code=1 AND img.image_type=0
UNION ALL 
SELECT img.* FROM bi_image img
INNER JOIN dish d ON d.dish_id = img.item_id 
WHERE img.image_type=11 AND img.status_code=1 AND d.status_code=1";
            return GetRepository<BiImageInfo>().ListModelBySql(sql);
        }

        public List<DishImageViewModel> GetDishImages()
        {
            // Cached list with one entry per row of the query, that is, per active dish that has
            // an active image.
            List<DishImageViewModel> viewModelList = GetFromCache<List<DishImageViewModel>>(ImageModelCacheName);
            if (viewModelList == null)
            {
                string sql =
                                        $@" SELECT d.dish_id,img.img1,img.img2,img.img3
                FROM dish d
                INNER JOIN bi_image img ON img.`image_id` = d.`image_id` 
                WHERE d.status_code=1 AND img.status_code=1;";
                DataTable dt = DataManager.IData.ExecuteDataTable(sql);

                viewModelList = new List<DishImageViewModel>();
                foreach (DataRow dr in dt.Rows)
                {
                    // img1, img2 and img3 map by position to big, mid and small images. A null
                    // column becomes an empty string through DBNull.ToString.
                    viewModelList.Add(new DishImageViewModel()
                    {
                        DishId = Int32.Parse(dr[0].ToString()),
                        BigImage = dr[1].ToString(),
                        MidImage = dr[2].ToString(),
                        SmallImage = dr[3].ToString()
                    });
                }
                SetCacheValue(ImageModelCacheName, viewModelList);
            }

            return viewModelList;
        }

        protected override bool IsMathDishCondition(BaseDishCondition condition, DishInfo dish)
        {
            // Starts from the base class's result. The checks below apply only when that result is
            // true and the condition is a DishCondition, and each one can only turn the result
            // from true to false.
            bool result = base.IsMathDishCondition(condition, dish);
            DishCondition dc = condition as DishCondition;
            if (result && (dc != null))
            {
                //1:部门
                if (result && (dc.DepartmentId != 0))
                {
                    // If no department is found for the dish, the department filter does not
                    // exclude it.
                    BiDepartmentArchivesInfo dp = DishDepartmentBiz.Instance.GetDishDepartment(dish);
                    if (dp != null)
                    {
                        result = result && (dp.DepartmentArchivesId == dc.DepartmentId);
                    }
                }

                //2:商品类别
                if (result && (dc.DishCategory != null) && (dc.DishCategory.DishTypeId > 0))
                {
                    // A category with a positive ParentId must match the dish's type exactly.
                    // Otherwise the dish matches when its type is among those FindDishTypesList
                    // returns for that category id.
                    if (dc.DishCategory.ParentId > 0)
                    {
                        result = result && (dish.DishTypeId ==
                                            dc.DishCategory.DishTypeId);
                    }
                    else
                    {
                        List<DishTypeInfo> dishTypes =
                            DishCategoryBiz.Instance.FindDishTypesList(dc.DishCategory.DishTypeId);
                        result = result && (dishTypes.Exists(o => o.DishTypeId == dish.DishTypeId));
                    }
                }

                //3:商品附加属性
                if (result && (dc.DishAddtionAttribute != DishAddtionAttributeType.None))
                {
                    // Specialty requires IsSpecial equal to 1, and Random requires IsRandomPrice
                    // equal to 1. Any other attribute value leaves the result unchanged.
                    switch (dc.DishAddtionAttribute)
                    {
                        case DishAddtionAttributeType.Specialty:
                            result = result && (dish.IsSpecial == 1);
                            break;
                        case DishAddtionAttributeType.Random:
                            result = result && (dish.IsRandomPrice == 1);
                            break;
                    }
                }
            }

            return result;
        }

        public List<DishView> FindDishList(DishCondition condition, bool isSimple)
        {
            var sw = new System.Diagnostics.Stopwatch();
            sw.Restart();
            var dishs = new List<DishView>();
            // Delegates the matching to the base search across all dish kinds and passes isSimple
            // through.
            var baseViews = FindDishList(condition, DishKindType.All, isSimple);
            sw.Stop();
            var t1 = sw.ElapsedMilliseconds;
            sw.Restart();
            // Each base view is copied into a DishView and given its department. Cooking-practice
            // mappings are loaded per dish only when isSimple is false.
            baseViews.ForEach(o => {
                DishView dishView = new DishView();
                dishView.ApplyThis(o);
                dishView.Department = DishDepartmentBiz.Instance.GetDishDepartment(o.Dish);
                if (!isSimple)
                {
                    dishView.DishCookieList = DishPracticeBiz.Instance.FindDishCookieMappingList(o.Dish.DishId);
                }
                dishs.Add(dishView);
            });
            sw.Stop();
            var t2 = sw.ElapsedMilliseconds;
            return dishs;
        }

        /// <summary>
        /// 根据 dishId，获取菜品，若不存在，抛异常。
        /// 关联字段：
        /// <list type="bullet">
        ///   <item>部门</item>
        ///   <item>菜品做法</item>
        /// </list>
        /// </summary>
        /// <param name="dishId">商品ID</param>
        /// <returns>商品</returns>
        public DishView Get(int dishId)
        {
            bool ok = dishId > 0;
            List<DishView> list = new List<DishView>();
            if (ok)
            {
                // The condition sets only DishId, and isSimple is false, so the returned view
                // includes cooking-practice mappings.
                list.AddRange(this.FindDishList(new DishCondition() {DishId = dishId}, false));
                ok = list.Count > 0;
            }
            if (!ok)
            {
                throw new Evt.Framework.Common.BusinessException("商品数据不存在！");
            }
            // If more than one view matches, the first one is returned.
            return list[0];
        }
    }
}
