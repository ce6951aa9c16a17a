using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon
{
    /// <summary>
    /// 优惠券状态
    /// </summary>
    public enum CouponStatus
    {
        /// <summary>
        /// 待使用
        /// </summary>
        [Description("待使用")]
        BeToUsed = 1,
        /// <summary>
        /// 已使用
        /// </summary>
        [Description("已使用")]
        Used = 10,
        /// <summary>
        /// 已过期
        /// </summary>
        [Description("已过期")]
        Expired = 20,
        /// <summary>
        /// 已废弃
        /// </summary>
        [Description("已废弃")]
        Discard = 30
    }
}
