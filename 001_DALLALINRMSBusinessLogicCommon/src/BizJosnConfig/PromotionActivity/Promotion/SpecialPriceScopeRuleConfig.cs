using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity.Promotion;

/// <summary>
/// 菜品折扣作用范围规则
/// </summary>
public class SpecialPriceScopeRuleConfig : PromotionActivityScopeRuleConfig
{
    /// <summary>
    /// 会员使用条件
    /// </summary>
    public ApplyUserType ApplyUserType { get; set; }

    /// <summary>
    /// 会员等级集合
    /// 当启用条件为1 或 2 生效
    /// </summary>
    public List<MemCardType> CardTypes { get; set; } = new List<MemCardType>();

    /// <summary>
    /// 指定用餐场景类型集合
    /// </summary>
    public List<ChannelType> Channels { get; set; } = new List<ChannelType>();

    /// <summary>
    /// pos自动应用活动开关
    /// </summary>
    public bool IsPosAutoUse { get; set; }
}
