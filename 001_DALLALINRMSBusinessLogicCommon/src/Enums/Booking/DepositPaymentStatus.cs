/*
 * Payment state of a deposit; values 1 to 3 carry the same numbers as the matching
 * DepositOrderStatus members.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    /// <summary>
    /// 预定金支付状态
    /// </summary>
    public enum DepositPaymentStatus
    {
        [Description("待支付")]
        PendingPayment = 1,

        [Description("已取消")]
        Cancelled = 2,

        [Description("已支付")]
        Payment = 3,
    }
}
