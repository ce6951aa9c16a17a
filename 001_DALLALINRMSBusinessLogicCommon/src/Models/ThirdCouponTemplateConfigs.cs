namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 第三方优惠券基础配置
/// </summary>
public class ThirdCouponBasicConfig
{
    /// <summary>
    /// 抵扣规则 0-限价抵扣（使用数量上限金额最大菜品抵扣） 2-按券数抵扣
    /// </summary>
    public int DeductionRule { get; set; }
}

/// <summary>
/// 第三方优惠券适用时间
/// </summary>
public class ThirdCouponTimeConfig
{
    /// <summary>
    /// 部分日期不可使用
    /// </summary>
    public bool IsUnavailableDateRanges { get; set; }

    /// <summary>
    /// 不可使用的日期范围
    /// </summary>
    public List<DateRangeModel> UnavailableDateRanges { get; set; }

    /// <summary>
    /// 不可使用的星期几
    /// </summary>
    public bool IsUnavailableWeekDays { get; set; }

    /// <summary>
    /// 不可使用的星期几值（0 为周日）
    /// </summary>
    public List<int> UnavailableWeekDays { get; set; }

    /// <summary>
    /// 指定时间内才可以使用 0 否 1 是
    /// </summary>
    public int DailyAvailableTimePeriodLimit { get; set; }

    /// <summary>
    /// 每日可使用时间段
    /// </summary>
    public List<TimePeriodModel> DailyAvailableTimePeriods { get; set; }

    /// <summary>
    /// 日期范围（含结束日整天）
    /// </summary>
    public class DateRangeModel
    {
        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }
    }

    /// <summary>
    /// 每日时间段
    /// </summary>
    public class TimePeriodModel
    {
        public TimeSpan BeginTime { get; set; }

        public TimeSpan EndTime { get; set; }
    }
}

/// <summary>
/// 第三方优惠券适用菜品范围
/// </summary>
public class ThirdCouponScopeConfig
{
    /// <summary>
    /// 适用范围类型 1-所有菜品 2-指定菜品 3-部分菜品可用
    /// </summary>
    public int ItemScopeType { get; set; }
}

/// <summary>
/// 第三方优惠券其他优惠配置
/// </summary>
public class ThirdCouponPreferentialConfig
{
    /// <summary>
    /// 单次使用限制类型 0 无限制 1 限制张数
    /// </summary>
    public int PreOrderLimitType { get; set; }

    /// <summary>
    /// 单次最多使用张数
    /// </summary>
    public int PreOrderLimitNum { get; set; }
}
