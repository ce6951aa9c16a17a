namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 充值活动-适用渠道-规则
    /// </summary>
    public enum ChannelRuleType
    {
        /// <summary>
        /// 开台时间
        /// </summary>
        OpenTableTime = 1,

        /// <summary>
        /// 下单时间
        /// </summary>
        PlaceOrderTime = 2,

        /// <summary>
        /// 使用时间
        /// </summary>
        UseTime = 3,

        /// <summary>
        /// 结账时间
        /// </summary>
        CheckoutTime = 4
    }
}
