/*
 * Looks up which preferential deductions and gifts a bill qualifies for at the current shop, given
 * an order channel, a bill amount and an optional member card. Active marketing activities of type
 * 303 are loaded first. Their business ids select the preferential rows, and the preferential ids
 * in turn select the deduction rules, shop maps and card-type maps. Each list is cached under its
 * own key so later calls skip the database. FindPreferentialDeductions joins these cached lists in
 * memory, while FindPreferentialDeductionsBySql and FindPreferentialGifts put the filters into one
 * query that keeps only the highest matching preferential id.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 优惠业务类
    /// </summary>
    public class BiPreferentialBiz : BaseBiz
    {
        /// <summary>
        /// Lazily created singleton: the second null check inside the lock stops a thread that
        /// waited on obj from building another instance after the first one was set.
        /// </summary>
        private static BiPreferentialBiz _instance;
        public static BiPreferentialBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new BiPreferentialBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        private BiPreferentialBiz() { }

        /// <summary>
        /// 当前实例对象锁
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 优惠抵扣规则缓存key
        /// </summary>
        public string PreferentialDeductionCacheKey { get { return "PreferentialDeductionCacheKey"; } }

        /// <summary>
        /// 优惠缓存key
        /// </summary>
        public string BiPreferentialCacheKey { get { return "BiPreferentialCacheKey"; } }

        /// <summary>
        /// 会员营销活动缓存key
        /// </summary>
        public string MemMarketingActivityCacheKey { get { return "MemMarketingActivityCacheKey"; } }

        /// <summary>
        /// 优惠门店对应关系缓存key
        /// </summary>
        public string BiPreferentialShopMapCacheKey { get { return "BiPreferentialShopMapCacheKey"; } }

        /// <summary>
        /// 优惠卡类型对应关系缓存key
        /// </summary>
        public string BiPreferentialCardtypeMapCacheKey { get { return "BiPreferentialCardtypeMapCacheKey"; } }

        /// <summary>
        /// Clears all five lists together. The preferential list is built from the activity ids,
        /// and the other three from the preferential ids, so clearing only some keys could leave a
        /// cached list built from an older set of ids.
        /// </summary>
        public void ClearCache()
        {
            RemoveCache(PreferentialDeductionCacheKey);
            RemoveCache(BiPreferentialCacheKey);
            RemoveCache(MemMarketingActivityCacheKey);
            RemoveCache(BiPreferentialShopMapCacheKey);
            RemoveCache(BiPreferentialCardtypeMapCacheKey);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void InitDatas()
        {
        }

        /// <summary>
        /// 获取活动列表
        /// </summary>
        /// <returns></returns>
        private List<MarketingActivityModel> GetMarketingActivitys()
        {
            // A null cache entry means the list has not been loaded yet; whatever the query
            // returns, even an empty list, is stored under the key.
            var marketingActivitys = GetFromCache<List<MarketingActivityModel>>(MemMarketingActivityCacheKey);
            if (marketingActivitys == null)
            {
                // The begin time is left to the time check in FindPreferentialDeductions; the end
                // time is compared only to the date string, so an activity stays active for the whole of its end day, e.g.
                // end_time 2020-05-01 00:00:00 still matches at 2020-05-01 23:00.
                var sql = $@"
SELECT a.* FROM `mem_marketing_activity` a
WHERE  a.`activity_type` = 303 
AND a.`status_code` = 1 AND a.`activity_status` = 1 AND a.`end_time` >= '{RMSDateTime.Now.ToString("yyyy-MM-dd")}'
";
                DataTable dt = DataManager.IData.ExecuteDataTable(sql, false);
                marketingActivitys = GetRepository<MarketingActivityModel>().ListModel(dt);

                SetCacheValue(MemMarketingActivityCacheKey, marketingActivitys);
            }
            return marketingActivitys;
        }
         
        /// <summary>
        /// 获取优惠列表
        /// </summary>
        /// <returns></returns>
        private List<PreferentialModel> GetPreferentials()
        {
            var preferentials = GetFromCache<List<PreferentialModel>>(BiPreferentialCacheKey);
            if (preferentials == null)
            {
                // Preferential ids come from the activities' BusinessId, so a preferential without
                // a current type-303 activity is never loaded; this call also fills the activity
                // cache first.
                var preferentialIds = GetMarketingActivitys().Select(o => o.BusinessId).ToList();
                // An empty IN () list is not valid SQL, so with no activities the query is skipped
                // and an empty list is cached instead.
                if (preferentialIds.Count > 0)
                {
                    var sql = $@"
SELECT p.* FROM `bi_preferential` p
WHERE  p.`status_code`=  1 AND p.`preferential_id` IN({string.Join(",", preferentialIds)})
";
                    DataTable dt = DataManager.IData.ExecuteDataTable(sql, false);
                    preferentials = GetRepository<PreferentialModel>().ListModel(dt);
                }
                else
                {
                    preferentials = new List<PreferentialModel>();
                }
                SetCacheValue(BiPreferentialCacheKey, preferentials);
            }
            return preferentials;
        }

        /// <summary>
        /// 获取抵扣规则
        /// </summary>
        /// <returns></returns>
        private List<PreferentialDeductionModel> GetPreferentialDeductions()
        {
            var preferentialDeductions = GetFromCache<List<PreferentialDeductionModel>>(PreferentialDeductionCacheKey);
            if (preferentialDeductions == null)
            {
                // Built from the cached preferential list, so after ClearCache the rules are
                // reloaded from the fresh activity and preferential data; an empty id list again
                // skips the query.
                var preferentialIds = GetPreferentials().Select(o => o.PreferentialId).ToList();
                if (preferentialIds.Count > 0)
                {
                    var sql = $@"SELECT * FROM bi_preferential_deduction WHERE status_code=1 AND  preferential_id IN({string.Join(",", preferentialIds)})";
                    DataTable dt = DataManager.IData.ExecuteDataTable(sql, false);
                    preferentialDeductions = GetRepository<PreferentialDeductionModel>().ListModel(dt);
                }
                else
                {
                    preferentialDeductions = new List<PreferentialDeductionModel>();
                }
                SetCacheValue(PreferentialDeductionCacheKey, preferentialDeductions);
            }
            return preferentialDeductions;
        }


        /// <summary>
        /// 获取活动门店与优惠关系列表
        /// </summary>
        /// <returns></returns>
        private List<PreferentialShopMapModel> GetPreferentialShopMaps()
        {
            var preferentialShops = GetFromCache<List<PreferentialShopMapModel>>(BiPreferentialShopMapCacheKey);
            if (preferentialShops == null)
            {
                // Same chain as the deduction rules: shop-map rows are loaded only for the
                // currently cached preferential ids.
                var preferentialIds = GetPreferentials().Select(o => o.PreferentialId).ToList();
                if (preferentialIds.Count > 0)
                {
                    var sql = $@"SELECT * FROM `bi_preferential_shop_map` psm WHERE psm.status_code = 1 AND  psm.`preferential_id` IN({string.Join(",", preferentialIds)})";
                    DataTable dt = DataManager.IData.ExecuteDataTable(sql, false);
                    preferentialShops = GetRepository<PreferentialShopMapModel>().ListModel(dt);
                }
                else
                {
                    preferentialShops = new List<PreferentialShopMapModel>();
                }
                SetCacheValue(BiPreferentialShopMapCacheKey, preferentialShops);
            }
            return preferentialShops;
        }


        /// <summary>
        /// 获取优惠与卡类型对应关系列表
        /// </summary>
        /// <returns></returns>
        private List<PreferentialCardtypeMapModel> GetPreferentialCardtypeMaps()
        {
            var preferentialCardtypeMaps = GetFromCache<List<PreferentialCardtypeMapModel>>(BiPreferentialCardtypeMapCacheKey);
            if (preferentialCardtypeMaps == null)
            {
                // Card-type rows are likewise limited to the cached preferential ids;
                // FindPreferentialDeductions matches them against card.CardLevelId.
                var preferentialIds = GetPreferentials().Select(o => o.PreferentialId).ToList();
                if (preferentialIds.Count > 0)
                {
                    var sql = $@"SELECT * FROM `bi_preferential_cardtype_map` cm WHERE cm.status_code=1 AND cm.`preferential_id` IN({string.Join(",", preferentialIds)})";
                    DataTable dt = DataManager.IData.ExecuteDataTable(sql, false);
                    preferentialCardtypeMaps = GetRepository<PreferentialCardtypeMapModel>().ListModel(dt);
                }
                else
                {
                    preferentialCardtypeMaps = new List<PreferentialCardtypeMapModel>();
                }
                SetCacheValue(BiPreferentialCardtypeMapCacheKey, preferentialCardtypeMaps);
            }
            return preferentialCardtypeMaps;
        }
         

        /// <summary>
        /// Returns the rules of every preferential that passes all filters, newest PreferentialId
        /// first, rather than only the rules of the single highest-id preferential as the SQL
        /// variant does.
        /// </summary>
        public List<PreferentialDeductionModel> FindPreferentialDeductions(int useType, decimal amount, MemberCardViewModel card)
        {
            var now = RMSDateTime.Now;
            var marketingActivitys = GetMarketingActivitys();
            List<PreferentialModel> preferentials = GetPreferentials();
            List<PreferentialDeductionModel> preferentialDeductions = GetPreferentialDeductions();
            List<PreferentialCardtypeMapModel> preferentialCardtype = GetPreferentialCardtypeMaps();
            List<PreferentialShopMapModel> preferentialShops = GetPreferentialShopMaps();
            // The shop organization is matched against shop-map rows when a preferential is not
            // marked for all shops.
            int orgId = ShopConfig.Instance.ShopOrg;
            // useType 1 keeps preferentials usable for takeout; any other value, not only 2, falls
            // to the order-dish flag.
            if (useType == 1)
            {
                preferentials = preferentials.FindAll(o => o.TakeoutUse == 1);
            }
            else
            {
                preferentials = preferentials.FindAll(o => o.OrderDishUse == 1);
            }
            // Pairs every activity, preferential and rule, and keeps the triples whose ids line
            // up, so 2 activities, 3 preferentials and 4 rules give 24 pairs to check. A rule
            // passes when Threshold ≤ amount (threshold 50 passes for 80, not for 40). The
            // activity must have begun by now and end no earlier than today's date. The shop is
            // covered when AllShop is 1 or a map row has orgId. The card rule holds when AllCard
            // is 0, or 2 with MemberCardId > 0, or 1 with a map row for CardLevelId. Distinct
            // drops the same rule reached through two activities.
            return marketingActivitys
                .SelectMany(m => preferentials, (m, p) => new { m, p })
                .SelectMany(a => preferentialDeductions, (a, d) => new { a, d })
                 .Where(o => o.a.m.BusinessId == o.a.p.PreferentialId && o.d.PreferentialId == o.a.p.PreferentialId
                 && o.d.Threshold <= amount && o.a.m.BeginTime <= now && o.a.m.EndTime >= now.Date
                 && (o.a.p.AllShop == 1 || (o.a.p.AllShop == 0 && preferentialShops.Exists(o1 => o1.PreferentialId == o.a.p.PreferentialId && o1.OrganizationId == orgId))) && ((o.a.p.AllCard == 0) || (o.a.p.AllCard == 2 && card != null && card.MemberCardId > 0) || (card != null && o.a.p.AllCard == 1 && preferentialCardtype.Exists(e => e.PreferentialId == o.a.p.PreferentialId && e.CardTypeId == card.CardLevelId)))
                ).Select(o => o.d).Distinct().OrderByDescending(o => o.PreferentialId).ToList();
        }

        /// <summary>
        /// 查找符合的优惠抵扣
        /// </summary>
        /// <param name="useType">1:外卖单 2：点餐单</param>
        /// <param name="amount"></param>
        /// <param name="card"></param>
        /// <returns></returns>
        public List<PreferentialDeductionModel> FindPreferentialDeductionsBySql(int useType, decimal amount, MemberCardViewModel card)
        {
            // The inner select applies the same activity, shop and card filters, groups by
            // business_id and, through ORDER BY DESC with LIMIT 1, picks only the highest matching
            // preferential id. The outer join then returns every status-1 deduction row of that
            // preferential, whatever its threshold. With card null only all_card 0 can match; with
            // a card, all_card 2 matches without looking at the card id.
            var sql = $@"
SELECT pd.* FROM `bi_preferential_deduction` pd
INNER JOIN (
SELECT a.`business_id` FROM `bi_preferential` p
INNER JOIN `mem_marketing_activity` a ON p.`preferential_id` = a.`business_id` AND a.`activity_type` = 303 
INNER JOIN `bi_preferential_deduction` pd ON p.`preferential_id` = pd.`preferential_id` 
WHERE  p.`status_code`=  1 AND pd.`status_code` = 1 {(useType == 1 ? " AND p.takeout_use = 1 " : " AND p.order_dish_use = 1 ")}  AND pd.`threshold` <= '{amount}'
AND a.`status_code` = 1 AND a.`activity_status` = 1 AND a.`begin_time` <= '{RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}' AND a.`end_time` >= '{RMSDateTime.Now.ToString("yyyy-MM-dd")}'
AND (p.`all_shop` = 1 OR ( p.`all_shop` = 0 AND  EXISTS(SELECT 1 FROM `bi_preferential_shop_map` psm WHERE psm.`preferential_id` = p.`preferential_id` AND psm.`organization_id` = {ShopConfig.Instance.ShopOrg})))
AND (p.`all_card` = 0 {(card == null ? "" : $" OR (p.`all_card` = 2 OR (p.`all_card`=1  AND EXISTS(SELECT 1 FROM `bi_preferential_cardtype_map` cm WHERE cm.`preferential_id` = p.`preferential_id` AND cm.`card_type_id` = '{card.CardLevelId}')))")})
GROUP BY a.`business_id` HAVING COUNT(pd.`deduction_id`)>0
ORDER BY a.`business_id` DESC
LIMIT 1
) t1  ON t1.`business_id` = pd.`preferential_id` 
WHERE pd.`status_code` = 1";
            // The composed query is run and its rows are mapped to deduction models by the
            // repository.
            return GetRepository<PreferentialDeductionModel>().ListModelBySql(sql);
        }

        /// <summary>
        /// 查找符合的优惠礼品
        /// </summary>
        /// <param name="useType">1:外卖单 2：点餐单</param>
        /// <param name="amount"></param>
        /// <param name="card"></param>
        /// <returns></returns>
        public List<PreferentialGiftModel> FindPreferentialGifts(int useType, decimal amount, MemberCardViewModel card)
        {
            // Same selection as FindPreferentialDeductionsBySql but on gift rows: the highest
            // preferential id with at least one active gift whose threshold is at most amount is
            // chosen, and all its active gifts are returned.
            var sql = $@"
SELECT  pg.* FROM `bi_preferential_gift` pg
INNER JOIN (
SELECT a.`business_id` FROM `bi_preferential` p
INNER JOIN `mem_marketing_activity` a ON p.`preferential_id` = a.`business_id` AND a.`activity_type` = 303 
INNER JOIN `bi_preferential_gift` pg ON p.`preferential_id` = pg.`preferential_id`
WHERE p.`status_code`=  1 AND pg.`status_code` = 1 {(useType == 1 ? " AND p.takeout_use = 1 " : " AND p.order_dish_use = 1 ")}  AND pg.`threshold` <= '{amount}'
AND a.`status_code` = 1 AND a.`activity_status` = 1 AND a.`begin_time` <= '{RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}' AND a.`end_time` >= '{RMSDateTime.Now.ToString("yyyy-MM-dd")}'
AND (p.`all_shop` = 1 OR ( p.`all_shop` = 0 AND  EXISTS(SELECT 1 FROM `bi_preferential_shop_map` psm WHERE psm.`preferential_id` = p.`preferential_id` AND psm.`organization_id` = {ShopConfig.Instance.ShopOrg})))
AND (p.`all_card` = 0 {(card == null ? "" : $" OR (p.`all_card` = 2 OR (p.`all_card`=1  AND EXISTS(SELECT 1 FROM `bi_preferential_cardtype_map` cm WHERE cm.`preferential_id` = p.`preferential_id` AND cm.`card_type_id` = '{card.CardLevelId}')))")})
GROUP BY a.`business_id` HAVING COUNT(pg.`gift_id`)>0
ORDER BY a.`business_id` DESC
LIMIT 1
) t1 ON t1.`business_id` = pg.`preferential_id` 
WHERE pg.`status_code` = 1";
            return GetRepository<PreferentialGiftModel>().ListModelBySql(sql);
        }


    }
}
