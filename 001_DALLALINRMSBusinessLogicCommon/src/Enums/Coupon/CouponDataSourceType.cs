namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon
{
    /// <summary>
    /// 优惠券数据来源类型
    /// </summary>
    public enum CouponDataSourceType
    {
        /// <summary>
        /// 充值赠送
        /// </summary>
        Recharge = 1,

        /// <summary>
        /// 权益卡赠送
        /// </summary>
        EquitiesCard = 2,

        /// <summary>
        /// 开卡
        /// </summary>
        OpenCard = 3,

        /// <summary>
        /// 管理员直接赠送
        /// </summary>
        ManagerSend = 4,

        /// <summary>
        /// 优惠券券包
        /// </summary>
        CouponPackage = 5
    }
}
