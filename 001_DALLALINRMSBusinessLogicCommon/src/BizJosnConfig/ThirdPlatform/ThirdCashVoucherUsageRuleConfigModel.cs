namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform
{
    /// <summary>
    /// 三方代金券使用规则配置
    /// </summary>
    public class ThirdCashVoucherUsageRuleConfigModel : ThirdCouponTemplateUsageRuleConfigModel
    {
        /// <summary>
        /// 平台代金券使用规则配置类型
        /// 0: 不限制
        /// 1: 每X元 抵扣 Y 元
        /// </summary>
        public int UsageRuleType { get; set; }
    }
}
