namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 点菜明细折扣类型
/// </summary>
public enum OrderDishDiscountType
{
    /// <summary>
    /// 无折扣
    /// </summary>
    None = 0,

    /// <summary>
    /// 系统（会员）折扣
    /// </summary>
    System = 1,

    /// <summary>
    /// 折扣方案
    /// </summary>
    DiscountOffer = 2,

    /// <summary>
    /// 做法
    /// </summary>
    Cook = 3,

    /// <summary>
    /// 茶位
    /// </summary>
    CookTea = 4,
    Manual = 5,
    RatedHybirdDiscount = 6,
}
