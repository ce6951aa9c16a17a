namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的要求分类实体类
    /// </summary>
    public class SyncRequestTypeVModel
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
        /// 要求分类ID
        /// </summary>
        public long RequestTypeId { get; set; }
        
        /// <summary>
        /// 要求分类流水号
        /// </summary>
        public string RequestTypeSerial { get; set; }
        
        /// <summary>
        /// 要求分类名称
        /// </summary>
        public string RequestTypeName { get; set; }
        
        /// <summary>
        /// 要求类型
        /// </summary>
        public int RequestType { get; set; }
        
        /// <summary>
        /// 助记码
        /// </summary>
        public string MnemonicCode { get; set; }
        
        /// <summary>
        /// 选择数量类型
        /// </summary>
        public int ChoiceNumType { get; set; }
        
        /// <summary>
        /// 最小选择数量
        /// </summary>
        public int MinChoiceNum { get; set; }
        
        /// <summary>
        /// 最大选择数量
        /// </summary>
        public int MaxChoiceNum { get; set; }
        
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
