/*
 * Warning-time units numbered from 0; Minute is 0 here but 2 in ExpiryTimeType.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Expiry;

/// <summary>
/// 单据预警单位类型
/// </summary>
public enum WarningTimeType
{
    [Description("分钟")]
    Minute,
    [Description("小时")]
    Hour,
}
