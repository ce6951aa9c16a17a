namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 储值消费抵扣限制可用余额比类型
    /// </summary>
    public enum MemCardTypeLimitAvailableRatioType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 储值多久天可用
        /// </summary>
        StoredDay = 1,
        /// <summary>
        /// 余额小于
        /// </summary>
        Balance = 2,
        /// <summary>
        /// 订单小于实际支付
        /// </summary>
        OrderAmount = 3

    }
}
