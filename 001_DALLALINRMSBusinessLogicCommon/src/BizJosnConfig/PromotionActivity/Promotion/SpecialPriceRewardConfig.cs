using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;

/// <summary>
/// 菜品折扣优惠奖励配置
/// </summary>
public class SpecialPriceRewardConfig
{
    /// <summary>
    /// 是否开启限制订单使用次数
    /// </summary>
    public bool IsOrderPurchaseLimit { get; set; }

    /// <summary>
    /// 订单使用次数
    /// </summary>
    public int OrderPurchaseLimitNum { get; set; }

    /// <summary>
    /// 是否开启限制菜品购买次数
    /// </summary>
    public bool IsDishPurchaseLimit { get; set; }

    /// <summary>
    /// 菜品购买次数
    /// </summary>
    public int DishPurchaseLimitNum { get; set; }

    /// <summary>
    /// 优惠券共享设置
    /// </summary>
    public ShareExcludeType CouponShareType { get; set; } = ShareExcludeType.NoShare;

    /// <summary>
    /// 活动共享设置
    /// </summary>
    public ShareExcludeType MemberActivityShareType { get; set; } = ShareExcludeType.NoShare;

    /// <summary>
    /// 作用菜品选项
    /// </summary>
    public DiscountGoodType DiscountGoodType { get; set; } = DiscountGoodType.Asc;

    /// <summary>
    /// 付款计价范围
    /// </summary>
    public PaymentLimitType PaymentLimitType { get; set; }
}
