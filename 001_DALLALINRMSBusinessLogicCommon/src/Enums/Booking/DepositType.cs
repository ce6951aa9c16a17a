/*
 * Deposit kinds with display labels; All (0) names no single kind.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    /// <summary>
    /// 预定金类型
    /// </summary>
    public enum DepositType
    {
        [Description("全部")]
        All = 0,

        /// <summary>
        /// Its label differs from DownPayment's by one character.
        /// </summary>
        [Description("订金")]
        AdvancePayment = 1,

        [Description("定金")]
        DownPayment = 2,

        [Description("押金")]
        Bond = 3,
    }
}
