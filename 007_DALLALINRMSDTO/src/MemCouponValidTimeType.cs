namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 会员优惠券、储值金有效时间类型
    /// </summary>
    public enum MemCouponValidTimeType
    {
        /// <summary>
        /// 按日期区间
        /// </summary>
        TimeSpan = 1,

        /// <summary>
        /// 营业时间段
        /// </summary>
        BusinessTimespan = 2


    }
}
