/*
 * Holds the prices of one dish portion. DishUnitModel keeps three UnitPriceModel objects for
 * normal, special and member prices, and CurrentPrice returns one of them according to PriceType.
 * The discount fields are percentages where 100 means no discount. UnitPriceModel stores a
 * standard price, two room prices and a current price.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 菜品份量的价格信息
/// </summary>
public class DishUnitModel
{
    public int PortionsId { get; set; }

    public string PortionsName { get; set; }

    public string PortionsSerial { get; set; }

    public bool IsDefault { get; set; }

    public decimal SortIndex { get; set; }

    /// <summary>
    /// 价格类型
    /// </summary>
    public OrderDishPriceType PriceType { get; set; }

    /// <summary>
    /// 时价（原价）
    /// </summary>
    public UnitPriceModel NormalPrice { get; set; }

    /// <summary>
    /// 特价
    /// </summary>
    public UnitPriceModel SpecialPrice { get; set; }

    /// <summary>
    /// 会员价
    /// </summary>
    public UnitPriceModel MemberPrice { get; set; }

    /// <summary>
    /// 按价格类型取当前生效的价格
    /// </summary>
    public UnitPriceModel CurrentPrice
    {
        get
        {
            // Any PriceType other than Special or Member falls back to NormalPrice. The result is
            // null if the chosen price object was never set.
            switch (PriceType)
            {
                case OrderDishPriceType.Special:
                    return SpecialPrice;
                case OrderDishPriceType.Member:
                    return MemberPrice;
                default:
                    return NormalPrice;
            }
        }
    }

    /// <summary>
    /// 折扣（百分比，100 为不打折）
    /// </summary>
    public decimal Discount { get; set; } = 100;

    public OrderDishDiscountType DiscountType { get; set; }

    public int DiscountSchemeId { get; set; }

    /// <summary>
    /// 会员折扣（百分比，100 为不打折）
    /// </summary>
    public decimal MemberDiscount { get; set; } = 100;

    /// <summary>
    /// 会员折扣与折扣方案是否叠加
    /// </summary>
    public bool IsDoubleDiscount { get; set; }

    public int MemberDiscountSchemeId { get; set; }
}

/// <summary>
/// 一种价格：标准价与两档包间价，以及按餐台价格类型选出的当前价
/// </summary>
public class UnitPriceModel
{
    /// <summary>
    /// This value is stored, not derived. Changing Price0 or the room prices later does not update
    /// it, so whoever fills the object must set it to match the table's price type.
    /// </summary>
    public decimal CurrentPrice { get; set; }

    public decimal Price0 { get; set; }

    public decimal RoomPrice1 { get; set; }

    public decimal RoomPrice2 { get; set; }

    public int SchemeId { get; set; }
}
