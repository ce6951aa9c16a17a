namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 充值活动设置-优惠特权设置-优惠方式
    /// </summary>
    public enum ActivityPreferentialType
    {
        /// <summary>
        /// 订单满
        /// </summary>
        OrderSatisfy = 1,

        /// <summary>
        /// 金额满
        /// </summary>
        AmountSatisfy = 2
    }
}
