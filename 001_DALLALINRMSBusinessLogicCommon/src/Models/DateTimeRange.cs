/*
 * Simple time containers. DateTimeRange covers full date-times and derives a duration and a
 * two-element list from them. TimeRange covers times of day as TimeSpan, and TimePeriod covers
 * them as separate hour and minute integers.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Models;

public class DateTimeRange
{
    public DateTime BeginTime { get; set; } // 开始时间

    public DateTime EndTime { get; set; } // 结束时间

    /// <summary>
    /// 时长（秒）
    /// </summary>
    public double Duration => (EndTime - BeginTime).TotalSeconds;

    /// <summary>
    /// 返回时间区间
    /// </summary>
    public List<DateTime> RangeTime
    {
        get
        {
            var list = new List<DateTime>();
            // The list holds both times only when both are later than DateTime.MinValue. Otherwise
            // it is empty, never holding a single element.
            if (BeginTime > DateTime.MinValue && EndTime > DateTime.MinValue)
            {
                list.Add(BeginTime);
                list.Add(EndTime);
            }

            return list;
        }
    }
}

public class TimeRange
{
    public TimeSpan BeginTime { get; set; } // 开始时间

    public TimeSpan EndTime { get; set; } // 结束时间
}

public class TimePeriod
{
    public int BeginHour { get; set; }

    public int BeginMinute { get; set; }

    public int EndHour { get; set; }

    public int EndMinute { get; set; }
}
