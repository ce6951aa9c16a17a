namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 订单优惠类型
/// </summary>
public enum OrderPromoType
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 手工优惠
    /// </summary>
    Manual = 1,

    /// <summary>
    /// 系统优惠
    /// </summary>
    System = 2,

    /// <summary>
    /// 促销活动
    /// </summary>
    PromoActivity = 3,

    /// <summary>
    /// 会员活动
    /// </summary>
    MemberActivity = 4,

    /// <summary>
    /// 优惠券
    /// </summary>
    Coupon = 5,

    /// <summary>
    /// 代金券支付
    /// </summary>
    PayCashCoupon = 6,

    /// <summary>
    /// 团购券支付
    /// </summary>
    PayGroupCoupon = 7,

    /// <summary>
    /// 会员券
    /// </summary>
    MemberCoupon = 8,

    /// <summary>
    /// 菜品优惠
    /// </summary>
    ItemPromo = 9,

    /// <summary>
    /// 结账优惠
    /// </summary>
    SettlePromo = 10,

    /// <summary>
    /// 免单项目
    /// </summary>
    FreeProject = 11,

    /// <summary>
    /// 批量券
    /// </summary>
    CouponBatch = 12
}
