namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 菜品属性
/// </summary>
public enum DishPropertyType
{
    /// <summary>
    /// 普通菜品
    /// </summary>
    Common = 1,

    /// <summary>
    /// 组合套餐
    /// </summary>
    GroupPackageDish = 5,

    /// <summary>
    /// 临时套餐
    /// </summary>
    TempPackageDish = 2,

    /// <summary>
    /// 宴席套餐
    /// </summary>
    YanXiPackageDish = 3,
    ChildDish = 2,
    MealSetted = 5,
    Weight = 6,
    CouponDish = 7,
}
