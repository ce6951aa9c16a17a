namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;

/// <summary>
/// 有效期公式类型
/// </summary>
public enum ValidityPeriodType
{
    /// <summary>
    /// 自定义日期
    /// </summary>
    UserDefined = 1,
    /// <summary>
    /// 相对时间
    /// </summary>
    Relatively = 2,
    /// <summary>
    /// 永久有效
    /// </summary>
    PermanentlyValid = 3
}
