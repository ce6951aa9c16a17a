namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 折扣类型：0无折扣 1普通折扣 2会员折扣
/// </summary>
public enum DishDiscountType
{
    /// <summary>
    /// 无折扣
    /// </summary>
    None = 0,

    /// <summary>
    /// 普通折扣
    /// </summary>
    Ordinary = 1,

    /// <summary>
    /// 会员折扣
    /// </summary>
    Member = 2
}
