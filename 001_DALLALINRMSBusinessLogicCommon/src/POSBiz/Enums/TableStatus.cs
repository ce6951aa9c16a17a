namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Enums
{
    /// <summary>
    /// 桌台状态
    /// <remarks>
    /// 开放-营业有效，停止-待定
    /// </remarks>
    /// </summary>
    public enum TableStatus
    {
        /// <summary>
        /// 开放
        /// </summary>
        Enabled = 1,

        /// <summary>
        /// 关闭
        /// </summary>
        Stop = 2
    }
}
