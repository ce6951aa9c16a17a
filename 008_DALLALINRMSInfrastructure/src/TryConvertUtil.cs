/*
 * Converts loosely typed values, such as database fields or text, into numbers, booleans, dates,
 * strings and colors without throwing. Every numeric, boolean and date method first passes the
 * value through IsEmpty, so null, DBNull and blank text give the default. Numeric strings are
 * parsed with the invariant culture, other objects go through Convert, and an exception falls back
 * to the default. The one-argument overloads forward with 0, false, DateTime.MinValue or an empty
 * string as the default.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 类型转换，转换失败（含 null、DBNull）时返回默认值而不抛出异常
    /// </summary>
    public static class TryConvertUtil
    {
        private static bool IsEmpty(object value)
        {
            // Blank text counts as empty here, unlike in ToString below, which treats only null
            // and DBNull as missing.
            return value == null || value == DBNull.Value || (value is string && string.IsNullOrWhiteSpace((string)value));
        }

        #region 整数
        public static int ToInt(object value)
        {
            return ToInt(value, 0);
        }

        public static int ToInt(object value, int defaultValue)
        {
            if (IsEmpty(value))
            {
                return defaultValue;
            }
            try
            {
                if (value is string)
                {
                    string text = ((string)value).Trim();
                    int result;
                    // Integer text is tried first. Otherwise decimal parsing also accepts
                    // thousands separators and fractions, and the result is truncated toward zero:
                    // "1,234" gives 1234, "12.9" gives 12 and "-3.7" gives -3.
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                    {
                        return result;
                    }
                    decimal number;
                    if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                    {
                        // Text outside the int range, such as "3000000000", parses as a decimal
                        // but makes Convert.ToInt32 throw, so the catch returns the default.
                        return Convert.ToInt32(decimal.Truncate(number));
                    }
                    return defaultValue;
                }
                if (value is Enum)
                {
                    return Convert.ToInt32(value);
                }
                // Non-string numbers are rounded, not truncated: Convert.ToInt32 rounds halves to
                // even, so 12.5 gives 12 and 13.5 gives 14.
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        public static uint ToUInt(object value)
        {
            if (IsEmpty(value))
            {
                return 0;
            }
            try
            {
                // No default can be given here: blank input, negative numbers and text with a
                // fraction such as "12.5" all end as 0.
                return Convert.ToUInt32(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0;
            }
        }

        public static long ToLong(object value)
        {
            return ToLong(value, 0);
        }

        public static long ToLong(object value, long defaultValue)
        {
            if (IsEmpty(value))
            {
                return defaultValue;
            }
            try
            {
                if (value is string)
                {
                    string text = ((string)value).Trim();
                    long result;
                    if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                    {
                        return result;
                    }
                    decimal number;
                    if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                    {
                        // Truncates the same way as ToInt, e.g. "9.99" gives 9. Text beyond the
                        // long range falls to the default through the catch.
                        return Convert.ToInt64(decimal.Truncate(number));
                    }
                    return defaultValue;
                }
                if (value is Enum)
                {
                    return Convert.ToInt64(value);
                }
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        public static long ToInt64(object value, long defaultValue)
        {
            return ToLong(value, defaultValue);
        }

        public static long ToBigInt(object value)
        {
            return ToLong(value, 0);
        }

        public static long ToBigInt(object value, long defaultValue)
        {
            return ToLong(value, defaultValue);
        }
        #endregion

        #region 小数
        public static decimal ToDecimal(object value)
        {
            return ToDecimal(value, 0M);
        }

        public static decimal ToDecimal(object value, decimal defaultValue)
        {
            if (IsEmpty(value))
            {
                return defaultValue;
            }
            try
            {
                if (value is string)
                {
                    decimal result;
                    // Exponents are allowed here along with thousands separators and a sign, so
                    // "1e3" gives 1000.
                    if (decimal.TryParse(((string)value).Trim(), NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result))
                    {
                        return result;
                    }
                    return defaultValue;
                }
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        public static double ToDouble(object value, double defaultValue)
        {
            if (IsEmpty(value))
            {
                return defaultValue;
            }
            try
            {
                if (value is string)
                {
                    double result;
                    // Float plus AllowThousands accepts forms such as "1,234.5" and "-2.5e-3".
                    if (double.TryParse(((string)value).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
                    {
                        return result;
                    }
                    return defaultValue;
                }
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 四舍五入到指定小数位
        /// </summary>
        public static decimal ToRound(decimal value, int decimals)
        {
            // Halves move away from zero: 2.345 rounded to 2 places gives 2.35, and -2.345 gives
            // -2.35.
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }
        #endregion

        #region 布尔
        public static bool ToBool(object value)
        {
            return ToBool(value, false);
        }

        /// <summary>
        /// 支持 true/false 与数字（非 0 为 true）
        /// </summary>
        public static bool ToBool(object value, bool defaultValue)
        {
            if (IsEmpty(value))
            {
                return defaultValue;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            // Values that are not bool are judged by their text, so the int 5 is true and the
            // string "0.0" is false.
            string text = value.ToString().Trim();
            bool result;
            // bool.TryParse ignores case, so "TRUE" and "false" both parse. Text such as "yes"
            // falls through to the number test and then to the default.
            if (bool.TryParse(text, out result))
            {
                return result;
            }
            decimal number;
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return number != 0;
            }
            return defaultValue;
        }
        #endregion

        #region 日期
        public static DateTime ToDateTime(object value)
        {
            return ToDateTime(value, DateTime.MinValue);
        }

        public static DateTime ToDateTime(object value, DateTime defaultValue)
        {
            if (IsEmpty(value))
            {
                return defaultValue;
            }
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime result;
            // Text is parsed with the current culture, unlike in the numeric methods, so the same
            // text can give different dates on machines set to different regions.
            if (DateTime.TryParse(value.ToString(), out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// 长时间格式 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string LongTime(DateTime value)
        {
            return value.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 时分格式 HH:mm
        /// </summary>
        public static string HoursMinuts(DateTime value)
        {
            return value.ToString("HH:mm");
        }
        #endregion

        #region 字符串、颜色
        public static string ToString(object value)
        {
            return ToString(value, string.Empty);
        }

        public static string ToString(object value, string defaultValue)
        {
            if (value == null || value == DBNull.Value)
            {
                return defaultValue;
            }
            // Blank strings come back unchanged here rather than as the default.
            return value.ToString();
        }

        /// <summary>
        /// HTML 颜色（如 #E1DFE0）转为颜色，无法识别时返回 Color.Empty
        /// </summary>
        public static Color ToColor(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Color.Empty;
            }
            try
            {
                // FromHtml accepts forms such as "#E1DFE0" and color names. Text it cannot read
                // throws, and the catch turns that into Color.Empty.
                return ColorTranslator.FromHtml(value.Trim());
            }
            catch
            {
                return Color.Empty;
            }
        }
        #endregion
    }
}
