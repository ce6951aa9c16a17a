/*
 * Static date helpers for parsing, Unix-second conversion, setting the Windows clock through
 * Kernel32, and building Chinese lunar-calendar text. GetChinaDate and GetChinaMonthAndDay
 * assemble their text from GetChinaYear, GetChinaMonth and GetChinaDay. They then append the solar
 * term, the Gregorian holiday and the lunar holiday, in that order. All lunar methods share one
 * ChineseLunisolarCalendar instance and two holiday tables that the static constructor fills. The
 * tables are keyed by zero-padded month-and-day strings and are only read afterwards.
 */
using System;
using System.Collections;
using System.Globalization;

namespace DALLALIN.RMS.BusinessLogicCommon
{

    public static class DateTimeCoreUtil
    {
        /// <summary>
        /// SystemTime is a class, so it is marshalled by pointer and Kernel32 fills its fields in
        /// place without a ref parameter.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        public static extern void GetLocalTime(SystemTime st);

        /// <summary>
        /// This extern overload takes a SystemTime. The public SetLocalTime(DateTime) below shares
        /// its name and calls it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]

        public static extern void SetLocalTime(SystemTime st);

         //转化中文星期名称
        private static readonly string[] weekenDayNames = new string[] { "星期天", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };

        //中文农历
        private static System.Globalization.ChineseLunisolarCalendar china = new ChineseLunisolarCalendar();

        //公历节日
        private static Hashtable gHoliday = new Hashtable();

        //农历节日
        private static Hashtable nHoliday = new Hashtable();

        //24节气
        private static string[] JQ = new string[]{"小寒", "大寒","立春","雨水", "惊蛰", "春分", "清明", "谷雨",
            "立夏", "小满", "芒种", "夏至", "小暑", "大暑", "立秋", "处暑", "白露", "秋分", "寒露", "霜降",
            "立冬", "小雪","大雪", "冬至"};

        //公历中国24节气对应每年天数
        private static int[] JQData = new int []{
            0 ,  21208 ,  43467 ,  63836 ,  85337 ,  107014 ,  
            128867 ,  150921 ,  173149 ,  195551 ,  218072 ,  
            240693 ,  263343 ,  285989 ,  308563 ,  331033 ,  
            353350 ,  375494 ,  397447 ,  419210 ,  440795 ,  
            462224 ,  483532 ,  504758
        };
        
        /// <summary>
        /// Runs once before first use of the class. Keys must be four-digit month-day strings such
        /// as "0501", because GetHoliday and GetChinaHoliday build lookups in that form.
        /// Hashtable.Add throws on a duplicate key, which would fail the type initializer and make
        /// every member of this class unusable.
        /// </summary>
        static DateTimeCoreUtil()
        {
            //=== 国历节日 === 
            gHoliday.Add("0101", "元旦");
            gHoliday.Add("0214", "情人节");
            gHoliday.Add("0305", "雷锋日");
            gHoliday.Add("0308", "妇女节");
            gHoliday.Add("0312", "植树节");
            gHoliday.Add("0315", "消费者权益日");
            gHoliday.Add("0401", "愚人节");
            gHoliday.Add("0501", "劳动节");
            gHoliday.Add("0504", "青年节");
            gHoliday.Add("0601", "儿童节");
            gHoliday.Add("0618", "父亲节");
            gHoliday.Add("0701", "建党节");
            gHoliday.Add("0801", "建军节");
            gHoliday.Add("0910", "教师节");
            gHoliday.Add("1001", "国庆节");
            gHoliday.Add("1224", "平安夜");
            gHoliday.Add("1225", "圣诞节");

            //=== 农历节日 === 
            nHoliday.Add("0101", "春节");
            nHoliday.Add("0115", "元宵节");
            nHoliday.Add("0505", "端午节");
            nHoliday.Add("0815", "中秋节");
            nHoliday.Add("0909", "重阳节");
            nHoliday.Add("1208", "腊八节");
            
        }

