namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 套菜类型
/// </summary>
public enum OrderDishPackageType
{
    /// <summary>
    /// 非套菜
    /// </summary>
    None = 0,

    /// <summary>
    /// 组合套餐
    /// </summary>
    Group = 1,

    /// <summary>
    /// 宴席套餐
    /// </summary>
    YanXi = 2,

    /// <summary>
    /// 临时套餐
    /// </summary>
    Temp = 3
}
