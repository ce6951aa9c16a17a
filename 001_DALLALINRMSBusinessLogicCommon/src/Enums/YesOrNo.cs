namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 是否
/// </summary>
public enum YesOrNo
{
    /// <summary>
    /// 否
    /// </summary>
    No = 0,

    /// <summary>
    /// 是
    /// </summary>
    Yes = 1
}
