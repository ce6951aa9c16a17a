namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Printer settings stored as JSON in the file named by ConfigFileName.
    /// </summary>
    public class ServicePrintConfig
    {
        /// <summary>
        /// Changing this name makes settings saved under the old file name unreadable.
        /// </summary>
        public const string ConfigFileName = "PrintSetting.json";
        /// <summary>
        /// 小票打印-票据类型(0,1) 单张打印还是按单
        /// </summary>
        public int PrintType { get; set; }

        /// <summary>
        /// 打印方式(0,1)Local_Win/Local_Ajax/USB/Net
        /// </summary>
        public int PrintWay { get; set; }

        /// <summary>
        /// Name of the printer as installed in the system.
        /// </summary>
        public string PrintDriveName { get; set; }//打印机名称

        /// <summary>
        /// 打印机连接端口
        /// </summary>
        public string PrintPort { get; set; }

        /// <summary>
        /// 打印机端口
        /// </summary>
        public int NetPort { get; set; }

        /// <summary>
        /// 打印机连接ip
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int PrintBaudRate { get; set; }

        /// <summary>
        /// USB打印机PID
        /// </summary>
        public int UsbDevicePid { get; set; }

        /// <summary>
        /// USB打印机别名
        /// </summary>
        public string UsbDevicePrintName { get; set; }

        /// <summary>
        /// USB打印机VID
        /// </summary>
        public int UsbDeviceVid { get; set; }


        /// <summary>
        /// 收银打印小票开关
        /// </summary>
        public bool PayForPrintCenter { get; set; }

        /// <summary>
        /// 云点餐-收银打印小票开关
        /// </summary>
        public bool CloudPOSPayForPrintCenter { get; set; }

        /// <summary>
        /// 加单通知-打印小票开关
        /// </summary>
        public bool TableBillForPrintCenter { get; set; }


        /// <summary>
        /// 票据-字体
        /// </summary>
        public string PrintDriveFont { get; set; } = "黑体";

    }
}
