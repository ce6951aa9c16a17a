namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 菜品属性
/// </summary>
public enum OrderDishProperty
{
    /// <summary>
    /// 普通菜
    /// </summary>
    None = 0,

    /// <summary>
    /// 套餐主菜
    /// </summary>
    PackageDishMain = 1,

    /// <summary>
    /// 套餐子菜
    /// </summary>
    PackageDishChild = 2
}
