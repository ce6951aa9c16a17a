namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 抵用券核销订单状态
    /// </summary>
    public enum DeductionCouponVerifyOrderStatus
    {
        /// <summary>
        /// 已使用
        /// </summary>
        Used = 1,
        /// <summary>
        /// 退款
        /// </summary>
        Refund = 2
    }
}
