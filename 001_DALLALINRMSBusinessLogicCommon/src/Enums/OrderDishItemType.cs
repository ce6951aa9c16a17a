namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 订单明细项目类型
/// </summary>
public enum OrderDishItemType
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 菜品
    /// </summary>
    Dish = 1,

    /// <summary>
    /// 做法
    /// </summary>
    Cooking = 2,

    /// <summary>
    /// 加料
    /// </summary>
    Feeding = 3,

    /// <summary>
    /// 包装盒
    /// </summary>
    PackingBox = 4
}
