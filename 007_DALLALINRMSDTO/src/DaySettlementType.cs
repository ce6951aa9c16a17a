namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Values start at 1; zero is not a defined kind.
    /// </summary>
    public enum DaySettlementType
    {
        /// <summary>
        /// 日结
        /// </summary>
        DaySettlement = 1,
        /// <summary>
        /// 反日结
        /// </summary>
        ReverseDaySettlement = 2,
        /// <summary>
        /// 批量日结
        /// </summary>
        BatchDaySettlement = 3
    }
}
