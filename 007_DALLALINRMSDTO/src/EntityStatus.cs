namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 数据行状态（status_code）：1 有效
    /// </summary>
    public enum EntityStatus
    {
        /// <summary>
        /// 有效
        /// </summary>
        Normal = 1,
    }
}
