/*
 * Settings record for one printer, with no behaviour. It carries the printer's id and owning
 * terminal, type, mode, brand and paper codes, a standby printer id, the network address with its
 * two ports, retry and blank-line counts, and the local label offset and flip settings. Numbers
 * default to zero and strings to null, so a fresh instance has ConnectType 0, which falls in the
 * network group.
 */
namespace DALLALIN.RMS.Models.Entitys
{
    /// <summary>
    /// 打印机（云端同步下来的打印机设置，字段同SyncPrinterVModel，另有本机的偏移与翻转设置）
    /// </summary>
    public class BiPrinterInfo
    {
        public long PrinterId { get; set; }

        public string PrinterName { get; set; }

        /// <summary>
        /// 连接方式：2 USB，3 驱动，其余为网口
        /// </summary>
        public int ConnectType { get; set; }

        public long TerminalId { get; set; }

        public int PrinterType { get; set; }

        public int PrintMode { get; set; }

        public int PrinterBrand { get; set; }

        public int PaperType { get; set; }

        public long StandbyPrinterId { get; set; }

        public int IsEnable { get; set; }

        public int PrinterStatus { get; set; }

        /// <summary>
        /// 网口打印机IP
        /// </summary>
        public string NetPrinterIp { get; set; }

        /// <summary>
        /// 打印数据端口
        /// </summary>
        public int NetMsgPort { get; set; }

        /// <summary>
        /// 状态检测端口
        /// </summary>
        public int NetTestPort { get; set; }

        public int BottomBlankCount { get; set; }

        public int RetryCount { get; set; }

        public int StatusCode { get; set; }

        /// <summary>
        /// 标签打印横向偏移（点）
        /// </summary>
        public int OffsetX { get; set; }

        /// <summary>
        /// 标签打印纵向偏移（点）
        /// </summary>
        public int OffsetY { get; set; }

        /// <summary>
        /// 翻转打印：1 旋转180度
        /// </summary>
        public int IsReversePrint { get; set; }
    }
}
