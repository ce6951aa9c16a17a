namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的员工实体类
    /// </summary>
    public class SyncStaffVModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long StaffId { get; set; }
        
        /// <summary>
        /// 流水号
        /// </summary>
        public string StaffSerial { get; set; }
        
        /// <summary>
        /// 姓名
        /// </summary>
        public string StaffName { get; set; }
        
        /// <summary>
        /// 助记码
        /// </summary>
        public string MnemonicCode { get; set; }
        
        /// <summary>
        /// 登录密码
        /// </summary>
        public string LoginPassword { get; set; }
        
        /// <summary>
        /// 上次登录时间
        /// </summary>
        public System.DateTime LastLoginTime { get; set; }
        
        /// <summary>
        /// 上次登录门店ID
        /// </summary>
        public long LastLoginOrgId { get; set; }
        
        /// <summary>
        /// 需要修改密码
        /// </summary>
        public int NeedChangePassword { get; set; }
        
        /// <summary>
        /// 员工所属门店集合
        /// </summary>
        public string OrganizationIds { get; set; }
        
        /// <summary>
        /// 员工所属部门集合
        /// </summary>
        public string DepartmentIds { get; set; }
        
        /// <summary>
        /// 员工岗位集合
        /// </summary>
        public string JobIds { get; set; }
        
        /// <summary>
        /// 是否系统内置
        /// </summary>
        public int IsSystem { get; set; }
        
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }
        
        /// <summary>
        /// 辅助属性ID
        /// </summary>
        public int AuxiliaryPropertyId { get; set; }
        
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }
        
        /// <summary>
        /// 生日
        /// </summary>
        public System.DateTime Birthday { get; set; }
        
        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }
        
        /// <summary>
        /// 身份证号
        /// </summary>
        public string StaffCard { get; set; }
        
        /// <summary>
        /// 住址
        /// </summary>
        public string Address { get; set; }
        
        /// <summary>
        /// 微信二维吗绑定地址
        /// </summary>
        public string BindWechatQrcodeUrl { get; set; }
        
        /// <summary>
        /// 二维码图片地址
        /// </summary>
        public string QrcodeUrl { get; set; }
        
        /// <summary>
        /// 入职时间
        /// </summary>
        public System.DateTime OnboardingTime { get; set; }
        
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        
        /// <summary>
        /// 健康证编号
        /// </summary>
        public string HealthCertificateNo { get; set; }
        
        /// <summary>
        /// 额外配置（JSON格式，包含打印份数设置、孩子节点信息等）
        /// </summary>
        public string ExtraConfigJson { get; set; }
        
        /// <summary>
        /// 品牌ID
        /// </summary>
        public long BrandId { get; set; }
        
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
