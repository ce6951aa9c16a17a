namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 菜价格类型：原价 1、特价 2、会员价 3、折后价 4、议价 5
/// </summary>
public enum OrderDishPriceType
{
    /// <summary>
    /// 原价
    /// </summary>
    Normal = 1,

    /// <summary>
    /// 特价
    /// </summary>
    Special = 2,

    /// <summary>
    /// 会员价
    /// </summary>
    Member = 3,

    /// <summary>
    /// 议价
    /// </summary>
    Bargained = 5,
    ModifyPrice = 4,
}
