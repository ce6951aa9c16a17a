namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity;

/// <summary>
/// 活动列表-基本信息配置
/// </summary>
public class PromotionActivityBasicConfig
{
    /// <summary>
    /// 适用门店数量
    /// </summary>
    public int ApplyOrgCount { get; set; }

    /// <summary>
    /// 启用门店数量
    /// </summary>
    public int EnabledOrgCount { get; set; }
}
