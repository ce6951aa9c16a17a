using DALLALIN.RMS.BusinessLogicCommon.Enums.Member.CardLevel;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member
{
    /// <summary>
    /// Growth-value card level rules, with the same pair of non-null-declared sections that
    /// deserialization can still leave null. UpgradeRule.IsUseRule ignores UpgradeGrowthValue and
    /// is true only when both ConsumeAmount and ConsumeGiveGrowthValue are above zero, so setting
    /// the required growth value alone never activates the rule. In DemoteRule, IsUseRule simply
    /// mirrors IsDemote. DemoteItemType selects whether ConsumeAmount or ConsumeNum is the figure
    /// checked within LevelDays.
    /// </summary>
    public class LevelGrowthValueUpDownRuleConfig
    {
        /// <summary>
        /// 升级规则
        /// </summary>
        public UpgradeRule UpgradeRuleConfig { get; set;} = null!;

        /// <summary>
        /// 降级规则
        /// </summary>
        public DemoteRule DemoteRuleConfig { get; set;} = null!;

        /// <summary>
        /// 成长值升降级规则相关数据
        /// </summary>
        public class UpgradeRule
        {
            /// <summary>
            /// 升级所需成长值
            /// </summary>
            public int UpgradeGrowthValue { get; set; } = 0;

            /// <summary>
            /// 消费次数满足订单最低金额和赠送成长值必填且大于0
            /// </summary>
            public int ConsumeAmount {  get; set; } = 0;

            /// <summary>
            /// 消费赠送成长值
            /// </summary>
            public int ConsumeGiveGrowthValue {  get; set; } = 0;

            /// <summary>
            /// 升级赠送积分
            /// </summary>
            public int UpgradeGiveScore { get; set; } = 0;

            /// <summary>
            /// 是否需要使用升级规则
            /// </summary>
            public bool IsUseRule => ConsumeAmount > 0 && ConsumeGiveGrowthValue > 0 ;

        }

        /// <summary>
        /// 成长值升降级规则相关数据
        /// </summary>
        public class DemoteRule
        {
            /// <summary>
            /// 降级开启开关
            /// </summary>
            public bool IsDemote {  get; set; } = false;

            /// <summary>
            /// 会员等级天数
            /// </summary>
            public int LevelDays { get; set; } = 0;

            /// <summary>
            /// 会员消费额
            /// </summary>
            public decimal ConsumeAmount { get; set; } = 0;

            /// <summary>
            /// 会员消费次数
            /// </summary>
            public int ConsumeNum { get; set; } = 0;

            /// <summary>
            /// 会员近天数满足消费项
            /// </summary>
            public GrowthValueDemoteItemType DemoteItemType { get; set; } = GrowthValueDemoteItemType.ConsumeAmount;

            /// <summary>
            /// 会员降级方式
            /// </summary>
            public GrowthValueDemoteType LevelDemoteType { get; set; } = GrowthValueDemoteType.GrowthValueClear;

            /// <summary>
            /// 是否需要使用降级规则
            /// </summary>
            public bool IsUseRule => IsDemote;
        }
    }
}
