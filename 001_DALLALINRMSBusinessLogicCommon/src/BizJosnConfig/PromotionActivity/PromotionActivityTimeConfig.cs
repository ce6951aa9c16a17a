/*
 * Describes when a promotion activity may be used: a permanence flag, a daily, weekly or monthly
 * cycle with its chosen days, time-of-day periods and disabled date intervals. CycleStr and
 * RangeTime are computed afresh on each read from the current state, so they follow later changes
 * to Cycle, the day lists or the interval ends.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity;

public class PromotionActivityTimeConfig
{
    /// <summary>
    /// 是否永久有效
    /// </summary>
    public bool IsPermanentlyValid { get; set; }

    /// <summary>
    /// 循环类型  1-每天 2-每周 3-每月
    /// </summary>
    public MemCycleType Cycle { get; set; }

    /// <summary>
    /// 是否全天
    /// </summary>
    public bool IsAllDay { get; set; }

    /// <summary>
    /// 是否法定节假日不可用
    /// </summary>
    public bool IsDisableStatutoryHoliday { get; set; }

    /// <summary>
    /// 每周循环日 1，2，3，对于虚拟的时间字段
    /// </summary>
    public List<int> WeekDays { get; set; } = new();

    /// <summary>
    /// 每月循环日
    /// </summary>
    public List<int> MonthDays { get; set; } = new();

    /// <summary>
    /// 时间段 15:30
    /// </summary>
    public List<ActivityTimePeriod> TimePeriods { get; set; } = new();

    /// <summary>
    /// 不可用日期区间
    /// </summary>
    public List<ActivityDisableDate> DisableDates { get; set; } = new();

    /// <summary>
    /// 循环类型文本描述
    /// </summary>
    public string CycleStr
    {
        get
        {
            string result = string.Empty;
            // Any Cycle value other than the three handled cases falls to default and yields an
            // empty string.
            switch (Cycle)
            {
                case MemCycleType.EveryDay:
                    result = "每天可用";
                    break;
                case MemCycleType.EveryWeek:
                    // Days are joined in list order, unsorted and not de-duplicated: WeekDays [1,
                    // 3] gives 每周星期1、3可用, and an empty list gives 每周星期可用.
                    result = "每周星期" + string.Join("、", WeekDays) + "可用";
                    break;
                case MemCycleType.EveryMonth:
                    // Same pattern as the weekly case: MonthDays [5, 20] gives 每月5、20号可用.
                    result = "每月" + string.Join("、", MonthDays) + "号可用";
                    break;
                default:
                    break;
            }
            return result;
        }
    }

    public class ActivityTimePeriod
    {
        /// <summary>
        /// 开始小时（0-23）
        /// </summary>
        public int BeginHour { get; set; }

        /// <summary>
        /// 开始分钟（0-60）
        /// </summary>
        public int BeginMinute { get; set; }

        /// <summary>
        /// 结束小时（0-23）
        /// </summary>
        public int EndHour { get; set; }

        /// <summary>
        /// 结束分钟（0-60）
        /// </summary>
        public int EndMinute { get; set; }
    }

    public class ActivityDisableDate
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }


        /// <summary>
        /// 时间区间
        /// </summary>
        public List<DateTime> RangeTime
        {
            get
            {
                // A new list is built on each read, so editing it leaves BeginTime and EndTime
                // unchanged.
                List<DateTime> result = new List<DateTime>();
                // An unset DateTime equals DateTime.MinValue, so if either end is missing the list
                // stays empty instead of holding half an interval; the order of the two ends is
                // not checked.
                if (BeginTime > DateTime.MinValue && EndTime > DateTime.MinValue)
                {
                    result.Add(BeginTime);
                    result.Add(EndTime);
                }

                return result;
            }
        }
    }
}
