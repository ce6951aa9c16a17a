/*
 * Works out which fixed-price schemes apply to the current shop and whether a dish is covered by
 * one right now. Three cached lists feed the FixedPriceSchemes property: the schemes, their dish
 * details and their timespans. SQL loads them, keeping only the audited, active schemes of the
 * shop's brand that are for all shops or mapped to this shop. The property groups details and
 * timespans under each scheme by strategy id. ExistsDish filters those models by date, time of
 * day, period and dish, then checks the period type of the most recently audited match. ClearCache
 * drops all three lists together so the next read reloads them.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.SCM.Models.DataModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
namespace DALLALIN.RMS.Business.Business
{
    public class FixedPriceSchemeBiz : BaseBiz
    {
        /// <summary>
        /// Lazily created singleton; the second null check inside the lock keeps two threads that
        /// both saw null from building two instances.
        /// </summary>
        private static FixedPriceSchemeBiz _instance;
        private static readonly object obj = new object();
        /// <summary>
        /// Cache keys for the three lists; each Find method stores its result under one of them and
        /// ClearCache removes all three.
        /// </summary>
        private const String BiFixedPriceSchemeCacheKey = "bi_fixed_price_strategy";
        private const String BiFixedPriceSchemeDetailCahceKey = "bi_fixed_price_strategy_detail";
        private const String BiPriceSchemeTimespanMapCahceKey = "bi_fixed_price_strategy_timespan_map";

        private FixedPriceSchemeBiz()
        {
        }

        public static FixedPriceSchemeBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new FixedPriceSchemeBiz();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// All three keys are removed together because FixedPriceSchemes reads all three lists, and
        /// clearing only some would mix fresh rows with stale ones.
        /// </summary>
        public void ClearCache()
        {
            RemoveCache(BiFixedPriceSchemeCacheKey);
            RemoveCache(BiFixedPriceSchemeDetailCahceKey);
            RemoveCache(BiPriceSchemeTimespanMapCahceKey);
        }

        public List<FixedPriceSchemeModel> FixedPriceSchemes
        {
            get
            {
                // The list can come from the cache, so the PeriodFilter rewrite below changes the
                // stored objects; later calls see the leading comma and skip them.
                List<BiFixedPriceStrategyInfo> fixedPriceSchemes = FindValidFixedPriceScheme();
                if ( fixedPriceSchemes != null && fixedPriceSchemes.Count > 0)
                {
                         fixedPriceSchemes.ForEach(x =>{ 
                        // For UsePeriod above 1, the filter is wrapped in commas so ExistsDish can
                        // match whole entries, e.g. "3,15" becomes ",3,15," and the day-5 test
                        // ",5," does not hit "15".
                        if(x.UsePeriod>1 && !x.PeriodFilter.StartsWith(",")){
                            x.PeriodFilter = "," + x.PeriodFilter + ",";
                        }
                        
                        });

                }
                // Details and timespans hold rows of every valid scheme; the Select below picks
                // each scheme's own rows by FixedPriceStrategyId.
                List<BiFixedPriceStrategyDetailInfo> fixedPriceSchemeDishDetails = FindValidPriceSchemeDetail();
                List<BiFixedPriceStrategyTimespanMapInfo> fixedPriceSchemeTimespans = FindValidPriceSchemeTimespan();
                // Only schemes with AuditStatus 2 become models, each with its scheme copied into
                // a BiFixedSchemeModel and empty lists when it has no details or timespans.
                return fixedPriceSchemes.Where(s => s.AuditStatus == 2).Select(s => new FixedPriceSchemeModel
                {

                    FixedPriceScheme = ObjectCopyUtil.CopyFrom<BiFixedPriceStrategyInfo,BiFixedSchemeModel>(s),
                    FixedPriceSchemeDetails = fixedPriceSchemeDishDetails.FindAll(o=>o.FixedPriceStrategyId==s.FixedPriceStrategyId).Select(o=>ObjectCopyUtil.CopyFrom<BiFixedPriceStrategyDetailInfo, BiFixedPriceSchemeDetailModel>(o)).ToList(),
                    FixedPriceSchemeTimespans = fixedPriceSchemeTimespans.FindAll(o=>o.FixedPriceStrategyId==s.FixedPriceStrategyId).Select(o=>ObjectCopyUtil.CopyFrom<BiFixedPriceStrategyTimespanMapInfo, BiFixedPriceSchemeTimespanModel>(o)).ToList()
                }).ToList();
            }
        }
        
        /// <summary>
        /// Returns true only when the newest-audited scheme covering this dish at this moment has
        /// UsePeriod equal to periodType; no match gives false.
        /// </summary>
        public bool ExistsDish(int dishId, int unitId, int dishTypeId, int periodType = 0)
        {
            List<FixedPriceSchemeModel> schemes = FixedPriceSchemes;
            if (schemes.Count > 0)
            {
                // One reading of the clock is used for every date, time and period test, so all
                // schemes are judged at the same instant.
                DateTime timeDate = DateTime.Now;

                // A scheme must pass all four groups: date range, a timespan containing the time
                // of day (both ends inclusive), the period filter, and a dish match by dish type,
                // by dish and unit, or by combination dish and unit.
                IOrderedEnumerable<FixedPriceSchemeModel> schemeOfCurrent =
                    schemes.Where(s =>
                            s.FixedPriceScheme.ValidBeginDate.Date <= timeDate &&       //开始日期
                            timeDate.Date <= s.FixedPriceScheme.ValidEndDate.Date &&         //结束日期
                            s.FixedPriceSchemeTimespans.Exists(z => timeDate.TimeOfDay >= z.BeginTime &&     //开始时间
                                timeDate.TimeOfDay <= z.EndTime) &&                     //结束时间
                            (
                             s.FixedPriceScheme.UsePeriod == (int)UsePeriodType.Everyday ||                             //每天
                             (s.FixedPriceScheme.UsePeriod == (int)UsePeriodType.Weekly &&                              //每周
                             s.FixedPriceScheme.PeriodFilter.Contains(((int)timeDate.DayOfWeek).ToString())) ||
                             (s.FixedPriceScheme.UsePeriod == (int)UsePeriodType.Monthly &&                           //每月
                                 s.FixedPriceScheme.PeriodFilter.Contains("," + timeDate.Day + ","))
                             ) &&//周期过滤
                            (
                                s.FixedPriceSchemeDetails.FindAll(z => z.DataType == (int)DishPriceSchemeRuleDataType.DishType).Exists(z => z.DishId == dishTypeId) ||           //菜式类型
                                (s.FixedPriceSchemeDetails.FindAll(z => z.DataType == (int)DishPriceSchemeRuleDataType.Dish).Exists(z => z.DishId == dishId && z.UnitId == unitId)) ||   //菜品
                                (s.FixedPriceSchemeDetails.FindAll(z => z.DataType == (int)DishPriceSchemeRuleDataType.CombinationDish).Exists(z => z.DishId == dishId && z.UnitId == unitId))//套餐
                            )
                            ).OrderByDescending(s => s.FixedPriceScheme.AuditTime);
                // Ordering by AuditTime descending makes First the most recently audited scheme
                // when several cover the same dish.
                if (schemeOfCurrent != null && schemeOfCurrent.Count() > 0)
                {
                    return schemeOfCurrent.First().FixedPriceScheme.UsePeriod == periodType;
                }
            }


            return false;
        }

        /// <summary>
        /// 获得当前有效的一口价方案
        /// </summary>
        /// <returns></returns>
        public List<BiFixedPriceStrategyInfo> FindValidFixedPriceScheme()
        {
            // The database is queried only when the cache returns null; an empty list from an
            // earlier query is returned as is.
            List<BiFixedPriceStrategyInfo> data = GetFromCache<List<BiFixedPriceStrategyInfo>>(BiFixedPriceSchemeCacheKey);
            if (data == null)
            {
                int org = ShopConfig.Instance.ShopOrg;

                // The inner join limits schemes to the shop's brand. The left join attaches only
                // active map rows for this shop. The WHERE keeps audited, active schemes that are
                // all-shop or mapped here, and DISTINCT drops repeats from several matching map
                // rows.
                string sql = @"SELECT
DISTINCT bp.*
FROM `bi_fixed_price_strategy` bp  
INNER JOIN `bi_organization` bo ON bp.`enterprise_brand_id` = bo.`enterprise_brand_id` AND bo.`organization_id`={0}
LEFT JOIN `bi_fixed_price_strategy_organization_map` m ON 
                    (   bp.`fixed_price_strategy_id` = m.fixed_price_strategy_id 
                        AND m.status_code=1 
                        AND m.`organization_id` = bo.organization_id
                     )
WHERE bp.audit_status = 2 
AND bp.status_code=1  
AND  (bp.`is_all_shop` = 1 OR m.organization_id={0})
";
                // Both {0} placeholders receive the shop's organization id.
                sql = string.Format(sql, org);

                DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
                data = GetRepository<BiFixedPriceStrategyInfo>().ListModel(dt);
                SetCacheValue(BiFixedPriceSchemeCacheKey, data);
            }

            return data;
        }

        public List<BiFixedPriceStrategyDetailInfo> FindValidPriceSchemeDetail()
        {
            List<BiFixedPriceStrategyDetailInfo> data = GetFromCache<List<BiFixedPriceStrategyDetailInfo>>(BiFixedPriceSchemeDetailCahceKey);
            if (data == null)
            {
                int org = ShopConfig.Instance.ShopOrg;

                // The scheme query is reused as a join target, so only details of the schemes
                // FindValidFixedPriceScheme would return are loaded, and only active detail rows
                // are kept.
                string sql = @"SELECT dd.* FROM bi_fixed_price_strategy_detail dd INNER JOIN 
                            (SELECT
DISTINCT bp.*
FROM `bi_fixed_price_strategy` bp  
INNER JOIN `bi_organization` bo ON bp.`enterprise_brand_id` = bo.`enterprise_brand_id` AND bo.`organization_id`={0}
LEFT JOIN `bi_fixed_price_strategy_organization_map` m ON 
                    (   bp.`fixed_price_strategy_id` = m.fixed_price_strategy_id 
                        AND m.status_code=1 
                        AND m.`organization_id` = bo.organization_id
                     )
WHERE bp.audit_status = 2 
AND bp.status_code=1  
AND  (bp.`is_all_shop` = 1 OR m.organization_id={0})) ps ON dd.fixed_price_strategy_id=ps.fixed_price_strategy_id WHERE dd.status_code=1 
";
                sql = string.Format(sql, org);

                DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
                data = GetRepository<BiFixedPriceStrategyDetailInfo>().ListModel(dt);

                SetCacheValue(BiFixedPriceSchemeDetailCahceKey, data);
            }

            return data;
        }
        public List<BiFixedPriceStrategyTimespanMapInfo> FindValidPriceSchemeTimespan()
        {
            List<BiFixedPriceStrategyTimespanMapInfo> data = GetFromCache<List<BiFixedPriceStrategyTimespanMapInfo>>(BiPriceSchemeTimespanMapCahceKey);
            if (data == null)
            {
                int org = ShopConfig.Instance.ShopOrg;

                // Same filter as the detail query, applied to the timespan rows, so timespans line
                // up with the scheme list by strategy id.
                string sql = @"SELECT dd.* FROM bi_fixed_price_strategy_timespan_map dd INNER JOIN 
                            (SELECT
DISTINCT bp.*
FROM `bi_fixed_price_strategy` bp  
INNER JOIN `bi_organization` bo ON bp.`enterprise_brand_id` = bo.`enterprise_brand_id` AND bo.`organization_id`={0}
LEFT JOIN `bi_fixed_price_strategy_organization_map` m ON 
                    (   bp.`fixed_price_strategy_id` = m.fixed_price_strategy_id 
                        AND m.status_code=1 
                        AND m.`organization_id` = bo.organization_id
                     )
WHERE bp.audit_status = 2 
AND bp.status_code=1  
AND  (bp.`is_all_shop` = 1 OR m.organization_id={0})) ps ON dd.fixed_price_strategy_id=ps.fixed_price_strategy_id WHERE dd.status_code=1 
";
                sql = string.Format(sql, org);

                DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
                data = GetRepository<BiFixedPriceStrategyTimespanMapInfo>().ListModel(dt);

                SetCacheValue(BiPriceSchemeTimespanMapCahceKey, data);
            }

            return data;
        }
    }
}
