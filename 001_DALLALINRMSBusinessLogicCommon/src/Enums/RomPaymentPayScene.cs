/*
 * Payment scenes in steps of ten: cashier checkout 100, member recharge 110, credit repayment 120,
 * deposit 130.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum RomPaymentPayScene
{
    [Description("收银结账")]
    CashierSettle = 100,
    [Description("会员储值")]
    MemberCharge = 110,
    [Description("挂账还款")]
    Credit = 120,
    [Description("订金收取")]
    Deposit = 130
}
