namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 储值支付是否禁用优惠券
    /// </summary>
    public enum MemCardTypeOnlyStorePayForCoupon
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 储值支付不参与优惠券
        /// </summary>
        IsOnlyCardPayDiscounts = 1,
        /// <summary>
        /// 储值支付参与优惠券
        /// </summary>
        IsOnlyCardHaveCouponDiscounts = 2,
        /// <summary>
        /// 储值支付与其他类型进行组合报错(存储支付与其他支付组合)
        /// </summary>
        IsHaveCardPayDiscounts = 3
    }
}
