using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;

/// <summary>
/// 菜品折扣营销赠送优惠券优惠奖励配置
/// </summary>
public class SatisfiedPreferentialRewardConfig
{
    /// <summary>
    /// 优惠券共享设置
    /// </summary>
    public ShareExcludeType CouponShareType { get; set; } = ShareExcludeType.NoShare;

    /// <summary>
    /// 活动共享设置
    /// </summary>
    public ShareExcludeType MemberActivityShareType { get; set; } = ShareExcludeType.NoShare;

    /// <summary>
    /// 优惠项选项
    /// </summary>
    public List<PreferentialRule> PreferentialRules { get; set; }

    /// <summary>
    /// 优惠项类型
    /// </summary>
    public ActivityPreferentialType PreferentialType { get; set; } = ActivityPreferentialType.OrderSatisfy;

    /// <summary>
    /// 计价范围
    /// </summary>
    public PaymentLimitType PaymentLimitType { get; set; }

    /// <summary>
    /// 包含加菜
    /// true:包含；false:不包含
    /// </summary>
    public bool IsHaveFeedingDish { get; set; }
}

/// <summary>
/// One threshold tier: an order reaching ConsumeAmount earns PreferentialAmount, e.g. 100 earns 20.
/// </summary>
public class PreferentialRule
{
    /// <summary>
    /// 订单消费金额
    /// </summary>
    public decimal ConsumeAmount { get; set; }

    /// <summary>
    /// 优惠金额
    /// </summary>
    public decimal PreferentialAmount { get; set; }
}
