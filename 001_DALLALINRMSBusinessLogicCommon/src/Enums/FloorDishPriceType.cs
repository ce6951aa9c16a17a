namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 楼层菜品价格类型
/// </summary>
public enum FloorDishPriceType
{
    /// <summary>
    /// 菜品价格
    /// </summary>
    DishPrice = 0,

    /// <summary>
    /// 价格1
    /// </summary>
    DishPrice1 = 1,

    /// <summary>
    /// 价格2
    /// </summary>
    DishPrice2 = 2,

    /// <summary>
    /// 价格3
    /// </summary>
    DishPrice3 = 3,

    /// <summary>
    /// 价格4
    /// </summary>
    DishPrice4 = 4,

    /// <summary>
    /// 价格5
    /// </summary>
    DishPrice5 = 5
}
