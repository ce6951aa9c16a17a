/*
 * Request surcharge: none (0, the default), fixed amount, or per quantity.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum RomRequestPriceType
{
    [Description("不加价")]
    None = 0,
    [Description("固定加价")]
    FixedPrice = 1,
    [Description("按数量加价")]
    PriceByNum = 2
}
