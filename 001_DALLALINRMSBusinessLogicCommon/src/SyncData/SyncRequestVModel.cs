namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的要求实体类
    /// </summary>
    public class SyncRequestVModel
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
        /// 要求ID
        /// </summary>
        public long RequestId { get; set; }
        
        /// <summary>
        /// 要求流水号
        /// </summary>
        public string RequestSerial { get; set; }
        
        /// <summary>
        /// 名称
        /// </summary>
        public string RequestName { get; set; }
        
        /// <summary>
        /// 要求类型
        /// </summary>
        public int RequestType { get; set; }
        
        /// <summary>
        /// 助记码
        /// </summary>
        public string MnemonicCode { get; set; }
        
        /// <summary>
        /// 是否允许修改数量
        /// </summary>
        public int IsModifyNum { get; set; }
        
        /// <summary>
        /// 下单时是否修改数量
        /// </summary>
        public int IsModifyNumWithDish { get; set; }
        
        /// <summary>
        /// 排序索引
        /// </summary>
        public int SortIndex { get; set; }
        
        /// <summary>
        /// 要求分类
        /// </summary>
        public long RequestTypeId { get; set; }
        
        /// <summary>
        /// 附加费金额
        /// </summary>
        public decimal RequestPrice { get; set; }
        
        /// <summary>
        /// 加价类型
        /// </summary>
        public int RequestPriceType { get; set; }
        
        /// <summary>
        /// 用餐加菜ID
        /// </summary>
        public long FeedingDishId { get; set; }
        
        /// <summary>
        /// 用餐加菜规格ID
        /// </summary>
        public long FeedingSpecId { get; set; }
        
        /// <summary>
        /// 是否系统内置
        /// </summary>
        public int IsSystem { get; set; }
        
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
