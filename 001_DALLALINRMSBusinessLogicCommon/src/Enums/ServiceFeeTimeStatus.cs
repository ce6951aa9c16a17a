/*
 * Timing states per Descriptions: not executed 0, executing 1, paused 2.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 计时状态
/// </summary>
public enum ServiceFeeTimeStatus
{
    [Description("未执行")]
    None=0,
    [Description("执行中")]
    Ruining =1,
    [Description("暂停")]
    Stop =2
}
