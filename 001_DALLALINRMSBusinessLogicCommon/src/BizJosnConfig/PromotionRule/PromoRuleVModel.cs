namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;

/// <summary>
/// 优惠规则统一入参模型
/// </summary>
public class PromoRuleVModel
{
    /// <summary>
    /// 折扣规则作用范围
    /// </summary>
    public DiscountOrderScopeConfig ScopeConfig { get; set; }
    /// <summary>
    /// 折扣规则优惠配置
    /// </summary>
    public DiscountOrderRuleConfig RuleConfig { get; set; }
}
