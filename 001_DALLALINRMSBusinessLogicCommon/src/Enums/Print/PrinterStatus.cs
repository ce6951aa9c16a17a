using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Print
{
    /// <summary>
    /// Printer health codes. Offline carries the label for a failed connection; 0 means the check
    /// is still running, so it is not a healthy state.
    /// </summary>
    public enum PrinterStatus
    {
        /// <summary>
        ///检测中
        /// </summary>
        [Description("检测中")]
        Detection = 0,

        /// <summary>
        ///正常
        /// </summary>
        [Description("正常")]
        Normal = 1,

        /// <summary>
        ///未连接
        /// </summary>
        [Description("连接失败")]
        Offline = 2,

        /// <summary>
        ///故障
        /// </summary>
        [Description("故障")]
        Fault = 3,

        /// <summary>
        ///缺纸
        /// </summary>
        [Description("缺纸")]
        OutPaper = 4,
    }
}
