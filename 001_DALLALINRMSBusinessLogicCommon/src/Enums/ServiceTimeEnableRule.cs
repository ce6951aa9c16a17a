/*
 * When timing starts: on table opening 1, after a delay 2, or manually 3.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum ServiceTimeEnableRule
{
    [Description("开台即开始计时")]
    OpenTable =1,
    [Description("开台多久计时")]
    TimeDelay =2,
    [Description("手动计时")]
    Manually =3
}
