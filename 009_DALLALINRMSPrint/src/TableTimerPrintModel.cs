namespace DALLALIN.RMS.Print
{
    /// <summary>
    /// 餐台开台时间打印行
    /// </summary>
    public class TableTimerPrintModel
    {
        /// <summary>
        /// 餐台
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        public string SerialNum { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
    }
}
