using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity;

/// <summary>
/// 活动作用范围规则
/// </summary>
public class PromotionActivityScopeRuleConfig
{
    /// <summary>
    /// 是否所有门店 true:应用于所有门店 false:指定门店
    /// </summary>
    public bool IsAllShop { get; set; } = true;

    /// <summary>
    /// 门店ID集合
    /// </summary>
    public List<long> OrgIds { get; set; } = [];

    /// <summary>
    /// 排除门店ID集合
    /// 为空时表示不排除
    /// </summary>
    public List<long> ExcludeOrgIds { get; set; } = [];

    /// <summary>
    /// 排除楼层集合
    /// 为空时表示不排除
    /// </summary>
    public List<OrgFloor> ExcludeOrgFloors { get; set; } = [];
}
