using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon
{
    /// <summary>
    /// 优惠券活动类型
    /// </summary>
    public enum CouponActivityType
    {
        /// <summary>
        /// None = 0 has no match in CouponDataSourceType. Members 1 to 5 share names and numbers
        /// with it, and casting between the two depends on that.
        /// </summary>
        [Description("无")]
        None = 0,

        /// <summary>
        /// 充值赠送
        /// </summary>
        [Description("充值赠送")]
        Recharge = 1,

        /// <summary>
        /// 权益卡赠送
        /// </summary>
        [Description("权益卡赠送")]
        EquitiesCard = 2,

        /// <summary>
        /// 开卡
        /// </summary>
        [Description("开卡")]
        OpenCard = 3,

        /// <summary>
        /// 管理员直接赠送
        /// </summary>
        [Description("管理员直接赠送")]
        ManagerSend = 4,

        /// <summary>
        /// 优惠券券包
        /// </summary>
        [Description("优惠券券包")]
        CouponPackage = 5
    }
}
