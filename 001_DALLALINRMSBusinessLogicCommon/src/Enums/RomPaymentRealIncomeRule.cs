/*
 * Real-income rules: ByRatio is 0 and the default, then coupon purchase amount, actual setting.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum RomPaymentRealIncomeRule
{
    [Description("按比例")]
    ByRatio = 0,
    [Description("按顾客购券金额")]
    PurchaseCouponsAmount = 1,
    [Description("按实际设置")]
    ActualSetting = 2
}
