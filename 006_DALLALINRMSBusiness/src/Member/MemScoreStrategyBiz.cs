/*
 * Loads this shop's member score strategies from the database, groups each strategy with its child
 * rows, keeps the result in the base class cache, and picks the strategy that applies to a member
 * card right now. The singleton builds the cache when first created. Lookups read the cache and
 * rebuild it once if it is empty. ClearCache drops the cached list and reloads it at once. Each
 * loader inserts the shop organization id from ShopConfig into its query text.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business.Member
{
    /// <summary>
    /// Cached lookup of score strategies keyed to the table name below; callers reach it only
    /// through Instance because the constructor is private.
    /// </summary>
    public class MemScoreStrategyBiz : BaseBiz
    {

        /// <summary>
        /// Created lazily on the first read of Instance, which also fills the cache.
        /// </summary>
        private static MemScoreStrategyBiz _instance;

        public static MemScoreStrategyBiz Instance
        {
            get { return _instance ?? (_instance = new MemScoreStrategyBiz()); }
        }

        private MemScoreStrategyBiz()
        {
            // Loading here means the first call to Instance already runs all six queries.
            InitMemberScoreSchemes();
        }

        public override string CacheTableName
        {
            get { return "mem_score_strategy"; }
        }

        /// <summary>
        /// Removes first and then rebuilds, so the cache is refilled right away instead of on the
        /// next read.
        /// </summary>
        public void ClearCache()
        {
            RemoveCache();
            InitMemberScoreSchemes();
        }
        /// <summary>
        /// Runs six queries and then matches child rows to parents in memory by strategy id.
        /// FindAll returns an empty list when nothing matches, so no child list on a DTO is null.
        /// </summary>
        private void InitMemberScoreSchemes()
        {
            List<MemScoreStrategyInfo> listMemScoreStrategys = FindScoreStrategy();
            List<MemScoreStrategyDetailInfo> listScoreStrategyDetail = FindScoreStrategyDetail();
            List<MemScoreStrategyDishInfo> listScoreStrategyDishDetail = FindScoreStrategyDishDetail();
            List<MemStrategyCardtypeMapInfo> listStrategyCardtypeMap = FindStrategyCardtypeMap();
            List<MemStrategyPaymentPatternInfo> listStrategyPaymentPattern = FindStrategyPaymentPattern();
            List<MemStrategyWeekInfo> listStrategyWeek = FindStrategyWeek();

            // A strategy whose week rows did not load gets an empty MemStrategyWeeks list, and
            // GetCurrentMemScoreStrategy never selects it.
            var listMemScoreStrategyDTO = listMemScoreStrategys.Select(cs => new
                MemScoreStrategyDTO()
            {
                MemScoreStrategy = cs,
                MemStrategyCardtypeMaps = listStrategyCardtypeMap.FindAll(o => o.StrategyId == cs.ScoreStrategyId),
                MemStrategyPaymentPatterns = listStrategyPaymentPattern.FindAll(o => o.StrategyId == cs.ScoreStrategyId),
                MemStrategyWeeks = listStrategyWeek.FindAll(o => o.StrategyId == cs.ScoreStrategyId),
                MemScoreStrategyDetails = listScoreStrategyDetail.FindAll(o => o.ScoreStrategyId == cs.ScoreStrategyId),
                MemScoreStrategyDishes = listScoreStrategyDishDetail.FindAll(o => o.ScoreStrategyId == cs.ScoreStrategyId)
            })
                .ToList();

            // Stores the whole grouped list as one cache value; readers get this list from
            // GetFromCache.
            SetCacheValue(listMemScoreStrategyDTO);
        }

        /// <summary>
        /// 获取积分策略集合
        /// </summary>
        public List<MemScoreStrategyDTO> ListMemScoreStrategys()
        {
            var listMemScoreStrategyDTO = GetFromCache<List<MemScoreStrategyDTO>>();
            // On a cache miss the list is rebuilt once and read again; a second miss is not
            // retried.
            if (listMemScoreStrategyDTO == null)
            {
                InitMemberScoreSchemes();
                listMemScoreStrategyDTO = GetFromCache<List<MemScoreStrategyDTO>>();
            }

            // Callers always get a list, which is empty if the cache still holds nothing.
            return listMemScoreStrategyDTO ?? new List<MemScoreStrategyDTO>();
        }

        /// <summary>
        /// 获取积分策略
        /// </summary>
        public MemScoreStrategyDTO GetMemScoreStrategy(int scoreStrategyId)
        {
            var listMemScoreStrategyDTO = ListMemScoreStrategys();

            // Returns null when no cached strategy has this id.
            return listMemScoreStrategyDTO.Find(o => o.MemScoreStrategy.ScoreStrategyId == scoreStrategyId);
        }

        /// <summary>
        /// 获取当前积分策略
        /// </summary>
        public MemScoreStrategyDTO GetCurrentMemScoreStrategy(MemberCardViewModel cardModel)
        {
            // A null card yields null, so callers must handle "no current strategy".
            if (cardModel == null)
            {
                return null;
            }
            // The same instant is used for the weekday, time window and date range checks, so they
            // cannot disagree across midnight.
            var now = RMSDateTime.Now;
            // A strategy matches when all of these hold: it applies to all card types or maps the
            // card's level; its audit status is 2; its week rows include today's DayOfWeek number;
            // the current time lies inside today's date joined with ValidBeginTime to ValidEndTime
            // (for example "10:00:00" to "14:00:00", both ends inclusive); the member type bits
            // are a subset of ApplyMemberType (3 with 2 gives 3, a match; 3 with 4 gives 7, no
            // match); and today falls within the inclusive date range. Among the matches, the
            // strategy with the latest AuditTime wins.
            var memScore = ListMemScoreStrategys().FindAll(o => (o.MemScoreStrategy.IsAllCardtype == 1 || o.MemStrategyCardtypeMaps.Exists(t => t.CardTypeId == cardModel.CardLevelId)) && o.MemScoreStrategy.AuditStatus == 2 && o.MemStrategyWeeks.Exists(t => t.WeekDay == (int)now.DayOfWeek) && DateTime.Parse(now.ToString("yyyy-MM-dd " + o.MemScoreStrategy.ValidBeginTime)) <= now && now <= DateTime.Parse(now.ToString("yyyy-MM-dd " + o.MemScoreStrategy.ValidEndTime)) && ((o.MemScoreStrategy.ApplyMemberType | cardModel.MemberType) == o.MemScoreStrategy.ApplyMemberType) && o.MemScoreStrategy.ValidBeginDate <= now.Date && now.Date <= o.MemScoreStrategy.ValidEndDate).OrderByDescending(o => o.MemScoreStrategy.AuditTime).FirstOrDefault();


            // Also rejects a match that has no strategy row or an id of zero or less.
            if (memScore == null || memScore.MemScoreStrategy == null || memScore.MemScoreStrategy.ScoreStrategyId <= 0)
            {
                return null;
            }
            return memScore;
        }

        public List<MemScoreStrategyInfo> FindScoreStrategy()
        {
            var shopOrg = ShopConfig.Instance.ShopOrg;

            // Unlike the child loaders, this one scopes by organization and not by brand. A
            // strategy passes if it covers all organizations or has an active
            // mem_strategy_organization row of type 6 for this shop.
            string sql = @"
        SELECT mcs.*
        FROM `mem_score_strategy` mcs  
        #INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 
AND (mcs.is_all_organization = 1 OR (mcs.is_all_organization = 0 AND EXISTS(SELECT 1 FROM mem_strategy_organization o WHERE o.coupon_strategy_id = mcs.score_strategy_id AND o.status_code=1 AND o.strategy_type= 6 AND o.organization_id = " + shopOrg + @")));
";
            // The shape of each row is converted to the model list by the generic repository.
            var dt = DataManager.IData.ExecuteDataTable(sql, false);
        
            return GetRepository<MemScoreStrategyInfo>().ListModel(dt);
        }

        private List<MemScoreStrategyDishInfo> FindScoreStrategyDishDetail()
        {
            var shopOrg = ShopConfig.Instance.ShopOrg;

            // Dish rows for active strategies with audit status 2 whose brand includes this shop's
            // organization, limited to rows with status 1.
            string sql = @"SELECT mcsd.*
        FROM `mem_score_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_score_strategy_dish` mcsd ON mcs.`score_strategy_id` = mcsd.`score_strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` =" + shopOrg + @") 
        AND mcsd.`status_code` = 1 ";

            var dt = DataManager.IData.ExecuteDataTable(sql, false);

            return GetRepository<MemScoreStrategyDishInfo>().ListModel(dt);
        }

        public List<MemStrategyOrganizationInfo> FindStrategyOrganization()
        {
            var shopOrg = ShopConfig.Instance.ShopOrg;

            // Organization link rows of strategy type 6, joined on coupon_strategy_id, which holds
            // the score strategy id here as in FindScoreStrategy.
            string sql = @"SELECT mspp.*
        FROM `mem_score_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_strategy_organization` mspp ON mcs.`score_strategy_id` = mspp.`coupon_strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` =" + shopOrg + @" )
        AND mspp.`status_code` = 1 AND mspp.`strategy_type` = 6
        ";

            var dt = DataManager.IData.ExecuteDataTable(sql, false);

            return GetRepository<MemStrategyOrganizationInfo>().ListModel(dt);
        }

        public List<MemScoreStrategyDetailInfo> FindScoreStrategyDetail()
        {
            var shopOrg = ShopConfig.Instance.ShopOrg;

            // Detail rows for every active strategy with audit status 2 in this shop's brand;
            // grouped onto DTOs by ScoreStrategyId.
            string sql = @"SELECT mcsd.*
        FROM `mem_score_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_score_strategy_detail` mcsd ON mcs.`score_strategy_id` = mcsd.`score_strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` =" + shopOrg + @" )
        AND mcsd.`status_code` = 1 ";

            var dt = DataManager.IData.ExecuteDataTable(sql, false);

            return GetRepository<MemScoreStrategyDetailInfo>().ListModel(dt);
        }

        public List<MemStrategyCardtypeMapInfo> FindStrategyCardtypeMap()
        {
            var shopOrg = ShopConfig.Instance.ShopOrg;

            // Card type links of strategy type 6; CardTypeId is compared with the card's
            // CardLevelId when picking the current strategy.
            string sql = @"SELECT mscm.*
        FROM `mem_score_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_strategy_cardtype_map` mscm ON mcs.`score_strategy_id` = mscm.`strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` =" + shopOrg + @" )
        AND mscm.`status_code` = 1 AND mscm.`strategy_type` = 6";

            var dt = DataManager.IData.ExecuteDataTable(sql, false);

            return GetRepository<MemStrategyCardtypeMapInfo>().ListModel(dt);
        }

        public List<MemStrategyPaymentPatternInfo> FindStrategyPaymentPattern()
        {
            var shopOrg = ShopConfig.Instance.ShopOrg;

            // Payment pattern links of strategy type 6, attached to each DTO but not checked when
            // picking the current strategy.
            string sql = @"SELECT mspp.*
        FROM `mem_score_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_strategy_payment_pattern` mspp ON mcs.`score_strategy_id` = mspp.`strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` =" + shopOrg + @" )
        AND mspp.`status_code` = 1 AND mspp.`strategy_type` = 6
        ";

            var dt = DataManager.IData.ExecuteDataTable(sql, false);

            return GetRepository<MemStrategyPaymentPatternInfo>().ListModel(dt);
        }

        public List<MemStrategyWeekInfo> FindStrategyWeek()
        {
            var shopOrg = ShopConfig.Instance.ShopOrg;

            // Weekday rows of strategy type 6; WeekDay is compared with the integer value of
            // DayOfWeek, where Sunday is 0.
            string sql = @"SELECT msw.*
        FROM `mem_score_strategy` mcs  
        INNER JOIN `bi_organization` bo ON mcs.`enterprise_brand_id` = bo.`enterprise_brand_id`
        INNER JOIN `mem_strategy_week` msw ON mcs.`score_strategy_id` = msw.`strategy_id`
        WHERE mcs.status_code = 1 AND mcs.`audit_status` = 2 AND (bo.`organization_id` =" + shopOrg + @" )
        AND msw.`status_code` = 1 AND msw.`strategy_type` = 6";

            var dt = DataManager.IData.ExecuteDataTable(sql, false);

            return GetRepository<MemStrategyWeekInfo>().ListModel(dt);
        }
    }
}
