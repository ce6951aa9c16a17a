namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 交班时间开始类型
    /// </summary>
    public enum ShiftExchangeTimeType
    {
        /// <summary>
        /// 接着上班
        /// </summary>
        LastShift = 1,

        /// <summary>
        /// 设置时间
        /// </summary>
        FirstBusinessTime = 2
    }
}
