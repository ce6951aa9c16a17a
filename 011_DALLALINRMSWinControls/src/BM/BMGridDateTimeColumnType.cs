using System;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 日期类型
    /// </summary>
    public enum BMGridDateTimeColumnType
    {
        /// <summary>
        /// 只有日期
        /// </summary>
        Date,
        /// <summary>
        /// 只有时间
        /// </summary>
        Time,
        /// <summary>
        /// 日期和时间
        /// </summary>
        DateTime

    }
}
