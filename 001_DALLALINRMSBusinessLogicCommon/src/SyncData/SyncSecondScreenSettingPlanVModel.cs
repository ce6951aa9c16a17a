namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的副屏设置方案实体类
    /// </summary>
    public class SyncSecondScreenSettingPlanVModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }
        
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }
        
        /// <summary>
        /// 设置方案ID
        /// </summary>
        public long SettingPlanId { get; set; }
        
        /// <summary>
        /// 方案名称
        /// </summary>
        public string SettingPlanName { get; set; }
        
        /// <summary>
        /// 未点单时展示类型
        /// </summary>
        public int WhitoutOrderShowType { get; set; }
        
        /// <summary>
        /// 未点单时配置内容(JSON格式)
        /// </summary>
        public string WhitoutOrderConfig { get; set; }
        
        /// <summary>
        /// 点餐中展示类型
        /// </summary>
        public int OrderingShowType { get; set; }
        
        /// <summary>
        /// 点餐中配置内容(JSON格式)
        /// </summary>
        public string OrderingConfig { get; set; }
        
        /// <summary>
        /// 创建来源
        /// </summary>
        public int CreatedSource { get; set; }
        
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }
        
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
