namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的打印机实体类
    /// </summary>
    public class SyncPrinterVModel
    {
        /// <summary>
        /// 打印机ID
        /// </summary>
        public long PrinterId { get; set; }
        
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }
        
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrinterName { get; set; }
        
        /// <summary>
        /// 连接方式
        /// </summary>
        public int ConnectType { get; set; }
        
        /// <summary>
        /// 终端ID
        /// </summary>
        public long TerminalId { get; set; }
        
        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId { get; set; }
        
        /// <summary>
        /// 打印机类型
        /// </summary>
        public int PrinterType { get; set; }
        
        /// <summary>
        /// 打印模式
        /// </summary>
        public int PrintMode { get; set; }
        
        /// <summary>
        /// 打印机品牌
        /// </summary>
        public int PrinterBrand { get; set; }
        
        /// <summary>
        /// 纸张类型
        /// </summary>
        public int PaperType { get; set; }
        
        /// <summary>
        /// 备用打印机ID
        /// </summary>
        public long StandbyPrinterId { get; set; }
        
        /// <summary>
        /// 蜂鸣次数
        /// </summary>
        public int BeepCount { get; set; }
        
        /// <summary>
        /// 是否打开钱箱
        /// </summary>
        public int IsOpenCashBox { get; set; }
        
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }
        
        /// <summary>
        /// 是否KDS检测（0：不检测；1：检测）
        /// </summary>
        public int IsDetection { get; set; }
        
        /// <summary>
        /// 打印机检测状态(1：正常，0：异常)
        /// </summary>
        public int PrinterStatus { get; set; }
        
        /// <summary>
        /// 网络打印机IP
        /// </summary>
        public string NetPrinterIp { get; set; }
        
        /// <summary>
        /// 网络打印机报文端口
        /// </summary>
        public int NetMsgPort { get; set; }
        
        /// <summary>
        /// 网络打印机检测端口
        /// </summary>
        public int NetTestPort { get; set; }
        
        /// <summary>
        /// 底部空行数量
        /// </summary>
        public int BottomBlankCount { get; set; }
        
        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryCount { get; set; }
        
        /// <summary>
        /// 创建机构Id
        /// </summary>
        public long CreatedOrg { get; set; }
        
        /// <summary>
        /// 创建者Id
        /// </summary>
        public long CreatedBy { get; set; }
        
        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
        
        /// <summary>
        /// 修改者Id
        /// </summary>
        public long ModifiedBy { get; set; }
        
        /// <summary>
        /// 修改时间
        /// </summary>
        public System.DateTime ModifiedOn { get; set; }
        
        /// <summary>
        /// 状态码
        /// </summary>
        public int StatusCode { get; set; }
        
        /// <summary>
        /// 时间戳
        /// </summary>
        public System.DateTime TimeStamp { get; set; }
    }
}
