namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 厨打方案
/// </summary>
public enum CookMenuType
{
    /// <summary>
    /// 普通厨打
    /// </summary>
    Normal = 1,

    /// <summary>
    /// 宴会厨打
    /// </summary>
    Banquet = 2
}
