namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的菜品单位实体类
    /// </summary>
    public class SyncUnitVModel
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
        /// 菜品单位ID
        /// </summary>
        public long UnitId { get; set; }
        
        /// <summary>
        /// 流水号
        /// </summary>
        public string UnitSerial { get; set; }
        
        /// <summary>
        /// 名称
        /// </summary>
        public string UnitName { get; set; }
        
        /// <summary>
        /// 助记码
        /// </summary>
        public string MnemonicCode { get; set; }
        
        /// <summary>
        /// 排序索引
        /// </summary>
        public int SortIndex { get; set; }
        
        /// <summary>
        /// 创建来源
        /// </summary>
        public int CreatedSource { get; set; }
        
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
