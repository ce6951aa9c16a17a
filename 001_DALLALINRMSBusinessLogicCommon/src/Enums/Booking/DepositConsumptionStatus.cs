/*
 * States of a deposit applied to a bill: deducted (1) or reversed (2).
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    public enum DepositConsumptionStatus
    {
        [Description("已抵扣")]
        Consumption = 1,

        [Description("已撤销")]
        Cancelled = 2,
    }
}
