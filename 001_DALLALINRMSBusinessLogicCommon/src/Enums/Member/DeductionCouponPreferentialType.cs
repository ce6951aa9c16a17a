namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 抵用券优惠条件
/// </summary>
public enum DeductionCouponPreferentialType
{
    /// <summary>
    /// 无门槛
    /// </summary>
    NoThreshold = 1,
    /// <summary>
    /// 订单满
    /// </summary>
    OrderSatisfy = 2,
    /// <summary>
    /// 金额满
    /// </summary>
    AmountSatisfy = 3,
    /// <summary>
    /// 订单满
    /// </summary>
    DishOrderSatisfy = 4,
    /// <summary>
    /// 金额满
    /// </summary>
    DishAmountSatisfy = 5,
}
