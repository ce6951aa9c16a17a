/*
 * Formats dates in the Chinese calendar through .NET's ChineseLunisolarCalendar: the sexagenary
 * year, the month and day names, and the Gregorian or lunar festival on a date. GetLunarMonth
 * turns the calendar's month number into the named month and reports the year's leap month, and
 * both GetMonth and the lunar festival lookup rely on it. Festival lookups use month-and-day keys,
 * Gregorian ones for GetHoliday and lunar ones for GetChinaHoliday.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DALLALIN.RMS.WinControls
{
    /// <summary>
    /// 农历日期：干支年、农历月日、公历节日和农历节日
    /// </summary>
    public static class ChineseDate
    {
        private static readonly ChineseLunisolarCalendar _calendar = new ChineseLunisolarCalendar();
        private const string Stems = "甲乙丙丁戊己庚辛壬癸";
        private const string Branches = "子丑寅卯辰巳午未申酉戌亥";
        private static readonly string[] Months = { "正月", "二月", "三月", "四月", "五月", "六月", "七月", "八月", "九月", "十月", "冬月", "腊月" };
        private static readonly string[] DayTens = { "初", "十", "廿", "三" };
        private static readonly string[] DayUnits = { "十", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

        private static readonly Dictionary<string, string> Holidays = new Dictionary<string, string>
        {
            { "0101", "元旦" }, { "0214", "情人节" }, { "0308", "妇女节" }, { "0312", "植树节" }, { "0401", "愚人节" },
            { "0501", "劳动节" }, { "0504", "青年节" }, { "0601", "儿童节" }, { "0701", "建党节" }, { "0801", "建军节" },
            { "0910", "教师节" }, { "1001", "国庆节" }, { "1225", "圣诞节" }
        };

        private static readonly Dictionary<string, string> ChinaHolidays = new Dictionary<string, string>
        {
            { "0101", "春节" }, { "0115", "元宵节" }, { "0505", "端午节" }, { "0707", "七夕" },
            { "0815", "中秋节" }, { "0909", "重阳节" }, { "1208", "腊八节" }
        };

        /// <summary>
        /// 干支年，如 "甲辰年"
        /// </summary>
        public static string GetYear(DateTime date)
        {
            int year = _calendar.GetYear(date);
            int cycle = _calendar.GetSexagenaryYear(date);
            // The cycle year runs from 1 to 60, and its stem and branch are counted from 1, hence
            // the minus one when indexing the strings.
            return string.Format("{0}{1}年", Stems[_calendar.GetCelestialStem(cycle) - 1], Branches[_calendar.GetTerrestrialBranch(cycle) - 1]);
        }

        /// <summary>
        /// 农历月，如 "正月"、"闰四月"
        /// </summary>
        public static string GetMonth(DateTime date)
        {
            int leapMonth;
            int month = GetLunarMonth(date, out leapMonth);
            // Example: in a year whose leap month is calendar month 5, month 5 reads as the leap
            // fourth month and month 6 as the fifth month.
            bool isLeap = leapMonth > 0 && _calendar.GetMonth(date) == leapMonth;
            return (isLeap ? "闰" : string.Empty) + Months[month - 1];
        }

        /// <summary>
        /// 农历日，如 "初一"、"廿三"
        /// </summary>
        public static string GetDay(DateTime date)
        {
            int day = _calendar.GetDayOfMonth(date);
            switch (day)
            {
                case 10:
                    return "初十";
                case 20:
                    return "二十";
                case 30:
                    return "三十";
                default:
                    // Other days join a tens prefix to a units digit, e.g. 23 gives 廿 and 三. The
                    // cases above are needed because this rule would turn 10 into 十十 and 20 into
                    // 廿十.
                    return DayTens[day / 10] + DayUnits[day % 10];
            }
        }

        /// <summary>
        /// 公历节日，没有返回空串
        /// </summary>
        public static string GetHoliday(DateTime date)
        {
            string name;
            // The key is the month, then the day, two digits each; invariant culture keeps it
            // independent of the user's locale, so 1 October gives 1001.
            return Holidays.TryGetValue(date.ToString("MMdd", CultureInfo.InvariantCulture), out name) ? name : string.Empty;
        }

        /// <summary>
        /// 农历节日（含除夕），没有返回空串
        /// </summary>
        public static string GetChinaHoliday(DateTime date)
        {
            // The day before the lunar new year is New Year's Eve, whether the last month has 29 or 30 days.
            if (date.Date < _calendar.MaxSupportedDateTime.Date && GetLunarKey(date.Date.AddDays(1)) == "0101")
            {
                // This line is reached only when the next day is the first day of the first month.
                // The MaxSupportedDateTime check keeps that next-day lookup inside the calendar's
                // range, outside which the calendar throws.
                return "除夕";
            }
            string name;
            return ChinaHolidays.TryGetValue(GetLunarKey(date), out name) ? name : string.Empty;
        }

        private static string GetLunarKey(DateTime date)
        {
            int leapMonth;
            int month = GetLunarMonth(date, out leapMonth);
            // Festivals fall in ordinary months only.
            if (leapMonth > 0 && _calendar.GetMonth(date) == leapMonth)
            {
                // An empty key matches no entry, so for example the 15th of a leap eighth month is
                // not taken as the mid-autumn festival.
                return string.Empty;
            }
            // Month 8, day 15 gives the key 0815.
            return string.Format("{0:00}{1:00}", month, _calendar.GetDayOfMonth(date));
        }

        private static int GetLunarMonth(DateTime date, out int leapMonth)
        {
            // In a leap year the calendar numbers 13 months; months from the leap month on are one
            // higher than their names.
            leapMonth = _calendar.GetLeapMonth(_calendar.GetYear(date));
            int month = _calendar.GetMonth(date);
            return leapMonth > 0 && month >= leapMonth ? month - 1 : month;
        }
    }
}
