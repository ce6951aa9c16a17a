using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Print
{
    /// <summary>
    /// 打印机类型
    /// </summary>
    public enum PrinterType
    {
        /// <summary>
        /// 热敏
        /// </summary>
        [Description("热敏")]
        Thermal = 1,

        /// <summary>
        /// 针式
        /// </summary>
        [Description("针式")]
        Needle = 2,


        /// <summary>
        /// 标签
        /// </summary>
        [Description("标签")]
        Label = 3
    }
}
