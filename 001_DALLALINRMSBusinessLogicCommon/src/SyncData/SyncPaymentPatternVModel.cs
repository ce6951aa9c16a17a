namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的支付模式实体类
    /// </summary>
    public class SyncPaymentPatternVModel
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
        /// 支付模式ID
        /// </summary>
        public long PaymentPatternId { get; set; }
        
        /// <summary>
        /// 支付模式类型
        /// </summary>
        public int PaymentPatternType { get; set; }
        
        /// <summary>
        /// 支付模式流水号
        /// </summary>
        public string PaymentPatternSerial { get; set; }
        
        /// <summary>
        /// 支付模式名称
        /// </summary>
        public string PaymentPatternName { get; set; }
        
        /// <summary>
        /// 助记码
        /// </summary>
        public string MnemonicCode { get; set; }
        
        /// <summary>
        /// 实收计算规则
        /// </summary>
        public int RealIncomeRule { get; set; }
        
        /// <summary>
        /// 实收比例
        /// </summary>
        public decimal RealIncomeRatio { get; set; }
        
        /// <summary>
        /// 会员赠送计算实收规则
        /// </summary>
        public int MemberGifPayIncomeRule { get; set; }
        
        /// <summary>
        /// 发票规则
        /// </summary>
        public int InvoiceRule { get; set; }
        
        /// <summary>
        /// 支付场景
        /// </summary>
        public string PayScene { get; set; }
        
        /// <summary>
        /// 支付终端
        /// </summary>
        public string PayTerminal { get; set; }
        
        /// <summary>
        /// 排序索引
        /// </summary>
        public int SortIndex { get; set; }
        
        /// <summary>
        /// 是否系统内置(系统内置的允许修改，禁止删除)
        /// </summary>
        public int IsSystem { get; set; }
        
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }
        
        /// <summary>
        /// 是否允许扫码积分
        /// </summary>
        public int IsAllowScore { get; set; }
        
        /// <summary>
        /// 是否允许打开钱箱
        /// </summary>
        public int IsAllowCashbox { get; set; }
        
        /// <summary>
        /// 额外配置（JSON格式，包含设备/票据/应用等）
        /// </summary>
        public string ExtraConfigJson { get; set; }
        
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
