namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 预结单打印或预结记录
    /// </summary>
    public enum PreSettleLogType
    {
        /// <summary>
        /// 预结记录
        /// </summary>
        PreSettle = 1,

        /// <summary>
        /// 打印
        /// </summary>
        PreSettlePrint = 2,
    }
}
