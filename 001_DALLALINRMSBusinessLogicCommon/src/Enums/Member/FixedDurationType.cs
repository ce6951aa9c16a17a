namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 固定周期类型
/// </summary>
public enum FixedDurationType
{
    /// <summary>
    /// 一个月
    /// </summary>
    OneMonth = 1,
    /// <summary>
    /// 一个季度
    /// </summary>
    OneQuarterly = 2,
    /// <summary>
    /// 一年
    /// </summary>
    OneYear = 3,
    /// <summary>
    /// 其他
    /// </summary>
    OtherDay = 4
}
