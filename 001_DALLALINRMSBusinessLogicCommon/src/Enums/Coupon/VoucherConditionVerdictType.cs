namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon
{
    /// <summary>
    /// 代金券生效条件-门槛条件判定方式
    /// </summary>
    public enum VoucherConditionVerdictType
    {
        /// <summary>
        /// 实付金额
        /// </summary>
        ActualPay = 1,
        /// <summary>
        /// 原价
        /// </summary>
        OriginalPrice = 2
    }
}
