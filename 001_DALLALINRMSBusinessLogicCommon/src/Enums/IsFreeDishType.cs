namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// Value 2 is not defined here, though order-dish lines document IsFreeDish 2 as free gift;
    /// casting it yields an unnamed enum value.
    /// </summary>
    public enum IsFreeDishType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 赠送
        /// </summary>
        Present = 1,
        /// <summary>
        /// 兑换券
        /// </summary>
        TicketExchange = 3,
        FillUpMemberPrice = 4,
    }
}
