namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 登录终端支持会员卡支付方式
    /// </summary>
    public enum PaymentLimitType
    {
        /// <summary>
        /// 不限
        /// </summary>
        NoLimit = 0,
        /// <summary>
        /// 仅限下单支付
        /// </summary>
        OnlyOrderPay = 1,

        /// <summary>
        /// 支持多种支付方式
        /// </summary>
        SelfPay = 2,
    }
}
