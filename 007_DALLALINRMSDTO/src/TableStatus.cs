namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 台位状态
    /// </summary>
    public enum TableStatus
    {
        /// <summary>
        /// 启用
        /// </summary>
        Enabled = 1,
        /// <summary>
        /// 停用
        /// </summary>
        Stop,
        Deleted = 3,
        UnsettlementAccounts = 4,
    }

}
