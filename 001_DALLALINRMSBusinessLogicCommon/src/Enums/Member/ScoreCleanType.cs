namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 积分清理类型
/// </summary>
public enum ScoreCleanType
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,
    /// <summary>
    /// 不清理
    /// </summary>
    NoClean = 1,
    /// <summary>
    /// 固定日期
    /// </summary>
    FixedDate = 2,
    /// <summary>
    /// 固定周期
    /// </summary>
    FixedDuration = 3
}
