/*
 * Operations logged on a deposit: each cancellation sits one above what it undoes (Payment 1 then
 * PaymentCancel 2, Consumption 3 then ConsumptionCancel 4), then refund and transfer.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    public enum DepositOperationType
    {
        [Description("收款")]
        Payment = 1,

        [Description("收款取消")]
        PaymentCancel = 2,

        [Description("消费")]
        Consumption = 3,

        [Description("消费撤销")]
        ConsumptionCancel = 4,

        [Description("退款")]
        Refund = 5,

        [Description("转结")]
        Transfer = 6,
    }
}
