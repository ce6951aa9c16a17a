namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的原因实体类
    /// </summary>
    public class SyncReasonVModel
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
        /// 原因ID
        /// </summary>
        public long ReasonId { get; set; }
        
        /// <summary>
        /// 原因流水号
        /// </summary>
        public string ReasonSerial { get; set; }
        
        /// <summary>
        /// 原因名称
        /// </summary>
        public string ReasonName { get; set; }
        
        /// <summary>
        /// 助记码
        /// </summary>
        public string MnemonicCode { get; set; }
        
        /// <summary>
        /// 排序索引
        /// </summary>
        public int SortIndex { get; set; }
        
        /// <summary>
        /// 原因类型
        /// </summary>
        public int ReasonType { get; set; }
        
        /// <summary>
        /// 是否废弃
        /// </summary>
        public int IsSpoilage { get; set; }
        
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }
        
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
