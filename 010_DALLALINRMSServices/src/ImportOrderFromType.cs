namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 菜单导入来源
    /// </summary>
    public enum ImportOrderFromType
    {
        /// <summary>
        /// 线上订单导入，导入后通知线上平台
        /// </summary>
        On = 0,

        /// <summary>
        /// 线下导入
        /// </summary>
        Off = 1
    }
}
