namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 优惠方式
/// </summary>
public enum PreferentialType
{
    /// <summary>
    /// 折扣
    /// </summary>
    Discount = 1,

    /// <summary>
    /// 特价
    /// </summary>
    SpecialPrice = 2,

    /// <summary>
    /// 立减
    /// </summary>
    AmountReduce = 3
}
