namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的角色实体类
    /// </summary>
    public class SyncRoleVModel
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public long RoleId { get; set; }
        
        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }
        
        /// <summary>
        /// 角色流水号
        /// </summary>
        public string RoleSerial { get; set; }
        
        /// <summary>
        /// 角色类型
        /// </summary>
        public int RoleType { get; set; }
        
        /// <summary>
        /// 管理后台操作权限集合
        /// </summary>
        public string AdminOperationList { get; set; }
        
        /// <summary>
        /// POS操作权限集合
        /// </summary>
        public string PosOperationList { get; set; }
        
        /// <summary>
        /// 酒增管操作权限集合
        /// </summary>
        public string JzgSpecialOperationList { get; set; }
        
        /// <summary>
        /// 特殊操作权限集合
        /// </summary>
        public string SpecialOperationList { get; set; }
        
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
