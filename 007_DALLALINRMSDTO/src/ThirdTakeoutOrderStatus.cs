using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 第三方订单状态
    /// </summary>
    public enum ThirdTakeoutOrderStatus
    {
        /// <summary>
        /// 待处理
        /// </summary>
        WaitDoOrder = 0,
        /// <summary>
        /// 已经处理
        /// </summary>
        DoneOrder = 1,
        /// <summary>
        /// Value 2 is skipped, so stored numbers are not contiguous; a new status must not reuse 3.
        /// </summary>
        Returned = 3
    }
}
