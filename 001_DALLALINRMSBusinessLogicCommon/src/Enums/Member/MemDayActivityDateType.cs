/*
 * Member-day date setting: repeats every week (1) or every month (2).
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 会员日设置-日期类型
    /// </summary>
    public enum MemDayActivityDateType
    {
        EveryWeek = 1,

        EveryMonth = 2
    }
}
