namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 账单状态类型
    /// </summary>
    public enum SettlementStatusType
    {
        /// <summary>
        /// 进行中
        /// </summary>
        Progressing = 1,

        /// <summary>
        /// 已结账
        /// </summary>
        Over = 2
    }
}
