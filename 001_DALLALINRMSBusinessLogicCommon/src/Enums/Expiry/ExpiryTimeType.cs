/*
 * Units for a time limit, numbered implicitly from 0: CompleteDay 0, Hour 1, Minute 2, CalendarDay
 * 3.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Expiry;

/// <summary>
/// 时限单位类型
/// </summary>
public enum ExpiryTimeType
{
    [Description("完整日")]
    CompleteDay,
    [Description("小时")]
    Hour,
    [Description("分钟")]
    Minute,
    [Description("自然日")]
    CalendarDay,
}
