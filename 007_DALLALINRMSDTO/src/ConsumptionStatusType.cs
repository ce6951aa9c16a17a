namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 台单状态类型
    /// </summary>
    public enum ConsumptionStatusType
    {
        /// <summary>
        /// 在就餐中
        /// </summary>
        Take = 1,

        /// <summary>
        /// 已经结束
        /// </summary>
        Over = 99
    }
}
