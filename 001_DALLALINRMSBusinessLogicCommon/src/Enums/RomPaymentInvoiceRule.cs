/*
 * Payment invoice rules per Descriptions: none, customer paid amount, income including platform
 * commission, recharge-only, member principal, or credit amount.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum RomPaymentInvoiceRule
{
    [Description("不开发票")]
    None = 0,
    [Description("按顾客实付金额")]
    RealPay = 1,
    [Description("按实收金额(含平台佣金)")]
    RealIncomeRule = 2,
    [Description("消费时不开发票(即储值时可开)")]
    MemberRecharge = 3,
    [Description("按本金消费金额")]
    MemberPrincipa = 4,
    [Description("按挂账金额")]
    CreditAmount = 5
}
