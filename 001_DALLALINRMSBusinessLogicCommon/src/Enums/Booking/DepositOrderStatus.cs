/*
 * Lifecycle states of a deposit order, from pending payment through cancellation, collection, use,
 * refund or transfer.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    /// <summary>
    /// 预定金订单状态
    /// </summary>
    public enum DepositOrderStatus
    {
        /// <summary>
        /// All is 0, the enum default, and names no single state.
        /// </summary>
        [Description("全部")]
        All = 0,

        [Description("待支付")]
        PendingPayment = 1,

        [Description("已取消")]
        Cancelled = 2,

        [Description("已收取")]
        Payment = 3,

        [Description("已使用")]
        Consumption = 4,

        [Description("已退款")]
        Refund = 5,

        [Description("已转结")]
        Transfer = 6
    }
}
