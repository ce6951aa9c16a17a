namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 时间查询条件
    /// </summary>
    public enum OrderQueryTimeType
    {
        /// <summary>
        /// 当天
        /// </summary>
        Today = 1,

        /// <summary>
        /// 明天
        /// </summary>
        Tomorrow = 2,

        /// <summary>
        /// 本周
        /// </summary>
        ThisWeek = 3,

        /// <summary>
        /// 下周 
        /// </summary>
        NextWeek = 4,

        /// <summary>
        /// 两周内    
        /// </summary>
        TwoWeeks = 5,

        /// <summary>
        /// 7 日内
        /// </summary>
        Next7Days = 6,

        /// <summary>
        /// 1 月内
        /// </summary>
        In1Month = 7,

        /// <summary>
        /// 3 月内
        /// </summary>
        In3Month = 8
    }
}
