namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的终端实体类
    /// </summary>
    public class SyncTerminalVModel
    {
        /// <summary>
        /// 终端ID
        /// </summary>
        public long TerminalId { get; set; }
        
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }
        
        /// <summary>
        /// 终端名称
        /// </summary>
        public string TerminalName { get; set; }
        
        /// <summary>
        /// 终端流水号
        /// </summary>
        public string TerminalSerial { get; set; }
        
        /// <summary>
        /// 终端类型
        /// </summary>
        public int TerminalType { get; set; }
        
        /// <summary>
        /// 终端版本
        /// </summary>
        public string TerminalVersion { get; set; }
        
        /// <summary>
        /// 终端IP
        /// </summary>
        public string TerminalIp { get; set; }
        
        /// <summary>
        /// 终端Mac
        /// </summary>
        public string TerminalMac { get; set; }
        
        /// <summary>
        /// 终端操作系统类型
        /// </summary>
        public int TerminalOsType { get; set; }
        
        /// <summary>
        /// 终端操作系统名称
        /// </summary>
        public string TerminalOsName { get; set; }
        
        /// <summary>
        /// 是否在线
        /// </summary>
        public int IsOnline { get; set; }
        
        /// <summary>
        /// 最后在线时间
        /// </summary>
        public System.DateTime LastOnlineTime { get; set; }
        
        /// <summary>
        /// 磁盘剩余容量
        /// </summary>
        public decimal DiskRemainingCapacity { get; set; }
        
        /// <summary>
        /// POS安装路径
        /// </summary>
        public string InstallPath { get; set; }
        
        /// <summary>
        /// 唯一标识码
        /// </summary>
        public string UniqueCode { get; set; }
        
        /// <summary>
        /// 加密标识码
        /// </summary>
        public string EncryptCode { get; set; }
        
        /// <summary>
        /// 是所有楼层
        /// </summary>
        public int IsAllFloor { get; set; }
        
        /// <summary>
        /// 楼层ID列表
        /// </summary>
        public string FloorIdList { get; set; }
        
        /// <summary>
        /// 显示的菜品分类方式
        /// </summary>
        public int ShowDishType { get; set; }
        
        /// <summary>
        /// 菜品分类列表
        /// </summary>
        public string DishTypeIdList { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        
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
