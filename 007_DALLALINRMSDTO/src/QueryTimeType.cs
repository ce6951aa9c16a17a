using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 单据查询时间类型
    /// </summary>
    public enum QueryTimeType
    {
        /// <summary>
        /// 今天
        /// </summary>
        [EnumDescription("今天")]
        Today = 1,

        /// <summary>
        /// 明天
        /// </summary>
        [EnumDescription("明天")]
        Tomorrow = 2,

        /// <summary>
        /// 本周
        /// </summary>
        [EnumDescription("本周")]
        ThisWeek = 3,

        /// <summary>
        /// 下周
        /// </summary>
        [EnumDescription("下周")]
        NextWeek = 4,

        /// <summary>
        /// 两周内
        /// </summary>
        [EnumDescription("两周内")]
        TwoWeeks = 5,

        /// <summary>
        /// 最近7天
        /// </summary>
        [EnumDescription("最近7天")]
        Next7Days = 6,

        /// <summary>
        /// 一个月内
        /// </summary>
        [EnumDescription("一个月内")]
        In1Month = 7,

        /// <summary>
        /// 三个月内
        /// </summary>
        [EnumDescription("三个月内")]
        In3Month = 8,

        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")]
        All = 9,
    }
}
