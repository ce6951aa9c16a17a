/*
 * Formats the time elapsed since a start time, measured against RMSDateTime.Now, as a
 * day/hour/minute string for display.
 */
using System;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 时间显示
    /// </summary>
    public static class DateTimeDisplayExtensions
    {
        /// <summary>
        /// 从开始时间到现在经过的时长，如“1天2小时5分钟”“25分钟”；未开始（无开始时间或在将来）为空。
        /// </summary>
        public static string GetTimeSpanDisplay(this DateTime beginTime)
        {
            if (beginTime <= Consts.RMS_MinDate)
            {
                return string.Empty;
            }
            TimeSpan elapsed = RMSDateTime.Now - beginTime;
            if (elapsed < TimeSpan.Zero)
            {
                return string.Empty;
            }
            // Partial minutes are truncated; e.g. 1 day 2 h 5 min 40 s gives totalMinutes 1565, so
            // days 1, hours 26 % 24 = 2, minutes 5, producing "1天2小时5分钟".
            int totalMinutes = (int)elapsed.TotalMinutes;
            int days = totalMinutes / 60 / 24;
            int hours = totalMinutes / 60 % 24;
            int minutes = totalMinutes % 60;
            string result = string.Empty;
            if (days > 0)
            {
                result += days + "天";
            }
            if (hours > 0)
            {
                result += hours + "小时";
            }
            // Zero minutes are left out unless nothing else was written, so under one minute shows
            // "0分钟" while exactly two hours shows "2小时".
            if (minutes > 0 || result.Length == 0)
            {
                result += minutes + "分钟";
            }
            return result;
        }
    }
}