        /// <summary>
        /// 时间转换当timeStr为空或者非法时返回null
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime? ToDateTimeOrDefault(string value)
        {
            // TryParse uses the current culture and returns false rather than throwing for null or
            // unparseable text, so such input yields null.
            try
            {
                DateTime dt = new DateTime();
                if (DateTime.TryParse(value, out dt))
                {
                    return dt;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Same parse as ToDateTimeOrDefault, reporting only whether it succeeded.
        /// </summary>
        public static bool IsDateTime(string value)
        {
            try
            {
                DateTime dt = new DateTime();
                if (DateTime.TryParse(value, out dt))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the current clock first so that day-of-week and milliseconds keep their current
        /// values. It then overwrites year through second from date and writes the result back
        /// through Kernel32. Only Windows provides these entry points.
        /// </summary>
        public static void SetLocalTime(DateTime date)
        {
            SystemTime pDestime = new SystemTime();
            GetLocalTime(pDestime);
            pDestime.vYear = Convert.ToUInt16(date.Year);
            pDestime.vMonth = Convert.ToUInt16(date.Month);
            pDestime.vDay = Convert.ToUInt16(date.Day);
            pDestime.vHour = Convert.ToUInt16(date.Hour);
            pDestime.vMinute = Convert.ToUInt16(date.Minute);
            pDestime.vSecond = Convert.ToUInt16(date.Second);

            SetLocalTime(pDestime);
        }

        /// <summary>
        /// DateTime subtraction ignores Kind, so a local time is counted as if it were UTC. The
        /// cast truncates toward zero: 1.9 s after the epoch gives 1, and earlier dates give
        /// negative values.
        /// </summary>
        public static long GetTimeStamp(DateTime dateTime)
        {
            return (long) (dateTime - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
        }


        /// <summary>
        /// Converts the UTC epoch to local time before adding, so the result is local. In a UTC+8
        /// zone, 0 gives 08:00 on the epoch day.
        /// </summary>
        public static DateTime GetDateTime(long second)
        {
            DateTime startTime = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), TimeZoneInfo.Local); // 当地时区
            return startTime.AddSeconds(second);
        }

        /// <summary>
        /// Adds seconds to an unspecified-kind epoch with no zone conversion, so it reverses
        /// GetTimeStamp to the second.
        /// </summary>
        public static DateTime GetDateTimeForLocal(long second)
        {
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
            return startTime.AddSeconds(second);
        }

        /// <summary>
        /// Same text as GetChinaDate without the year part.
        /// </summary>
        public static  string GetChinaMonthAndDay(DateTime dt)
        {
            // The lunisolar calendar supports only a fixed range, and its methods throw outside
            // it. Checking here gives a message that states the allowed range.
            if (dt > china.MaxSupportedDateTime || dt < china.MinSupportedDateTime)
            {
                throw new Exception(string.Format("日期超出范围！必须在{0}到{1}之间！", china.MinSupportedDateTime.ToString("yyyy-MM-dd"),
                    china.MaxSupportedDateTime.ToString("yyyy-MM-dd")));
            }

            // Suffixes are appended in a fixed order: the solar term in parentheses, then the
            // Gregorian holiday, then the lunar holiday, each separated by a space.
            string strDateTime = GetChinaMonth(dt) + GetChinaDay(dt);

            //节气
            string jieQi = GetSolarTerm(dt);
            if (jieQi != "")
                strDateTime += " (" + jieQi + ")";

            //公历节日
            string holiday = GetHoliday(dt);
            if (holiday != "")
                strDateTime += " " + holiday;

            //农历节日
            string nHoliday = GetChinaHoliday(dt);
            if (nHoliday != "")
                strDateTime += " " + nHoliday;

            return strDateTime;
        }

        public static string GetChinaDate(DateTime dt)
        {
            if (dt > china.MaxSupportedDateTime || dt < china.MinSupportedDateTime)
            {
                throw new Exception(string.Format("日期超出范围！必须在{0}到{1}之间！", china.MinSupportedDateTime.ToString("yyyy-MM-dd"),
                    china.MaxSupportedDateTime.ToString("yyyy-MM-dd")));
            }

            // The format is the year label, a space, then month and day, followed by the same
            // suffixes as GetChinaMonthAndDay.
            string strDateTime = string.Format("{0} {1}{2}", GetChinaYear(dt), GetChinaMonth(dt),
                GetChinaDay(dt));

            //节气
            string jieQi = GetSolarTerm(dt);
            if (jieQi != "")
                strDateTime += " (" + jieQi + ")";

            //公历节日
            string holiday = GetHoliday(dt);
            if (holiday != "")
                strDateTime += " " + holiday;

            //农历节日
            string nHoliday = GetChinaHoliday(dt);
            if (nHoliday != "")
                strDateTime += " " + nHoliday;

            return strDateTime;
        }

        public static string GetChinaYear(DateTime dt)
        {
            // The sexagenary year is a 1–60 cycle position, from which the stem (1–10) and branch
            // (1–12) are derived.
            int gzYear = china.GetSexagenaryYear(dt);

            // Each lookup string starts with a padding space because stem and branch are 1-based.
            // For example, cycle position 1 gives stem 1 "甲", branch 1 "子" and animal "鼠", so the
            // text is "[鼠]甲子" followed by the lunar year number.
            string tiangan = " 甲乙丙丁戊己庚辛壬癸";
            string dizhi = " 子丑寅卯辰巳午未申酉戌亥";
            string animalsYear = " 鼠牛虎兔龙蛇马羊猴鸡狗猪";

            int year = china.GetYear(dt);
            int tg = china.GetCelestialStem(gzYear);//干
            int dz = china.GetTerrestrialBranch(gzYear);//支

            return string.Format("[{1}]{2}{3}{0}", year, animalsYear[dz], tiangan[tg],
                dizhi[dz]);
        }
       
        public static string GetChinaMonth(DateTime dt)
        {
            int year = china.GetYear(dt);
            int month = china.GetMonth(dt);
            // In a leap year GetMonth counts 1–13 with the leap month as its own month.
            // GetLeapMonth returns that month's position, or 0 if there is none.
            int leapMonth = china.GetLeapMonth(year);
            bool isLeapMonth = (month == leapMonth);
            // Months at or after the leap position shift back by one to get their name. With leap
            // position 7, month 6 is 六月, month 7 is 闰六月 and month 8 is 七月.
            if (leapMonth != 0 && month >= leapMonth)
                month--;

            string monthStr = "正二三四五六七八九十";

            string strMonth = isLeapMonth ? "闰" : "";
            // Months 1–10 come from the lookup string, 11 is "十一", and 12 is "腊".
            if (month <= 10)
                strMonth += monthStr.Substring(month - 1, 1);
            else if (month == 11)
                strMonth += "十一";
            else
                strMonth += "腊";

            return strMonth + "月";
        }

        public static string GetChinaDay(DateTime dt)
        {
            int day = china.GetDayOfMonth(dt);
            string strs = "初十廿三";
            string nums = "一二三四五六七八九十";
            string strDay;
            // Days 20 and 30 are special-cased because the formula below would give "十十" and "廿十".
            if (day == 20)
                strDay = "二十";
            else if (day == 30)
                strDay = "三十";
            else
            {
                // The prefix index is (day-1)/10 and the digit index is (day-1)%10. Day 15 gives
                // prefix "十" and digit "五", so "十五"; day 10 gives "初十".
                strDay = strs.Substring((day - 1) / 10, 1);
                strDay += nums.Substring((day - 1) % 10, 1);
            }

            return strDay;
        }

        public static string GetSolarTerm(DateTime dt)
        {
            // The base instant is the 小寒 reference named in the comment below. Each term's time is
            // a minute offset from it.
            DateTime dtJQBase = new DateTime(1900, 1, 6, 2, 5, 0);
            double baseTimeJQ;
            DateTime curJQTime;

            int year = dt.Year;

            string strJieQi = "";
            //每年的24节气时间
            // 以1900年1月6日2点5分为小寒，按公历中国24节气对应每年天数推算
            for (int i = 1; i <= 24; i++)
            {
                // The offset is a fixed minute count per year since 1900 plus the term's JQData
                // entry, which is also added as minutes. Years before 1900 give negative offsets.
                baseTimeJQ = 525948.76 * (year - 1900) + JQData[i - 1];
                curJQTime = dtJQBase.AddMinutes(baseTimeJQ);
                // Only day-of-year is compared, so dt's time of day does not matter. A day on
                // which no term falls returns an empty string.
                if (curJQTime.DayOfYear == dt.DayOfYear)
                    strJieQi = JQ[i - 1];
            }

            return strJieQi;
        }

        public static string GetHoliday(DateTime dt)
        {
            string strHoliday = "";
            // Builds the same "MMDD" key as the constructor, for example May 1 becomes "0501".
            // Hashtable returns null for a missing key, which leaves the result empty.
            object value = gHoliday[dt.Month.ToString("00") + dt.Day.ToString("00")];
            if (value != null)
                strHoliday = value.ToString();

            return strHoliday;
        }

        public static string GetChinaHoliday(DateTime dt)
        {
            string strHoliday = "";

            int year = china.GetYear(dt);
            int month = china.GetMonth(dt);
            int leapMonth = china.GetLeapMonth(year);
            int day = china.GetDayOfMonth(dt);

            //年三十
            if (china.GetDayOfYear(dt) == china.GetDaysInYear(year))
                strHoliday = "除夕";
            else
            {
                // Days inside the leap month never get a lunar holiday. Other months are
                // renumbered past the leap month, as in GetChinaMonth, before the lookup. With
                // leap position 5, position 10 day 9 becomes "0909".
                if (leapMonth != month)
                {
                    if (leapMonth != 0 && month >= leapMonth)
                        month--;

                    object value = nHoliday[month.ToString("00") + day.ToString("00")];
                    if (value != null)
                    {
                        if (strHoliday == "")
                            strHoliday = value.ToString();
                        else
                            strHoliday += " " + value.ToString();
                    }
                }
            }

            return strHoliday;
        }

        /// <summary>
        /// 农历转公历
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static DateTime ToGregorianCalendar(DateTime dt)
        {
            // Reads dt's year, month and day as lunar values and returns the Gregorian date at
            // midnight, ignoring dt's time. ToDateTime throws if the day does not exist in that
            // lunar month.
            DateTime datetime = dt;

            System.Globalization.ChineseLunisolarCalendar ChineseLunisolarCalendar = new System.Globalization.ChineseLunisolarCalendar();
            int year = dt.Year;
            int month = dt.Month;
            int day = dt.Day;

            // IsLeapMonth checks position month of the lunar year. If that position is the leap
            // month, position month-1 is converted instead. With leap position 7, input month 7
            // converts position 6.
            if (ChineseLunisolarCalendar.IsLeapMonth(year, month))
            {
                datetime = ChineseLunisolarCalendar.ToDateTime(year, month - 1, day, 0, 0, 0, 0);
            }
            else
            {
                datetime = ChineseLunisolarCalendar.ToDateTime(year, month, day, 0, 0, 0, 0);
            }

            return datetime;
        }


        /// <summary>
        /// 计算两个时间戳的差值，自定义小时，分钟，秒
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="type">0 返回小时分钟秒格式的字符串，1，小时，2，分钟，3，秒</param>
        /// <returns></returns>
        public static string GetTimeDifferenceFormatted(DateTime startTime, DateTime endTime, int type=0)
        {
            // 计算时间差
            TimeSpan timeDifference = endTime - startTime;

            // 判断时间正负
            string sign = timeDifference.TotalSeconds < 0 ? "-" : "";

            // The sign comes once from the total and every part is printed as an absolute value,
            // so minus 1 h 30 min prints "-1小时30分". Hours are truncated from TotalHours, so whole
            // days roll into hours (26 h prints "26小时"). Minutes and seconds come from their 0–59
            // components, zero parts are dropped, and sub-second parts are lost.
            string hourStr = Math.Abs((int)timeDifference.TotalHours) > 0 ? $"{Math.Abs((int)timeDifference.TotalHours)}小时" : "";

            string minStr = Math.Abs(timeDifference.Minutes) > 0 ? $"{Math.Abs(timeDifference.Minutes)}分" : "";
            string secStr = Math.Abs(timeDifference.Seconds) > 0 ? $"{Math.Abs(timeDifference.Seconds)}秒" : "";

            string ret;
            // 格式化时间差
            switch (type)
            {
                // Types 1–3 print one truncated total. For example, 90 s with type 2 gives "1分".
                case 1:
                    ret = $"{sign}{Math.Abs((int)(timeDifference.TotalHours))}小时";
                    break;
                case 2:
                    ret = $"{sign}{Math.Abs((int)(timeDifference.TotalMinutes))}分";
                    break;
                case 3:
                    ret = $"{sign}{Math.Abs((int)(timeDifference.TotalSeconds))}秒";
                    break;
                // Any type other than 1–3 uses the combined form. A zero difference then returns
                // an empty string.
                default:
                    ret = sign + hourStr + minStr+ secStr;
                    break;
            }

            return ret;
        }

        public static bool IsDefaultDateTime(this DateTime dateTime)
        {
            // Only exact DateTime.MinValue or midnight of 1900-1-1 count as unset. A 1900-1-1
            // value with a time part does not.
            return dateTime == DateTime.MinValue || dateTime == new DateTime(1900, 1, 1);
        }
        /// <summary>
        /// Eight ushort fields in the Win32 SYSTEMTIME order. Reordering or retyping them would
        /// make the Kernel32 calls read and write the wrong fields.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class SystemTime
        {
            public ushort vYear;
            public ushort vMonth;
            public ushort vDayOfWeek;
            public ushort vDay;
            public ushort vHour;
            public ushort vMinute;
            public ushort vSecond;
            public ushort vMilliseconds;
        }
    }
}
