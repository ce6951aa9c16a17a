namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 固定日期类型
/// </summary>
public enum FixedDateType
{
    /// <summary>
    /// 每月最后一天
    /// </summary>
    EveryMonthLastDay = 1,
    /// <summary>
    /// 每季度最后一天
    /// </summary>
    EveryQuarterlyLastDay = 2,
    /// <summary>
    /// 每年最后一天
    /// </summary>
    EveryYearLastDay = 3
}
