/*
 * Loads cooking methods (the "request" table), the dish-to-method mappings and the
 * dish-type-to-method mappings, caching each list under its own cache name and answering lookups
 * by filtering those cached lists. The method list comes either from all active rows ordered by
 * sort index or, when the shop's organization has IsManageCooking equal to 1, from a SQL join that
 * keeps only methods mapped to that organization. Both mapping lists are checked against
 * FindRequestInfoList when first loaded, so they hold only mappings whose method id appears in
 * that list. The type mappings are also ordered by the method's RequestSerial. Callers reach the
 * class through the lazily created Instance singleton.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 做法文件管理
    /// </summary>
    public class DishPracticeBiz : BaseBiz
    {
        /// <summary>
        /// 做法列表缓存名称
        /// </summary>
        public const string RequestInfoCacheTableName = "request";
        /// <summary>
        /// Cache name used by FindAllRequestList, whose list ignores the organization's
        /// IsManageCooking setting, unlike the list cached under "request".
        /// </summary>
        public const string AllRequestInfoCacheTableName = "all_request";
        /// <summary>
        /// 做法类型与做法分类关系缓存名称
        /// </summary>
        public const string RequestDishTypeMappingCacheTableName = "dish_type_cookie_mapping";
        /// <summary>
        /// 做法与菜品映射关系列表缓存名称
        /// </summary>
        public const string RequestDishMappingCacheTableName = "dish_cookie_mapping";
        /// <summary>
        /// 锁对象
        /// </summary>
        private static readonly object obj = new object();
        /// <summary>
        /// 单例对象
        /// </summary>
        private static DishPracticeBiz _instance;

        /// <summary>
        /// 初始化
        /// </summary>
        public static DishPracticeBiz Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists. The inner test stops two threads that both saw null from each building
                // an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DishPracticeBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private SortIndexHelper<RequestInfo> _sortIndexHelper;
        private DishPracticeBiz()
        {
        }

        public SortIndexHelper<RequestInfo> SortIndexHelper
        {
            get
            {
                if (_sortIndexHelper == null)
                {
                    // Built lazily on first access, without a lock, over the RequestInfo
                    // repository with the SortIndex and StatusCode property names.
                    _sortIndexHelper = SortIndexHelper<RequestInfo>.CreateInstance(GetRepository<RequestInfo>(), "SortIndex", "StatusCode");
                }
                return _sortIndexHelper;
            }
        }

        /// <summary>
        /// 根据菜品ID查找做法分类
        /// </summary>
        /// <param name="dishId">菜品ID</param>
        /// <returns>做法分类集合</returns>
        public List<DishCookieMappingInfo> FindDishCookieMappingList(int dishId)
        {
            // Zero or negative ids throw before any list is loaded, whereas
            // FindDishCookieRequestListByDishId answers the same ids with an empty list.
            if (dishId <= 0)
            {
                throw new ArgumentNullException("dishId");
            }
            // Filters the cached mapping list, so the first call may also load the method list
            // through FindDishCookieMappingInfo.
            return FindDishCookieMappingInfo().FindAll(l => l.DishId.Equals(dishId));
        }

        /// <summary>
        /// 做法信息集合
        /// </summary>
        public List<RequestInfo> FindRequestInfoList()
        {
            List<RequestInfo> result = GetFromCache<List<RequestInfo>>(RequestInfoCacheTableName);

            if (result == null)
            {
                // The shop's organization is found by matching ShopConfig.ShopOrg against the
                // organization list. If none matches, or IsManageCooking is not 1, all active
                // methods are used.
                BiOrganizationInfo org = OrganizationBiz.Instance
                    .FindOrganizationList(false)
                    .Find(o => ShopConfig.Instance.ShopOrg == o.OrganizationId);

                if (org == null || org.IsManageCooking != 1)
                {
                    ConditionCollection cs = new ConditionCollection();
                    cs.Add(new Condition("status_code", 1));

                    OrderByCollection orders = new OrderByCollection();
                    orders.Add(new OrderBy()
                    {
                        FieldName = "sort_index",
                        SortType = SortTypeEnum.ASC
                    });

                    result = GetRepository<RequestInfo>().ListModel(cs, orders: orders);
                    // Sorts again in memory by SortIndex. OrderBy is stable, so rows with equal
                    // SortIndex keep the order the repository returned.
                    result = result.OrderBy(o => o.SortIndex).ToList();
                }
                else
                {
                    // Keeps methods whose own row and whose organization map row both have
                    // status_code 1, where the map's created_org is the current shop organization,
                    // ordered by sort_index.
                    var sql = string.Format(
@"SELECT r.* FROM request r INNER JOIN bm_dish_cooking_organization_map m ON m.dish_cooking_id = r.request_id 
WHERE m.status_code = 1 AND r.status_code = 1 AND m.created_org = {0} ORDER BY r.sort_index ASC", ShopConfig.Instance.ShopOrg);

                    result = GetRepository<RequestInfo>().ListModelBySql(sql);
                }

                // The result of either branch is cached under "request", so later calls skip both
                // the organization lookup and the database.
                SetCacheValue(RequestInfoCacheTableName, result);
            }

            return result;
        }

        /// <summary>
        /// 全部做法信息集合
        /// </summary>
        public List<RequestInfo> FindAllRequestList()
        {
            // Loads the same active, sort_index-ordered list as the non-managed branch of
            // FindRequestInfoList, but regardless of organization.
            List<RequestInfo> result = GetFromCache<List<RequestInfo>>(AllRequestInfoCacheTableName);

            if (result == null)
            {
                ConditionCollection cs = new ConditionCollection();
                cs.Add(new Condition("status_code", 1));

                OrderByCollection orders = new OrderByCollection();
                orders.Add(new OrderBy()
                {
                    FieldName = "sort_index",
                    SortType = SortTypeEnum.ASC
                });

                result = GetRepository<RequestInfo>().ListModel(cs, orders: orders);
                result = result.OrderBy(o => o.SortIndex).ToList();

                SetCacheValue(AllRequestInfoCacheTableName, result);
            }

            return result;
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        public RequestInfo GetRequestInfo(int requestInfoId)
        {
            // Searches the organization-filtered list, so an id excluded there yields null, as
            // List.Find returns the default when nothing matches.
            return FindRequestInfoList().Find(o => o.RequestId == requestInfoId);
        }

        /// <summary>
        /// 根据菜品ID查找做法列表
        /// </summary>
        /// <param name="dishId">菜品ID</param>
        /// <returns>做法列表</returns>
        public List<RequestInfo> FindDishCookieRequestListByDishId(int dishId)
        {
            if (dishId <= 0)
            {
                // Returns an empty list for non-positive ids without touching the cache.
                return new List<RequestInfo>();
            }
            List<DishCookieMappingInfo> dishCookies = FindDishCookieMappingListByDishId(dishId);
            List<RequestInfo> requests = FindRequestInfoList();

            // Pairs each mapping with each method, keeping pairs where DishCookieId equals
            // RequestId, ordered by RequestSerial. Example: mappings to methods 5 and 3 with
            // RequestSerial 2 and 1 give [method 3, method 5]. Each matching mapping contributes
            // one entry.
            return dishCookies
                .SelectMany(c => requests, (c, r) => new { c, r })
                .Where(a => a.c.DishCookieId == a.r.RequestId)
                .OrderBy(a => a.r.RequestSerial)
                .Select(a => a.r)
                .ToList() ?? new List<RequestInfo>();
        }

        public List<DishCookieMappingInfo> FindDishCookieMappingListByDishId(int dishId)
        {
            List<DishCookieMappingInfo> mappings = FindDishCookieMappingInfo();
            if (mappings == null)
            {
                return new List<DishCookieMappingInfo>();
            }
            // Unlike FindDishCookieMappingList, any dishId is accepted here; ids with no mappings
            // simply give an empty list.
            return mappings.FindAll(o => o.DishId == dishId);
        }

        /// <summary>
        /// 查找菜品映射做法列表
        /// </summary>
        public List<DishCookieMappingInfo> FindDishCookieMappingInfo()
        {
            List<DishCookieMappingInfo> result = GetFromCache<List<DishCookieMappingInfo>>(RequestDishMappingCacheTableName);
            if (result == null)
            {
                ConditionCollection cs = new ConditionCollection();
                cs.Add(new Condition("status_code", 1));
                // Loads all active mappings before trimming them to methods present in the
                // organization-filtered method list.
                result = GetRepository<DishCookieMappingInfo>().ListModel(cs);

                List<RequestInfo> mm = FindRequestInfoList();
                System.Collections.Generic.HashSet<int> hasDatas = new System.Collections.Generic.HashSet<int>();
                // Collects the ids of the current method list. Mappings to methods that are
                // inactive or not mapped to the organization are then dropped.
                foreach (var m in mm)
                {
                    if (!hasDatas.Contains(m.RequestId))
                    {
                        hasDatas.Add(m.RequestId);
                    }
                }
                result = result.Where(t => hasDatas.Contains(t.DishCookieId)).ToList();

                // The cached mappings reflect the method list as it was when they were built.
                SetCacheValue(RequestDishMappingCacheTableName, result);
            }

            return result;
        }

        /// <summary>
        /// 查找菜品分类做法关系列表
        /// </summary>
        /// <param name="dishTypeId">分类ID，0为全部</param>
        /// <returns>做法列表</returns>
        public List<DishTypeCookieMappingInfo> FindDishTypeCookieMapping(int dishTypeId)
        {
            List<DishTypeCookieMappingInfo> result = FindDishTypeCookieMapping();
            if (result == null)
            {
                return new List<DishTypeCookieMappingInfo>();
            }
            // A dishTypeId of 0 or less returns the whole list unfiltered.
            if (dishTypeId > 0)
            {
                result = result.FindAll(o => o.DishTypeId == dishTypeId);
            }
            return result;
        }

        public List<DishTypeCookieMappingInfo> FindDishTypeCookieMapping()
        {
            List<DishTypeCookieMappingInfo> result = GetFromCache<List<DishTypeCookieMappingInfo>>(RequestDishTypeMappingCacheTableName);

            if (result == null)
            {
                ConditionCollection cs = new ConditionCollection();
                cs.Add(new Condition("status_code", 1));
                result = GetRepository<DishTypeCookieMappingInfo>().ListModel(cs);

                List<RequestInfo> requests = FindRequestInfoList();
                // Pairs methods with type mappings, keeping those whose DishCookieId matches a
                // method's RequestId, ordered by RequestSerial. Because requests is the outer
                // sequence, ties keep the method list's order.
                result = requests
                    .SelectMany(r => result, (r, c) => new { r, c })
                    .Where(a => a.r.RequestId == a.c.DishCookieId)
                    .OrderBy(a => a.r.RequestSerial)
                    .Select(a => a.c)
                    .ToList();

                // Caches only the filtered, serial-ordered mappings; mappings to methods absent
                // from the method list never reach the cache.
                SetCacheValue(RequestDishTypeMappingCacheTableName, result);
            }

            return result;
        }
    }
}
