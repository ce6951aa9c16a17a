/*
 * Converts between Unix seconds and local DateTime through DateTimeOffset, maps comma-separated
 * weekday numbers to Chinese day names, and sets the Windows clock through the kernel32
 * SetLocalTime call. The helpers share no state apart from the fixed name table, which is indexed
 * with 0 as Sunday.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 时间工具：Unix时间戳（秒）转换、星期名称、设置本机时间
    /// </summary>
    public static class DateTimeUtil
    {
        private static readonly string[] WeekDayNames = { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };

        /// <summary>
        /// Unix时间戳（秒）转本地时间
        /// </summary>
        public static DateTime GetDateTime(long timeStamp)
        {
            // The stamp is read as UTC, and LocalDateTime applies this machine's time zone, so the
            // same stamp shows different clock times on machines set to different zones.
            return DateTimeOffset.FromUnixTimeSeconds(timeStamp).LocalDateTime;
        }

        /// <summary>
        /// 本地时间转Unix时间戳（秒）
        /// </summary>
        public static long GetTimeStamp(DateTime time)
        {
            // A time whose Kind is Unspecified is treated as local, the same as Local, while a Utc
            // time gets offset zero.
            return new DateTimeOffset(time).ToUnixTimeSeconds();
        }

        /// <summary>
        /// 星期编号（0周日，1周一…，可逗号分隔多个）对应的名称
        /// </summary>
        public static List<string> GetWeekenDayNames(string weekDays)
        {
            // Example: "1, 3,x,9" gives 周一, 周三, x, 9. Numbers outside 0-6 and non-numbers are
            // passed through trimmed, and null or empty input gives an empty list.
            return (weekDays ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(d => int.TryParse(d.Trim(), out int day) && day >= 0 && day < 7 ? WeekDayNames[day] : d.Trim())
                .ToList();
        }

        /// <summary>
        /// The field order and sizes follow the Win32 SYSTEMTIME layout, so the struct must stay
        /// sequential with exactly these eight ushort fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SystemTime
        {
            public ushort Year;
            public ushort Month;
            public ushort DayOfWeek;
            public ushort Day;
            public ushort Hour;
            public ushort Minute;
            public ushort Second;
            public ushort Milliseconds;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetLocalTime(ref SystemTime time);

        /// <summary>
        /// 设置本机时间（需要权限，失败时抛出异常）
        /// </summary>
        public static void SetLocalTime(DateTime time)
        {
            // Every DateTime part fits in a ushort, and DayOfWeek uses the same 0-is-Sunday
            // numbering as SYSTEMTIME.
            var st = new SystemTime
            {
                Year = (ushort)time.Year,
                Month = (ushort)time.Month,
                DayOfWeek = (ushort)time.DayOfWeek,
                Day = (ushort)time.Day,
                Hour = (ushort)time.Hour,
                Minute = (ushort)time.Minute,
                Second = (ushort)time.Second,
                Milliseconds = (ushort)time.Millisecond
            };
            if (!SetLocalTime(ref st))
            {
                // GetLastWin32Error gives a meaningful code only because the import declares
                // SetLastError = true.
                throw new InvalidOperationException("设置本机时间失败，错误码：" + Marshal.GetLastWin32Error());
            }
        }
    }
}
