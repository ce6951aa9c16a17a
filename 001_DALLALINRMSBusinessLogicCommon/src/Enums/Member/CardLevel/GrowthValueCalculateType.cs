using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member.CardLevel;

/// <summary>
/// 成长值计算
/// </summary>
public enum GrowthValueCalculateType
{
    /// <summary>
    /// 按默认方案
    /// </summary>
    [Description("按默认方案")]
    Default = 1,
    /// <summary>
    /// 按等级设置
    /// </summary>
    [Description("按等级设置")]
    Level = 2
}
