namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member.CardLevel;

using System.ComponentModel;

/// <summary>
/// 成长值降级类型
/// </summary>
public enum GrowthValueDemoteType
{
    /// <summary>
    /// 成长值清空
    /// </summary>
    [Description("成长值清空")]
    GrowthValueClear = 1,

    /// <summary>
    /// 顺序降级
    /// </summary>
    [Description("顺序降级")]
    OrderDemote = 2
}
