/*
 * Request kinds: ordinary 0, the default, or add-on ingredient 1.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum RomRequestType
{
    [Description("普通做法")]
    CommonRequest=0,
    [Description("加料做法")]
    FeedingRequest=1,
}
