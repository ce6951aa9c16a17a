using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MarketingActivity
{
    /// <summary>
    /// 多次优惠范围配置
    /// </summary>
    public class MarketingActivityPreferentialModel
    {
        /// <summary>
        /// 营销优惠方式
        /// </summary>
        public PreferentialType PreferentialType { get; set; }
        /// <summary>
        /// 优惠方式的具体数值，金额或折扣比例
        /// </summary>
        public decimal PromoValue { get; set; }
    }
}
