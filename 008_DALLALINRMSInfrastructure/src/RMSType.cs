namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// RMS系统登录类型
    /// </summary>
    public enum RMSType
    {
        /// <summary>
        /// 收银
        /// </summary>
        RMS = 1,
        /// <summary>
        /// 厨师
        /// </summary>
        KCB = 2
    }
}
