namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的营销活动规则实体类
    /// </summary>
    public class SyncPromoRuleVModel
    {
        /// <summary>
        /// 规则ID
        /// </summary>
        public long RuleId { get; set; }
        
        /// <summary>
        /// 规则名称
        /// </summary>
        public string RuleName { get; set; }
        
        /// <summary>
        /// 规则分类
        /// </summary>
        public int RuleCategory { get; set; }
        
        /// <summary>
        /// 规则类型
        /// </summary>
        public int RuleType { get; set; }
        
        /// <summary>
        /// 作用域配置
        /// </summary>
        public string ScopeConfig { get; set; }
        
        /// <summary>
        /// 规则配置
        /// </summary>
        public string RuleConfig { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        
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
