using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform
{
    /// <summary>
    /// 三方券使用规则配置
    /// </summary>
    public class ThirdCouponTemplateUsageRuleConfigModel
    {
        /// <summary>
        /// 三方券适用范围类型
        /// </summary>
        public int ItemScopeType { get; set; }

        /// <summary>
        /// 菜品类型，多规格情况下
        /// [0]默认规格
        /// [1]任意规格
        /// </summary>
        public int ItemType { get; set; }

        /// <summary>
        /// 此团购预约限制类型 设置
        /// 0 无限制
        /// 1 提前预约(预约期间，每天限制购买的数量)
        /// 2 提前当日(购买当天才可以使用)
        /// </summary>
        public int PreOrderLimitType { get; set; }

        
        /// <summary>
        /// 此团购预约限制类型值 设置
        /// 提前预约(预约期间，每天限制购买的数量)几天有效
        /// 提前当日(购买当天才可以使用)几点之前有效
        /// </summary>
        public int PreOrderLimitNum { get; set; }

        /// <summary>
        /// 指定时间内才可以使用 设置
        /// 0 否
        /// 1 是
        /// </summary>
        public int DailyAvailableTimePeriodLimit { get; set; }

        /// <summary>
        ///  每日可使用时间段
        /// </summary>
        public List<TimePeriodModel> DailyAvailableTimePeriods { get; set; }

        /// <summary>
        /// 不可使用的星期几 设置
        /// false: 未开启，真: 开启
        /// </summary>
        public bool IsUnavailableWeekDays { get; set; }

        /// <summary>
        /// 不可使用的星期几值 设置
        /// </summary>
        public List<int> UnavailableWeekDays { get; set; }

        /// <summary>
        /// 部分日期不可使用 设置
        /// false: 未开启，真: 开启
        /// </summary>
        public bool IsUnavailableDateRanges { get; set; }

        /// <summary>
        /// 不可使用的日期范围 设置
        /// </summary>
        public List<DateRangeModel> UnavailableDateRanges { get; set; }


        /// <summary>
        /// 时间段
        /// </summary>
        public class TimePeriodModel
        {
            /// <summary>
            /// 开始时间的小时
            /// </summary>
            public int BeginHour { get; set; }

            /// <summary>
            /// 开始时间的分钟
            /// </summary>
            public int BeginMinute { get; set; }

            /// <summary>
            /// 结束时间的小时
            /// </summary>
            public int EndHour { get; set; }

            /// <summary>
            /// 结束时间的分钟
            /// </summary>
            public int EndMinute { get; set; }
        }

        /// <summary>
        /// 日期范围
        /// </summary>
        public class DateRangeModel
        {
            /// <summary>
            /// 开始日期
            /// </summary>
            public string BeginDate { get; set; }

            /// <summary>
            /// 结束日期
            /// </summary>
            public string EndDate { get; set; }
        }
    }
}
