namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 沽清项目类型
/// </summary>
public enum DishSaleOutItemType
{
    /// <summary>
    /// 菜品
    /// </summary>
    Dish = 1,

    /// <summary>
    /// 加料
    /// </summary>
    Feeding = 2,

    /// <summary>
    /// 做法
    /// </summary>
    Requests = 3,

    /// <summary>
    /// 做法菜品
    /// </summary>
    Cooking = 4
}
