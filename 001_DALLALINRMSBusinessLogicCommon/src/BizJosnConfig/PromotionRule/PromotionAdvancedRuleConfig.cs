using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule
{
    /// <summary>
    /// 优惠智能推荐
    /// </summary>
    public class PromotionAdvancedRuleConfig
    {
        /// <summary>
        /// 活动组
        /// </summary>
        public List<RuleGroupConfig> RuleGroups { get; set; }
        /// <summary>
        /// 活动组间共享类型
        /// </summary>
        public ShareExcludeType GroupBetweenShareType { get; set; }
        
        /// <summary>
        /// One group of offers; GroupShareType decides whether offers inside the group combine,
        /// while GroupBetweenShareType on the outer class decides how groups combine.
        /// </summary>
        public class RuleGroupConfig
        {
            /// <summary>
            /// 优惠活动组
            /// </summary>
            public List<RuleDiscountConfig> RuleDiscounts { get; set; }
            /// <summary>
            /// 活动组内共享类型
            /// </summary>
            public ShareExcludeType GroupShareType { get; set; }
        }
        /// <summary>
        /// One offer in a group, identified by its DiscountType together with RelId; RelName is
        /// carried for display only.
        /// </summary>
        public class RuleDiscountConfig
        {
            /// <summary>
            /// 优惠类型
            /// </summary>
            public DiscountType DiscountType { get; set; }
            /// <summary>
            /// 名称
            /// </summary>
            public string RelName { get; set; }
            /// <summary>
            /// 关联ID
            /// </summary>
            public long RelId { get; set; }
        }
    }
}
