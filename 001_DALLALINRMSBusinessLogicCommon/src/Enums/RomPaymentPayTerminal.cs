/*
 * Payment terminals: cashier POS 100, tablet ordering 110, OrderingTreasure 120.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum RomPaymentPayTerminal
{
    [Description("收银pos")]
    Pos = 100,  
    [Description("平板点餐")]
    Tablet = 110,  
    [Description("点餐宝")]
    OrderingTreasure = 120
}
