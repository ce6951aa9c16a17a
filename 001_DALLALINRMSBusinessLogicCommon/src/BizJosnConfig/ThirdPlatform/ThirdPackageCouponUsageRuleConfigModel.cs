namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform
{
    /// <summary>
    /// 三方套餐券使用规则配置
    /// </summary>
    public class ThirdPackageCouponUsageRuleConfigModel: ThirdCouponTemplateUsageRuleConfigModel
    {
        /// <summary>
        /// 平台套餐券抵扣规则配置类型
        /// 0:整单抵扣 
        /// 1:每菜品抵扣
        /// </summary>
        public int DeductionRule { get; set; }
    }
}
