namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 账单优惠明细类型（consumption_coupon_detail.coupon_type：0无 1券 2折券）
    /// </summary>
    public enum OrderCouponType
    {
        /// <summary>
        /// 分摊减免的金额，按券记入
        /// </summary>
        FreeCutsCoupon = 1,
    }
}
