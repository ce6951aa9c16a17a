namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    /// 打印机状态
    /// </summary>
    public enum PrinterStatus
    {
        /// <summary>
        /// 打印机状态正常
        /// </summary>
        [EnumDescription("正常")]
        OK = 1,
        /// <summary>
        /// 脱机状态
        /// </summary>

        [EnumDescription("脱机")]
        OffLine = 2,
        /// <summary>
        /// 故障状态
        /// </summary>
        [EnumDescription("故障")]
        Fault = 3,
        /// <summary>
        /// 缺纸状态
        /// </summary>
        [EnumDescription("缺纸")]
        PaperOut = 4
    }
}
