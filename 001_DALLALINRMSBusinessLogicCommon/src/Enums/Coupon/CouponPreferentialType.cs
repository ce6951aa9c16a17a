namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon
{
    /// <summary>
    /// The names and numbers match the first three DeductionCouponPreferentialType members.
    /// </summary>
    public enum CouponPreferentialType
    {
        /// <summary>
        ///  无门槛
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
    }
}
