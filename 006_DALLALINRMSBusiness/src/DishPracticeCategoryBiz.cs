/*
 * Supplies cooking-method categories and lookups by category id, caching the list under
 * "request_type", the name returned by the CacheTableName override. On a cache miss it reads all
 * active categories ordered by sort_index, request_serial and name. When the shop's organization
 * has IsManageCooking equal to 1, it instead selects active categories that have an active method
 * mapped to that organization. Callers reach it through the lazily created Instance singleton.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 做法分类业务逻辑层
    /// </summary>
    public class DishPracticeCategoryBiz : BaseBiz
    {
        /// <summary>
        /// 锁对象
        /// </summary>
        private static readonly object obj = new object();
        /// <summary>
        /// 单例对象
        /// </summary>
        private static DishPracticeCategoryBiz _instance;

        /// <summary>
        /// 初始化
        /// </summary>
        public static DishPracticeCategoryBiz Instance
        {
            get
            {
                // Double-checked locking, as in DishPracticeBiz: only the first callers that see
                // null take the lock, and the inner test prevents a second instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DishPracticeCategoryBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returned by CacheTableName. GetFromCache and SetCacheValue are called here without a
        /// name, unlike in DishPracticeBiz.
        /// </summary>
        private string _cacheKey = "request_type";
        private DishPracticeCategoryBiz()
        {
        }

        private SortIndexHelper<RequestTypeInfo> _sortIndexHelper;
        public SortIndexHelper<RequestTypeInfo> SortIndexHelper
        {
            get
            {
                if (_sortIndexHelper == null)
                {
                    // Created lazily without a lock, over the RequestTypeInfo repository with the
                    // SortIndex and StatusCode property names.
                    _sortIndexHelper = SortIndexHelper<RequestTypeInfo>.CreateInstance(GetRepository<RequestTypeInfo>(), "SortIndex", "StatusCode");
                }
                return _sortIndexHelper;
            }
        }

        /// <summary>
        /// 缓存表名
        /// </summary>
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }

        /// <summary>
        /// 获取分类信息
        /// </summary>
        public RequestTypeInfo GetRequestTypeInfoById(int id)
        {
            // Searches the possibly organization-filtered list and returns null when no category
            // has this id.
            return FindRequestTypeList().Find(o => o.RequestTypeId == id);
        }

        /// <summary>
        /// 分类列表
        /// </summary>
        public List<RequestTypeInfo> FindRequestTypeList()
        {
            List<RequestTypeInfo> result = GetFromCache<List<RequestTypeInfo>>();
            if (result == null)
            {
                BiOrganizationInfo org = OrganizationBiz.Instance.FindOrganizationList(false)
                    .Find(o => ShopConfig.Instance.ShopOrg == o.OrganizationId);
                // A missing organization, or IsManageCooking other than 1, falls back to every
                // active category.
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
                    // Categories with equal sort_index are ordered by request_serial, then by
                    // name.
                    orders.Add(new OrderBy()
                    {
                        FieldName = "request_serial",
                        SortType = SortTypeEnum.ASC
                    });
                    orders.Add(new OrderBy()
                    {
                        FieldName = "name",
                        SortType = SortTypeEnum.ASC
                    });

                    result = GetRepository<RequestTypeInfo>().ListModel(cs, orders: orders);
                }
                else
                {
                    // DISTINCT is needed because several methods or map rows can lead to the same
                    // category. The ordering has no name tie-break, unlike the other branch.
                    var sql = string.Format(@"
SELECT DISTINCT rt.* FROM request r 
INNER JOIN bm_dish_cooking_organization_map m ON m.dish_cooking_id = r.request_id 
INNER JOIN `request_type` rt ON r.`request_type_id` = rt.`request_type_id`
WHERE m.status_code = 1 AND r.status_code = 1 AND m.created_org = {0} AND rt.status_code=1
ORDER BY rt.sort_index ASC,rt.request_serial ASC
", ShopConfig.Instance.ShopOrg);

                    result = GetRepository<RequestTypeInfo>().ListModelBySql(sql);
                }

                // The list from either branch is cached, so later calls skip the organization
                // lookup and the query.
                SetCacheValue(result);
            }

            return result;
        }
    }
}
