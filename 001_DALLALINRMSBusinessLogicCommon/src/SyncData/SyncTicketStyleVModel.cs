namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的票据样式实体类
    /// </summary>
    public class SyncTicketStyleVModel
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
        /// 票据样式ID
        /// </summary>
        public long TicketStyleId { get; set; }
        
        /// <summary>
        /// 票据样名称
        /// </summary>
        public string TicketStyleName { get; set; }
        
        /// <summary>
        /// 票据样类型(1_小票；2_统计)
        /// </summary>
        public int TicketStyleType { get; set; }
        
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }
        
        /// <summary>
        /// 纸张类型(58mm,80mm自定义)
        /// </summary>
        public int PaperType { get; set; }
        
        /// <summary>
        /// 纸张宽
        /// </summary>
        public int PaperWidth { get; set; }
        
        /// <summary>
        /// 纸张高
        /// </summary>
        public int PaperHeight { get; set; }
        
        /// <summary>
        /// 图片地址，使用逗号分隔
        /// </summary>
        public string ImgUrls { get; set; }
        
        /// <summary>
        /// 模块配置信息(还原模块顺序,每个模块的样式内容)
        /// </summary>
        public string ContentJson { get; set; }
        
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
