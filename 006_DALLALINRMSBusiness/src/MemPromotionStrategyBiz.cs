/*
 * Loads promotion strategies of types 504 and 505 that sit on enabled marketing activities
 * covering today, plus their detail, time span, weekday, card type and organization rows, and
 * caches each list under its own fixed key. It then filters these lists in memory to the dishes
 * that qualify at this shop, at this moment, for a given business time span. The strategy list is
 * loaded first, and its IDs feed the IN clause of every other loader. Each dependent list
 * therefore matches the strategy set that existed when that list was filled. ClearCache removes
 * all six keys so the next call rebuilds them from the database.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.BusinessLogicCommon;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using System;
using DALLALIN.RMS.Business.MemberSYNService;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 营销活动: 赠菜等业务.
    /// </summary>
    public class MemPromotionStrategyBiz : BaseBiz
    {
         /// <summary>
         /// Lock object that only guards the one-time creation of the singleton.
         /// </summary>
         private static readonly object obj = new object();
        private static MemPromotionStrategyBiz _instance = null;
        /// <summary>
        /// Compared with PromotionType in memory and with strategy_type in SQL; matches the '505'
        /// in the activity_type filter.
        /// </summary>
        private const int GIVE_DISH_PROMOTION = 505;
        /// <summary>
        /// Counterpart of GIVE_DISH_PROMOTION for the '504' activity type.
        /// </summary>
        private const int SECOND_DISH_DISCOUNT_PROMOTION = 504;

        /// <summary>
        /// Double-checked creation: the outer check skips the lock once the instance exists, and
        /// the inner check stops two threads that both saw null from each building an instance.
        /// </summary>
        public static MemPromotionStrategyBiz Instance
        {
            get
            {
                if(_instance == null)
                {
                    lock(obj)
                    {
                        if(_instance == null)
                        {
                            _instance = new MemPromotionStrategyBiz(); 
                        }
                    }
                }
                
                return _instance;
            }
        }

        /// <summary>
        /// All six keys go together because the dependent lists were built from the cached strategy
        /// IDs. Clearing only the strategy list would leave details and rules filtered by the old
        /// IDs.
        /// </summary>
        public void ClearCache()
        {
            this.RemoveCache(PromotionStrategysCacheKey);
            this.RemoveCache(PromotionStrategyDetailsCacheKey);
            this.RemoveCache(PromotionStrategyTimespansCacheKey);
            this.RemoveCache(PromotionStrategyWeeksCacheKey);
            this.RemoveCache(PromotionStrategyCardtypesCacheKey);
            this.RemoveCache(PromotionStrategyOrganizationsCacheKey);
        }

        private MemPromotionStrategyBiz()
        {
            
        }

        /// <summary>
        /// Fixed cache key strings; each loader reads and writes only its own key.
        /// </summary>
        public string PromotionStrategysCacheKey
        {
            get
            {
                return "PromotionStrategysCacheKey";
            }
        }

        public string PromotionStrategyDetailsCacheKey
        {
            get
            {
                return "PromotionStrategyDetailsCacheKey";
            }
        }

        public string PromotionStrategyTimespansCacheKey
        {
            get
            {
                return "PromotionStrategyTimespansCacheKey";
            }
        }

        public string PromotionStrategyWeeksCacheKey
        {
            get
            {
                return "PromotionStrategyWeeksCacheKey";
            }
        }

        public string PromotionStrategyCardtypesCacheKey
        {
            get
            {
                return "PromotionStrategyCardtypesCacheKey";
            }
        }

        public string PromotionStrategyOrganizationsCacheKey
        {
            get
            {
                return "PromotionStrategyOrganizationsCacheKey";
            }
        }

       

        /// <summary>
        /// Joins each detail row to its type-505 strategy and keeps it only when all of these hold:
        /// BeginTime has passed, EndTime is not before today's midnight, and the strategy covers
        /// every organization or has an organization row for ShopOrg. It also needs a weekday row
        /// for today and a time span row for businessTimespanId. A strategy with no weekday or time
        /// span rows never qualifies.
        /// </summary>
        public List<PromotionStrategyDetail> GetBuyGivePromotionDishes(int businessTimespanId)
        {
            var promotionStrategys = this.GePromotionStrategys().FindAll(o => o.PromotionType == GIVE_DISH_PROMOTION).ToList();
            var details = this.GetPromotionStrategyDetails();

            var promotionTimespans = this.GetStrategyTimespans();
            var promotionWeeks = this.GetStrategyWeeks();
            var promotionOrgs = this.GetStrategyOrganizations();
            // Read once so every condition in the query tests the same instant.
            var now = RMSDateTime.Now;
            var orgId = ShopConfig.Instance.ShopOrg;

            var query = from p in details
                        join m in promotionStrategys
                            on p.PromotionId equals m.PromotionId
                        where m.PromotionId == p.PromotionId && m.BeginTime <= now && m.EndTime >= now.Date &&
                              ((m.IsAllOrganization == 1) ||
                               (m.IsAllOrganization == 0 && promotionOrgs.Exists(o => o.CouponStrategyId == m.PromotionId && o.StrategyType == m.PromotionType && o.OrganizationId == orgId)))
                              && promotionWeeks.Exists(o => o.StrategyId == m.PromotionId && o.StrategyType == m.PromotionType && o.WeekDay == (int)now.DayOfWeek)
                              && promotionTimespans.Exists(o => o.StrategyId == m.PromotionId && o.BusinessTimespanId == businessTimespanId && o.StrategyType == m.PromotionType)
                        select new PromotionStrategyDetail()
                        {
                            Detail = p,
                            AuditTime = m.AuditTime,
                            PromotionStrategyId = m.PromotionId,
                            PromotionStrategyName = m.PromotionName
                        };

            // Sorting by AuditTime descending before GroupBy keeps that order inside each group,
            // so FirstOrDefault picks the most recently audited strategy per DishId and DishUnit
            // pair. Example: a dish and unit offered by strategies audited at 10:00 and 11:00
            // yields only the 11:00 entry.
            return query.OrderByDescending(o => o.AuditTime).GroupBy(o => new { o.Detail.DishId, o.Detail.DishUnit }).ToDictionary(k => k.Key, v => v.FirstOrDefault()).Select(k => k.Value).Distinct().ToList();
        }

        /// <summary>
        /// Applies the same filter as GetBuyGivePromotionDishes to type-504 strategies. It does not
        /// reduce the result to one entry per dish.
        /// </summary>
        public List<PromotionStrategyDetail> GetSecondDishDiscountPromotionDishes(int businessTimespanId)
        {
            var promotionStrategys = this.GePromotionStrategys().FindAll(o=>o.PromotionType == SECOND_DISH_DISCOUNT_PROMOTION).ToList();
            var details = this.GetPromotionStrategyDetails();

            var promotionTimespans = this.GetStrategyTimespans();
            var promotionWeeks = this.GetStrategyWeeks();
            var promotionOrgs = this.GetStrategyOrganizations();
            var now = RMSDateTime.Now;
            var orgId = ShopConfig.Instance.ShopOrg;

            var query = from p in details
                        join m in promotionStrategys
                            on p.PromotionId equals m.PromotionId
                        where m.PromotionId == p.PromotionId && m.BeginTime <= now && m.EndTime >= now.Date &&
                              ((m.IsAllOrganization == 1) ||                              
                               (m.IsAllOrganization == 0 && promotionOrgs.Exists(o => o.CouponStrategyId == m.PromotionId && o.StrategyType == m.PromotionType && o.OrganizationId == orgId)))
                              && promotionWeeks.Exists(o => o.StrategyId == m.PromotionId && o.StrategyType == m.PromotionType && o.WeekDay == (int)now.DayOfWeek)
                              && promotionTimespans.Exists(o => (o.StrategyId == m.PromotionId && o.BusinessTimespanId == businessTimespanId && o.StrategyType == m.PromotionType))
                        select new PromotionStrategyDetail()
                        {
                            Detail = p,
                            AuditTime = m.AuditTime,
                            PromotionStrategyId = m.PromotionId,
                            PromotionStrategyName = m.PromotionName
                        };

            // A dish covered by several qualifying strategies appears once per strategy, with the
            // newest audit first.
            return query.OrderByDescending(o => o.AuditTime).Distinct().ToList();
        }

        /// <summary>
        /// Serves the cached list when present. Otherwise it queries strategies joined to marketing
        /// activities of type 504 or 505 with both status flags set to 1.
        /// </summary>
        private List<MemPromotionStrategyInfo> GePromotionStrategys()
        {
            List<MemPromotionStrategyInfo> result = this.GetFromCache<List<MemPromotionStrategyInfo>>(PromotionStrategysCacheKey);

            if(result == null)
            {
            // begin_time must be at or before today's 00:00 and end_time at or after today's
            // 23:59:59. An activity starting at 12:00 today, or ending at 18:00 today, is not
            // loaded. The window is fixed when the list is cached, and only a cache removal
            // triggers a new query.
            var sql = string.Format(@"
SELECT m.* FROM `mem_marketing_activity` a
INNER JOIN mem_promotion_strategy m ON a.business_id = m.promotion_id
WHERE  a.`activity_type` IN ('504','505') 
AND a.`status_code` = 1 AND a.`activity_status` = 1 AND a.`begin_time` <= '{0}' AND a.`end_time` >= '{1}'
AND m.status_code=1", RMSDateTime.Now.Date.ToString("yyyy-MM-dd"), RMSDateTime.Now.Date.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            var dbPromotionStrategys = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

            result = GetRepository<MemPromotionStrategyInfo>().ListModel(dbPromotionStrategys);

                SetCacheValue(PromotionStrategysCacheKey, result);
            }

            return result;
        }

        /// <summary>
        /// Depends on the strategy list for its IDs, so calling it first also fills the strategy
        /// cache when that is empty.
        /// </summary>
        private List<MemPromotionStrategyDetailInfo> GetPromotionStrategyDetails()
        {
            List<MemPromotionStrategyDetailInfo> result = this.GetFromCache<List<MemPromotionStrategyDetailInfo>>(PromotionStrategyDetailsCacheKey);

            if(result == null)
            {
                List<int> promotionStrategyIds = this.GePromotionStrategys().Select(o => o.PromotionId).ToList();

                // With no strategy IDs the query is skipped, since IN() with an empty list would
                // be invalid SQL. An empty list is cached so later calls do not query again.
                if(promotionStrategyIds.Count > 0)
                {
            // Only detail rows with status_code 1 belonging to the loaded strategies are returned.
            var sql = @"
SELECT p.* FROM `mem_promotion_strategy_detail` p
WHERE  p.`status_code`=  1 AND p.`promotion_id` IN(" + string.Join(",", promotionStrategyIds) + @")
";
            var dbDetails = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

                    result = GetRepository<MemPromotionStrategyDetailInfo>().ListModel(dbDetails);
                }
                else
                {
                    result = new List<MemPromotionStrategyDetailInfo>();
                }

                SetCacheValue(PromotionStrategyDetailsCacheKey, result);
            }

            return result;
        }

        /// <summary>
        /// Loads the business time span rows that callers match against businessTimespanId, using
        /// the same cache-then-load pattern.
        /// </summary>
        private List<MemStrategyTimespanInfo> GetStrategyTimespans()
        {
            List<MemStrategyTimespanInfo> result = this.GetFromCache<List<MemStrategyTimespanInfo>>(PromotionStrategyTimespansCacheKey);

            if(result == null)
            {
                List<int> promotionStrategyIds = this.GePromotionStrategys().Select(o => o.PromotionId).ToList();

                if(promotionStrategyIds.Count > 0)
                {
            // Rows are restricted to both promotion types and to the cached strategy IDs. Both
            // promotion lookups can therefore share one cached list and tell rows apart by
            // StrategyType.
            var sql = "SELECT * FROM mem_strategy_timespan WHERE status_code=1 AND strategy_type IN("+GIVE_DISH_PROMOTION+","+SECOND_DISH_DISCOUNT_PROMOTION+") AND strategy_id IN(" + string.Join(",", promotionStrategyIds) + ")";
            var dbDetails = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

                    result = GetRepository<MemStrategyTimespanInfo>().ListModel(dbDetails);
                }
                else
                {
                    result = new List<MemStrategyTimespanInfo>();
                }

                SetCacheValue(PromotionStrategyTimespansCacheKey, result);
            }

            return result;
        }

        /// <summary>
        /// Loads the weekday rows that callers match against today's DayOfWeek.
        /// </summary>
        private List<MemStrategyWeekInfo> GetStrategyWeeks()
        {
            List<MemStrategyWeekInfo> result = this.GetFromCache<List<MemStrategyWeekInfo>>(PromotionStrategyWeeksCacheKey);

            if(result == null)
            {
                List<int> promotionStrategyIds = this.GePromotionStrategys().Select(o => o.PromotionId).ToList();

                // As with the other loaders, no IDs means an empty cached list and no query.
                if(promotionStrategyIds.Count > 0)
                {
            var sql = "SELECT * FROM mem_strategy_week WHERE status_code=1 AND strategy_type IN("+GIVE_DISH_PROMOTION+","+SECOND_DISH_DISCOUNT_PROMOTION+") AND strategy_id IN(" + string.Join(",", promotionStrategyIds) + ")";
            var dbDetails = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

                    result = GetRepository<MemStrategyWeekInfo>().ListModel(dbDetails);
                }
                else
                {
                    result = new List<MemStrategyWeekInfo>();
                }

                SetCacheValue(PromotionStrategyWeeksCacheKey, result);
            }

            return result;
        }

         /// <summary>
         /// Loads the card type map rows for the cached strategies under their own key, which
         /// ClearCache also removes.
         /// </summary>
         private List<MemStrategyCardtypeMapInfo> GetStrategyCardtypes()
        {
            List<MemStrategyCardtypeMapInfo> result = this.GetFromCache<List<MemStrategyCardtypeMapInfo>>(PromotionStrategyCardtypesCacheKey);

            if(result == null)
            {
                List<int> promotionStrategyIds = this.GePromotionStrategys().Select(o => o.PromotionId).ToList();

                if(promotionStrategyIds.Count > 0)
                {
            var sql = "SELECT * FROM mem_strategy_cardtype_map WHERE status_code=1 AND strategy_type IN("+GIVE_DISH_PROMOTION+","+SECOND_DISH_DISCOUNT_PROMOTION+") AND strategy_id IN(" + string.Join(",", promotionStrategyIds) + ")";
            var dbDetails = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

                    result = GetRepository<MemStrategyCardtypeMapInfo>().ListModel(dbDetails);
                }
                else
                {
                    result = new List<MemStrategyCardtypeMapInfo>();
                }

                SetCacheValue(PromotionStrategyCardtypesCacheKey, result);
            }

            return result;
        }

        /// <summary>
        /// Loads the organization scope rows consulted only for strategies whose IsAllOrganization
        /// is 0.
        /// </summary>
        private List<MemStrategyOrganizationInfo> GetStrategyOrganizations()
        {
            List<MemStrategyOrganizationInfo> result = this.GetFromCache<List<MemStrategyOrganizationInfo>>(PromotionStrategyOrganizationsCacheKey);

            if(result == null)
            {
                List<int> promotionStrategyIds = this.GePromotionStrategys().Select(o => o.PromotionId).ToList();

                if(promotionStrategyIds.Count > 0)
                {
            // This table keys strategies by coupon_strategy_id rather than strategy_id. The
            // in-memory match therefore uses CouponStrategyId.
            var sql = "SELECT * FROM mem_strategy_organization WHERE status_code=1 AND strategy_type IN("+GIVE_DISH_PROMOTION+","+SECOND_DISH_DISCOUNT_PROMOTION+") AND coupon_strategy_id IN(" + string.Join(",", promotionStrategyIds) + ")";
            var dbDetails = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

                    result = GetRepository<MemStrategyOrganizationInfo>().ListModel(dbDetails);
                }
                else
                {
                    result = new List<MemStrategyOrganizationInfo>();
                }

                // Cached even when empty, so strategies open to all organizations do not cause
                // repeated queries.
                SetCacheValue(PromotionStrategyOrganizationsCacheKey, result);
            }

            return result;
        }
    }
}
