/*
 * Refund state of a deposit; Refund, 1, is its only member.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    /// <summary>
    /// 预定金退款状态
    /// </summary>
    public enum DepositRefundStatus
    {
        [Description("已退款")]
        Refund = 1
    }
}
