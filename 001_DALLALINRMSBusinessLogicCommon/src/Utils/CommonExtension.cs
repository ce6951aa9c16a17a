/*
 * Internal extension helpers for strings, byte lists and sequences, and for turning durations and
 * decimals into display text. Split relies on IsNullOrEmpty for its empty check; the other helpers
 * stand alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.Utils;

internal static class CommonExtension
{
    public static bool IsNullOrWhiteSpace(this string? obj)
    {
        return string.IsNullOrWhiteSpace(obj);
    }


    public static bool ByteMatch(this List<byte> bytes, byte[]? match)
    {
        if (bytes == null || match == null)
        {
            return false;
        }

        if (bytes.Count < match.Length)
        {
            return false;
        }

        // Compares only the tail: bytes [1,2,3,4] with match [3,4] gives true. An empty match on a
        // non-null list also gives true, since both tails are empty.
        return bytes.TakeLast(match.Length).SequenceEqual(match);
    }


    /// <summary>
    /// 返回数据是否为空
    /// </summary>
    /// <param name="strList"></param>
    /// <returns></returns>
    public static bool IsNullOrEmpty<T>(this IEnumerable<T>? strList)
    {
        // Count() walks the whole sequence when it is not a collection, so a lazy query is
        // enumerated here.
        return strList == null || strList.Count() == 0;
    }



    /// <summary>
    /// Join
    /// </summary>
    /// <param name="strList"></param>
    /// <param name="spliter"></param>
    /// <returns></returns>
    public static string Join<T>(this IEnumerable<T> strList, string spliter = "")
    {
        return string.Join(spliter, strList);
    }



    /// <summary>
    /// Cuts the list into chunks of count items, in order: 25 items with count 10 give 10, 10 and
    /// 5. A null list gives an empty result; count 0 throws DivideByZeroException at the modulo.
    /// </summary>
    public static List<List<T>> Split<T>(this List<T> strList, int count = 10)
    {
        if (strList.IsNullOrEmpty())
        {
            return new List<List<T>>();
        }


        List<List<T>> list = new List<List<T>>();
        List<T> chunk = new List<T>();

        for (int i = 0; i < strList.Count; i++)
        {
            chunk.Add(strList[i]);

            if ((i + 1) % count == 0)
            {
                list.Add(chunk);
                chunk = new List<T>();
            }

            // This check runs after the full-chunk check. With 20 items and count 10, the last
            // chunk is already added and reset to empty, so no empty trailing chunk is appended.
            if (i == strList.Count - 1 && !chunk.IsNullOrEmpty())
            {
                list.Add(chunk);
            }
        }

        return list;
    }


    /// <summary>
    /// 秒数转换为 X小时X分钟
    /// </summary>
    /// <param name="seconds"></param>
    /// <param name="showZero"></param>
    /// <returns></returns>
    public static string SecondsToTimeString(this int seconds, bool showZero = true)
    {
        int hours = seconds / 3600;
        // Leftover seconds are dropped: 3725 gives 1小时2分钟. Inputs under 60, including negative
        // ones, add nothing, so the result is 0分钟 or empty depending on showZero.
        int minutes = seconds % 3600 / 60;
        string result = "";
        if (hours > 0)
        {
            result += $"{hours}小时";
        }

        if (minutes > 0)
        {
            result += $"{minutes}分钟";
        }

        if (string.IsNullOrWhiteSpace(result) && showZero)
        {
            result = "0分钟";
        }

        return result;
    }


    /// <summary>
    /// 分钟数转换为 X天X小时X分钟
    /// </summary>
    /// <param name="minutes"></param>
    /// <param name="showZero"></param>
    /// <returns></returns>
    public static string MinutesToTimeString(this int minutes, bool showZero = true)
    {
        int days = minutes / 60 / 24;
        // 1530 minutes give 1天1小时30分钟; any zero part is left out.
        int hours = minutes / 60 % 24;
        int restMinutes = minutes % 60;
        string result = "";
        if (days > 0)
        {
            result += $"{days}天";
        }

        if (hours > 0)
        {
            result += $"{hours}小时";
        }

        if (restMinutes > 0)
        {
            result += $"{restMinutes}分钟";
        }

        if (string.IsNullOrWhiteSpace(result) && showZero)
        {
            result = "0分钟";
        }

        return result;
    }


    /// <summary>
    /// 去掉多余小数位
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string ToNumberString(this decimal value)
    {
        // Keeps at most four decimals and rounds beyond that: 12.50 gives 12.5.
        return value.ToString("0.####");
    }


    /// <summary>
    /// 去掉多余小数位,为0则返回空
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string ToNumberStringOrEmpty(this decimal value)
    {
        // Only an exact zero gives empty; 0.00001 passes this check and formats to 0.
        if (value == decimal.Zero)
        {
            return "";
        }

        return value.ToString("0.####");
    }
}
