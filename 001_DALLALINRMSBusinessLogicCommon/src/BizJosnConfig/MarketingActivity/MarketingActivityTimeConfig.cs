/*
 * Holds when a marketing activity may be used: permanent validity, a repeat cycle with weekdays or
 * month days, daily time windows, and blocked date ranges. Time windows are stored as separate
 * hour and minute numbers, and each blocked range can hand back its two bounds as a list.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using System;
using System.Collections.Generic;
namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MarketingActivity
{
    public class MarketingActivityTimeConfig
    {
        /// <summary>
        /// 是否永久有效
        /// </summary>
        public bool IsPermanentlyValid { get; set; }
        /// <summary>
        /// 使用时间周期
        /// </summary>
        public MemCycleType Cycle { get; set; }
        /// <summary>
        /// 是否全天有效
        /// </summary>
        public bool IsAllDay { get; set; }
        /// <summary>
        /// 排除法定节假日
        /// </summary>
        public bool IsDisableStatutoryHoliday { get; set; }
        /// <summary>
        /// 周~周日 1-周日 7-周六
        /// </summary>
        public List<int> WeekDays { get; set; } = [];
        /// <summary>
        /// 周期赠送-月几号
        /// </summary>
        public List<int> MonthDays { get; set; } = [];
        /// <summary>
        /// 使用时间段
        /// </summary>
        public List<ActivityTimePeriod> TimePeriods { get; set; } = [];
        /// <summary>
        /// 不可使用日期
        /// </summary>
        public List<ActivityDisableDate> DisableDates { get; set; } = [];

        /// <summary>
        /// 补充说明:活动使用时间段
        /// </summary>
        public class ActivityTimePeriod
        {
            /// <summary>
            /// Hour and minute are plain ints with no range check in this class, so values such as
            /// 24 or 60 are kept as given.
            /// </summary>
            public int BeginHour { get; set; }
            public int BeginMinute { get; set; }
            public int EndHour { get; set; }
            public int EndMinute { get; set; }
        }
        /// <summary>
        /// 补充时间 不可使用的日期
        /// </summary>
        public class ActivityDisableDate
        {
            /// <summary>
            /// An unset DateTime defaults to DateTime.MinValue, which RangeTime takes to mean the
            /// bound is missing.
            /// </summary>
            public DateTime BeginTime { get; set; }
            public DateTime EndTime { get; set; }
            /// <summary>
            /// 获取时间范围：返回 [开始时间, 结束时间]
            /// </summary>
            /// <returns>时间范围列表</returns>
            public List<DateTime> RangeTime
            {
                get
                {
                    // A new list is built on every read, so changing the returned list does not
                    // change BeginTime or EndTime.
                    var timeRanges = new List<DateTime>();

                    // 如果开始时间和结束时间都有效，则返回时间范围
                    if (BeginTime > DateTime.MinValue && EndTime > DateTime.MinValue)
                    {
                        // Begin is added before End, so index 0 is the start and index 1 is the
                        // end.
                        timeRanges.Add(BeginTime);
                        timeRanges.Add(EndTime);
                    }

                    // If either bound is still DateTime.MinValue the list is empty; otherwise it
                    // holds exactly two items.
                    return timeRanges;
                }
            }
        }
    }
}
