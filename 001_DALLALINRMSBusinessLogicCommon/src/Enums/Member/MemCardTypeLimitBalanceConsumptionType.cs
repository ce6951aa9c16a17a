namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 储值消费抵扣限制类型
    /// </summary>
    public enum MemCardTypeLimitBalanceConsumptionType
    {
        /// <summary>
        /// 无限制
        /// </summary>
        None = 0,
        /// <summary>
        /// 固定金额
        /// </summary>
        FixedAmount = 1,
        /// <summary>
        /// 按比例
        /// </summary>
        AvailableRatio = 2,
        /// <summary>
        /// 菜品限制
        /// </summary>
        RestrictedGoods = 3

    }
}
