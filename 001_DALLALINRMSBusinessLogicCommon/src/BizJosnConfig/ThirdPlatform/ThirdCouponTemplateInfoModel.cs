namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform
{
    /// <summary>
    /// 券模板信息
    /// 用于团购模板匹配
    /// </summary>
    public class ThirdCouponTemplateInfoModel
    {
        /// <summary>
        /// 三方券团购id
        /// </summary>
        public string ThirdCouponItemId { get; set; }
        
        /// <summary>
        /// 团购名
        /// </summary>
        public string ThirdCouponItemName { get; set; }

        /// <summary>
        /// 使用配置规则
        /// </summary>
        public string UsageRuleConfig { get; set; }
    }
}
