namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;

/// <summary>
/// 优惠券发放方式
/// </summary>
public enum CouponGiveType
{
    /// <summary>
    /// 每人限领(单次有效)
    /// </summary>
    SingleUse = 1,
    /// <summary>
    /// 每自然周期产生一张券
    /// </summary>
    Periodicity = 2,
}
