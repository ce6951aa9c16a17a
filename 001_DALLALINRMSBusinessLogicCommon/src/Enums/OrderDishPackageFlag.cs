namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 套餐标志
/// </summary>
public enum OrderDishPackageFlag
{
    /// <summary>
    /// 非套餐
    /// </summary>
    None = 0,

    /// <summary>
    /// 套餐主项
    /// </summary>
    Main = 1,

    /// <summary>
    /// 套餐子项
    /// </summary>
    Child = 2
}
