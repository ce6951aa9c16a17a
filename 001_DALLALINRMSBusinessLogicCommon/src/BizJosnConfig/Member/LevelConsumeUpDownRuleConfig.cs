using DALLALIN.RMS.BusinessLogicCommon.Enums.Member.CardLevel;
using System.ComponentModel.DataAnnotations;
namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member
{
    public class LevelConsumeUpDownRuleConfig
    {
        /// <summary>
        /// 升级规则
        /// </summary>
        public UpgradeRule UpgradeRuleConfig { get; set; } = null!;

        /// <summary>
        /// 降级规则
        /// </summary>
        public DemoteRule DemoteRuleConfig { get; set; } = null!;

        /// <summary>
        /// 消费升降级规则相关数据
        /// </summary>
        public class UpgradeRule
        {
            /// <summary>
            /// 是否需要同时满足设定的多种条件
            /// </summary>
            public bool IsMeetAllConditions { get; set; } = false;

            /// <summary>
            /// 是否储值升级
            /// </summary>
            public bool IsStoredUpgrade { get; set; } = false;

            /// <summary>
            /// 储值近天数
            /// </summary>
            public int StoredDays{ get; set; } = 0;

            /// <summary>
            /// 储值升级金额
            /// </summary>
            public decimal StoredAmount { get; set; } = 0;

            /// <summary>
            /// 储值是否累计
            /// </summary>
            public bool IsStoredCumulative { get; set; } = true;

            /// <summary>
            /// 是否积分升级
            /// </summary>
            public bool IsScoreUpgrade { get; set; } = false;

            /// <summary>
            /// 积分近天数
            /// </summary>
            public int ScoreDays { get; set; } = 0;

            /// <summary>
            /// 积分升级金额
            /// </summary>
            public int ScoreAmount { get; set; } = 0;

            /// <summary>
            /// 积分是否累计
            /// </summary>
            public bool IsScoreCumulative { get; set; } = true;

            /// <summary>
            /// 是否消费总额升级
            /// </summary>
            public bool IsConsumeAmountUpgrade { get; set; } = false;

            /// <summary>
            /// 消费总额近天数
            /// </summary>
            public int ConsumeAmountDays { get; set; } = 0;

            /// <summary>
            /// 消费总额升级金额
            /// </summary>
            public decimal ConsumeAmount { get; set; } = 0;

            /// <summary>
            /// 消费总额是否累计
            /// </summary>
            public bool IsConsumeAmountCumulative { get; set; } = true;

            /// <summary>
            /// 是否消费次数升级
            /// </summary>
            public bool IsConsumeNumUpgrade { get; set;} = false;

            /// <summary>
            /// 消费次数近天数
            /// </summary>
            public int ConsumeNumDays {  get; set;} = 0;

            /// <summary>
            /// 消费次数升级金额
            /// </summary>
            public decimal ConsumeNum {  get; set; } = 0;

            /// <summary>
            /// 消费次数是否累计
            /// </summary>
            public bool IsConsumeNumCumulative { get; set; } = true;

            /// <summary>
            /// 消费次数满足订单最低金额
            /// </summary>
            public decimal ConsumeNumMinAmount {  get; set; } = 0;

            /// <summary>
            /// 是否需要使用升级规则
            /// </summary>
            public bool IsUseRule => IsStoredUpgrade || IsScoreUpgrade || IsConsumeAmountUpgrade || IsConsumeNumUpgrade;
        }

        /// <summary>
        /// 消费升降级规则相关数据
        /// </summary>
        public class DemoteRule
        {
            /// <summary>
            /// 是否同时满足设定的多种条件
            /// </summary>
            public bool IsMeetAllConditions { get; set; } = false;

            /// <summary>
            /// 是否余额降级
            /// </summary>
            public bool IsBalanceDemote { get; set; } = false;

            /// <summary>
            /// 余额近天数
            /// </summary>
            public int BalanceCurrentLevelDays { get; set; } = 0;

            /// <summary>
            /// 余额降级金额
            /// </summary>
            public decimal BalanceAmount { get; set; } = 0;

            /// <summary>
            /// 余额降级规则方式
            /// </summary>
            public LevelDemoteType BalanceDemoteType { get; set; } = LevelDemoteType.DemoteOne;

            /// <summary>
            /// 余额降至指定等级ID
            /// </summary>
            public long BalanceDemoteCardLevelId { get; set; } = 0;

            /// <summary>
            /// 余额降至指定等级名称
            /// </summary>
            public string BalanceDemoteCardLevelName { get; set; } = string.Empty;

            /// <summary>
            /// 是否积分降级
            /// </summary>
            public bool IsScoreDemote { get; set; } = false;

            /// <summary>
            /// 积分近天数
            /// </summary>
            public int ScoreCurrentLevelDays { get; set; } = 0;

            /// <summary>
            /// 积分降级金额
            /// </summary>
            public int ScoreAmount { get; set; } = 0;

            /// <summary>
            /// 积分降级方式
            /// </summary>
            public LevelDemoteType ScoreDemoteType { get; set; } = LevelDemoteType.DemoteOne;

            /// <summary>
            /// 积分降至指定等级ID
            /// </summary>
            public long ScoreDemoteCardLevelId { get; set; } = 0;

            /// <summary>
            /// 积分降至指定等级名称
            /// </summary>
            public string ScoreDemoteCardLevelName { get; set; } = string.Empty;

            /// <summary>
            /// 是否储值降级
            /// </summary>
            public bool IsStoredDemote { get; set; } = false;

            /// <summary>
            /// 储值近天数
            /// </summary>
            public int StoredCurrentLevelDays { get; set; } = 0;

            /// <summary>
            /// 储值降级金额
            /// </summary>
            public decimal StoredAmount { get; set; } = 0;

            /// <summary>
            /// 储值降级方式
            /// </summary>
            public LevelDemoteType StoredDemoteType { get; set; } = LevelDemoteType.DemoteOne;

            /// <summary>
            /// 储值降至指定等级ID
            /// </summary>
            public long StoredDemoteCardLevelId { get; set; } = 0;

            /// <summary>
            /// 储值降至指定等级名称
            /// </summary>
            public string StoredDemoteCardLevelName { get; set; } = string.Empty;

            /// <summary>
            /// 是否消费总额降级
            /// </summary>
            public bool IsConsumeAmountDemote { get; set; } = false;

            /// <summary>
            /// 消费总额近天数
            /// </summary>
            public int ConsumeAmountCurrentLevelDays { get; set; } = 0;

            /// <summary>
            /// 消费总额降级金额
            /// </summary>
            public decimal ConsumeAmount { get; set; } = 0;

            /// <summary>
            /// 消费总额降级方式
            /// </summary>
            public LevelDemoteType ConsumeAmountDemoteType { get; set; } = LevelDemoteType.DemoteOne;

            /// <summary>
            /// 消费总额降至指定等级ID
            /// </summary>
            public long ConsumeAmountDemoteCardLevelId { get; set; } = 0;

            /// <summary>
            /// 消费总额降至指定等级名称
            /// </summary>
            public string ConsumeAmountDemoteCardLevelName { get; set; } = string.Empty;

            /// <summary>
            /// 是否消费次数降级
            /// </summary>
            public bool IsConsumeNumDemote { get; set; } = false;

            /// <summary>
            /// 消费次数近天数
            /// </summary>
            public int ConsumeNumCurrentLevelDays {  get; set; } = 0;

            /// <summary>
            /// 消费次数降级金额
            /// </summary>
            public decimal ConsumeNum { get; set; } = 0;

            /// <summary>
            /// 消费次数降级方式
            /// </summary>
            public LevelDemoteType ConsumeNumDemoteType { get; set; } = LevelDemoteType.DemoteOne;

            /// <summary>
            /// 消费次数降至指定等级ID
            /// </summary>
            public long ConsumeNumDemoteCardLevelId { get; set; } = 0;

            /// <summary>
            /// 消费次数降至指定等级名称
            /// </summary>
            public string ConsumeNumDemoteCardLevelName { get; set; } = string.Empty;

            /// <summary>
            /// 消费次数满足订单最低金额
            /// </summary>
            public decimal ConsumeNumMinAmount { get; set; }  = 0;

            /// <summary>
            /// 是否需要使用降级规则
            /// </summary>
            public bool IsUseRule => IsBalanceDemote || IsStoredDemote || IsScoreDemote || IsConsumeAmountDemote || IsConsumeNumDemote;
        }
    }
}
