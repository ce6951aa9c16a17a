/*
 * Supplies the time-range choices for order queries: a fixed list of OrderQueryTimeType values to
 * offer in a selector, and an extension method that maps each value to its Chinese label.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 订单查询时间维度选择枚举类型
    /// </summary>
    public static class OrderQueryTimeTypes
    {
        /// <summary>
        /// 显示列表
        /// </summary>
        /// <returns></returns>
        public static List<OrderQueryTimeType> GetShowSelectList()
        {
            // Only five values are offered, in this order. ThisWeek, NextWeek and TwoWeeks have
            // labels in GetRemark but are never listed. A new list is built on every call, so
            // callers may change it freely.
            return new List<OrderQueryTimeType>
            {
                OrderQueryTimeType.Today,
                OrderQueryTimeType.Tomorrow,
                OrderQueryTimeType.Next7Days,
                OrderQueryTimeType.In1Month,
                OrderQueryTimeType.In3Month
            };
        }

        /// <summary>
        /// 获取备注信息
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetRemark(this OrderQueryTimeType type)
        {
            var ret = string.Empty;
            // Any value without a case, including one not defined in the enum, returns the empty
            // string.
            switch (type)
            {
                case OrderQueryTimeType.Today:
                    ret = "今天";
                    break;
                case OrderQueryTimeType.Tomorrow:
                    ret = "明天";
                    break;
                case OrderQueryTimeType.ThisWeek:
                    ret = "本周";
                    break;
                case OrderQueryTimeType.NextWeek:
                    ret = "下周";
                    break;
                case OrderQueryTimeType.TwoWeeks:
                    ret = "两周内";
                    break;
                case OrderQueryTimeType.Next7Days:
                    ret = "最近7天";
                    break;
                case OrderQueryTimeType.In1Month:
                    ret = "一个月内";
                    break;
                case OrderQueryTimeType.In3Month:
                    ret = "三个月内";
                    break;
            }

            return ret;
        }
    }
}
