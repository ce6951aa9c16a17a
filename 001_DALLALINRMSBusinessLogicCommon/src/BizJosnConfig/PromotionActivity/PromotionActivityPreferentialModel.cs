using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity;

/// <summary>
/// 优惠券优惠配置类
/// </summary>
public class PromotionActivityPreferentialModel
{
    /// <summary>
    /// 优惠类型
    /// </summary>
    public PreferentialType PreferentialType { get; set; }

    /// <summary>
    /// 优惠金额
    /// </summary>
    public decimal PromoValue { get; set; }
}
