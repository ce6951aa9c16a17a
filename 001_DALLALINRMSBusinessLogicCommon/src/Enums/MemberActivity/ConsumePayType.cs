namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 储蓄活动消费付款类型
    /// </summary>
    public enum ConsumePayType
    {
        /// <summary>
        /// 订单原价
        /// </summary>
        OrderOriginAmount = 1,

        /// <summary>
        /// 订单应收
        /// </summary>
        OrderNeedPayAmount = 2
    }
}
