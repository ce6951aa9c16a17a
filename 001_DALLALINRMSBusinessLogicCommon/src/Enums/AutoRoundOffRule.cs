namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 自动抹零规则
/// </summary>
public enum AutoRoundOffRule
{
    /// <summary>
    /// 不抹零
    /// </summary>
    None = 0,

    /// <summary>
    /// 抹分
    /// </summary>
    RemoveFei = 1,

    /// <summary>
    /// 抹角
    /// </summary>
    RemoveJiao = 2,

    /// <summary>
    /// 抹到5角
    /// </summary>
    Remove5Jiao = 3,

    /// <summary>
    /// 分四舍五入
    /// </summary>
    RoundFei = 4,

    /// <summary>
    /// 角四舍五入
    /// </summary>
    RoundJiao = 5
}
