/*
 * Transfer state of a deposit; Transfer, 1, is its only member.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    /// <summary>
    /// 预定金转结状态
    /// </summary>
    public enum DepositTransferStatus
    {
        [Description("已转结")]
        Transfer = 1,
    }
}
