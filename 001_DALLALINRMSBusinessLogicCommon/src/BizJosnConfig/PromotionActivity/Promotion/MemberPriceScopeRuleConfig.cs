using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;

/// <summary>
/// 会员价作用范围规则
/// </summary>
public  class MemberPriceScopeRuleConfig : PromotionActivityScopeRuleConfig
{
    /// <summary>
    /// 会员等级所属类目ID
    /// </summary>
    public long CardTypeId { get; set; }

    /// <summary>
    /// 限制就餐场景
    /// </summary>
    public List<ChannelType> Channels { get; set; }
}
