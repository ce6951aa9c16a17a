/*
 * Time charge modes: fixed unit price 1, tiered pricing 2, flat price 3.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum ServiceTimeChargeType
{
    [Description("固定单价")]
    FixedPrice =1,
    [Description("阶梯收费")]
    TieredPrice =2,
    [Description("一口价")]
    OnePrice = 3
}
