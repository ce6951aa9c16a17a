namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 折扣方案类型（bi_price_scheme.discount_type：1 商品折扣，2 类别折扣）
/// </summary>
public enum PriceSchemeType
{
    /// <summary>
    /// 商品折扣：仅对方案中列出的商品规格有效
    /// </summary>
    OnlyDiscountFood = 1,
}
