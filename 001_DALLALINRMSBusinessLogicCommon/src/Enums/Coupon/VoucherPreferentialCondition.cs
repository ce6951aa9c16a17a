namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon
{
    /// <summary>
    /// 代金券优惠适用条件
    /// </summary>
    public enum VoucherPreferentialCondition
    {
        /// <summary>
        /// 指定菜品
        /// </summary>
        ApplicableGoods = 1,
        /// <summary>
        /// 整单
        /// </summary>
        Order = 2
    }
}
