using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// None is zero, so a default-initialised plan reads as not enabled. Ended and Terminated are
/// separate states and should not be merged.
/// </summary>
public enum RomStaffCommissionPlanStatus
{
    /// <summary>
    /// 未启用
    /// </summary>
    [Description("未启用")]
    None=0,
    /// <summary>
    /// 未开始
    /// </summary>
    [Description("未开始")]
    NotBegin=1,
    /// <summary>
    /// 进行中
    /// </summary>
    [Description("进行中")]
    Progress =2,
    /// <summary>
    /// 已结束
    /// </summary>
    [Description("已结束")]
    Ended = 3,


    /// <summary>
    /// 已终止
    /// </summary>
    [Description("已终止")]
    Terminated =4
}
