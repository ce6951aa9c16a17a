/*
 * Extension methods that convert any object to a number, bool or DateTime by forwarding to
 * TryConvertUtil, which supplies the fallback value when conversion fails.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 类型转换扩展，转换失败时返回默认值（同 TryConvertUtil）
    /// </summary>
    public static class ObjectExpand
    {
        public static int ToInt(this object value, int defaultValue = 0)
        {
            return TryConvertUtil.ToInt(value, defaultValue);
        }

        /// <summary>
        /// Makes the same call as ToInt, so the two are interchangeable.
        /// </summary>
        public static int TryToInt(this object value, int defaultValue = 0)
        {
            return TryConvertUtil.ToInt(value, defaultValue);
        }

        public static long ToLong(this object value, long defaultValue = 0)
        {
            return TryConvertUtil.ToLong(value, defaultValue);
        }

        /// <summary>
        /// 转为长整型（订单号等），转换失败返回默认值
        /// </summary>
        public static long ToBigInt(this object value, long defaultValue = 0)
        {
            return TryConvertUtil.ToBigInt(value, defaultValue);
        }

        public static decimal ToDecimal(this object value, decimal defaultValue = 0M)
        {
            return TryConvertUtil.ToDecimal(value, defaultValue);
        }

        public static float ToFloat(this object value, float defaultValue = 0F)
        {
            // Converts through double and then narrows. The default widens exactly, and a double
            // result beyond float range becomes infinity when cast.
            return (float)TryConvertUtil.ToDouble(value, defaultValue);
        }

        public static bool ToBool(this object value, bool defaultValue = false)
        {
            return TryConvertUtil.ToBool(value, defaultValue);
        }

        public static DateTime ToDateTime(this object value)
        {
            // With no default argument, the fallback is whatever the one-argument
            // TryConvertUtil.ToDateTime returns.
            return TryConvertUtil.ToDateTime(value);
        }

        public static DateTime ToDateTime(this object value, DateTime defaultValue)
        {
            return TryConvertUtil.ToDateTime(value, defaultValue);
        }
    }
}
