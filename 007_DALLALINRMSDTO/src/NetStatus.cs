namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Ordered from worst to best, so a higher value means a better network.
    /// </summary>
    public enum NetStatus
    {
        /// <summary>
        /// 网络不通
        /// </summary>
        Error = 0,

        /// <summary>
        /// 网络堵塞
        /// </summary>
        Poor = 1,

        /// <summary>
        /// 网络正常
        /// </summary>
        Good = 2
    }
}
