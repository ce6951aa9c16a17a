/*
 * Loads the shop's active member reward strategies and their detail rows from the database and
 * keeps them together in one cached view model. The first use of the singleton loads the data
 * through the constructor, StrategyData reloads it whenever the cache returns null, and ClearCache
 * drops the cache and reloads it at once. GetMemRewardStrategy and
 * GetMemRewardStrategyDetailByStrategyId only read that cached snapshot and never query the
 * database themselves.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
namespace DALLALIN.RMS.Business.Member
{


    public class MemRewardStrategyBiz : BaseBiz
    {

        static MemRewardStrategyBiz _instance;
        private MemRewardStrategyBiz()
        {
            InitMemRewardStrategy();
        }
        public static MemRewardStrategyBiz Instance
        {
            // The instance is created lazily on first access, and its constructor fills the cache
            // before the instance is returned.
            get { return _instance ?? (_instance = new MemRewardStrategyBiz()); }
        }

        public override string CacheTableName => "mem_reward_strategy";

        /// <summary>
        /// RemoveCache runs first so the reload stores fresh rows instead of returning the old
        /// cached value.
        /// </summary>
        public void ClearCache()
        {
            RemoveCache();
            InitMemRewardStrategy();
        }


        public MemRewardStrategyViewModel StrategyData
        {
            get
            {
                var result = GetFromCache<MemRewardStrategyViewModel>();
                if (result == null)
                {
                    result = InitMemRewardStrategy();
                }
                return result;
            }
        }
        private MemRewardStrategyViewModel InitMemRewardStrategy()
        {
            MemRewardStrategyViewModel _strategyData = new MemRewardStrategyViewModel();
            var memRewardStrategyList = FindMemRewardStrategy();
            var memRewardStrategyDetailList = FindMemRewardStrategyDetail();
            var memRewardStrategyMapList = FindMemRewardStrategyMap();

            // A strategy is kept only if it covers all organizations or has an active map row for
            // this shop's organization.
            var listMemRewardStrategy = memRewardStrategyList.FindAll(o => o.IsAllOrganization == 1 || memRewardStrategyMapList.Exists(t => t.RewardStrategyId == o.RewardStrategyId && t.OrganizationId == ShopConfig.Instance.ShopOrg));
            _strategyData.MemRewardStrategys = listMemRewardStrategy;
            if (_strategyData.MemRewardStrategys != null)
            {
                // Detail rows are narrowed to the strategies kept above, so details of strategies
                // for other organizations never reach the cache.
                _strategyData.MemRewardStrategyDetails = memRewardStrategyDetailList.FindAll(o => _strategyData.MemRewardStrategys.Exists(t => t.RewardStrategyId == o.RewardStrategyId));
            }
            else
            {
                _strategyData.MemRewardStrategyDetails = new List<MemRewardStrategyDetailInfo>();
            }
            SetCacheValue(_strategyData);
            return _strategyData;
        }

        public List<MemRewardStrategyInfo> FindMemRewardStrategy()
        {

            // Only goal type 6 strategies that are active, audit status 2, enabled and not past
            // their end date are loaded.
            var sql = @"
SELECT * FROM `mem_reward_strategy`  rs
WHERE rs.goal_type = 6 
AND rs.status_code=1 AND rs.audit_status=2 AND rs.is_enabled = 1
AND DATE(NOW()) <= rs.end_date";
            var table = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            return GetRepository<MemRewardStrategyInfo>().ListModel(table);
        }

        private List<MemRewardStrategyDetailInfo> FindMemRewardStrategyDetail()
        {
            var sql = $@"
SELECT rsd.* FROM 
`mem_reward_strategy`  rs
INNER JOIN `mem_reward_strategy_detail` rsd ON rs.`reward_strategy_id` = rsd.`reward_strategy_id`
WHERE rs.goal_type = 6 
AND rs.status_code=1 AND rs.audit_status=2 AND rs.is_enabled = 1
AND DATE(NOW()) <= rs.end_date
AND rsd.`status_code` = 1
";
            var table = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            return GetRepository<MemRewardStrategyDetailInfo>().ListModel(table);
        }
        public List<MemRewardStrategyMapInfo> FindMemRewardStrategyMap()
        {
            // All active map rows are read here, and the filtering by organization happens later
            // in InitMemRewardStrategy.
            var sql = $@"SELECT * FROM `mem_reward_strategy_map` WHERE status_code=1";
            var table = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            return GetRepository<MemRewardStrategyMapInfo>().ListModel(table);
        }

        public MemRewardStrategyInfo GetMemRewardStrategy(int typeId)
        {
            var viewModel = this.StrategyData;
            var dt = RMSDateTime.Now;
            var date = dt.Date;
            // Because the cache holds only goal type 6, any other typeId returns null. The time
            // window joins today's date with BeginTime and EndTime, so at 08:30 a 09:00:00 to
            // 18:00:00 strategy is skipped. Among the matches, the one with the latest AuditTime
            // is returned.
            var models = viewModel.MemRewardStrategys.FindAll(o => o.GoalType == typeId && o.BeginDate <= date && date <= o.EndDate && DateTime.Parse(dt.ToString("yyyy-MM-dd " + o.BeginTime)) <= dt && dt <= DateTime.Parse(dt.ToString("yyyy-MM-dd " + o.EndTime))).OrderByDescending(o => o.AuditTime).ToList();
            if (models == null || models.Count == 0) return null;
            return models[0];
        }

        public List<MemRewardStrategyDetailInfo> GetMemRewardStrategyDetailByStrategyId(int strategyId)
        {
            // Returns an empty list when the strategy has no cached details.
            return StrategyData.MemRewardStrategyDetails.FindAll(o => o.RewardStrategyId == strategyId);
        }
    }
}
