using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;

/// <summary>
/// 类别折扣优惠奖励配置
/// </summary>
public class DishTypeDiscountRewardConfig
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
    /// 计价范围
    /// </summary>
    public PaymentLimitType PaymentLimitType { get; set; }

    /// <summary>
    /// 包含加料
    /// </summary>
    public bool IsHaveFeedingDish { get; set; }

}
