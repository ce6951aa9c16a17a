using System;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// BM表格中接受的列类型
    /// </summary>
    public enum BMGridColumnType
    {
        /// <summary>
        /// 文本框
        /// </summary>
        Text = 1,
        /// <summary>
        /// button
        /// </summary>
        Button = 2,
        /// <summary>
        /// 数值（指定数值格式化信息）
        /// </summary>
        Numeric = 3,
        /// <summary>
        /// 下拉框
        /// </summary>
        Combox = 4,
        /// <summary>
        /// 日期和时间，日期，时间（类型由DateTimeColumnType指定）
        /// </summary>
        DateTime = 5,
        /// <summary>
        /// 复选框
        /// </summary>
        CheckBox=6,
        /// <summary>
        /// 超链接
        /// </summary>
        HyperLink=7
    }
}
