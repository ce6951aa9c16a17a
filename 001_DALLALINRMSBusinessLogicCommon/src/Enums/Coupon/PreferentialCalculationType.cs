namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon
{
    /// <summary>
    /// 优惠计算方式
    /// </summary>
    public enum PreferentialCalculationType
    {
        /// <summary>
        /// 优惠金额
        /// </summary>
        FixedAmount = 1,
        /// <summary>
        /// 优惠比例
        /// </summary>
        PreferentialRatio = 2
    }
}
