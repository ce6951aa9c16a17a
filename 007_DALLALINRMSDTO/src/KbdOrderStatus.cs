namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Values run through the booking lifecycle, ending at 6 for a settled bill.
    /// </summary>
    public enum KbdOrderStatus
    {
        /// <summary>
        /// 等待预约
        /// </summary>
        WaitBook = 1,
        /// <summary>
        /// 预约失败
        /// </summary>
        BookFail = 2,
        /// <summary>
        /// 预约成功
        /// </summary>
        BookSuccess = 3,
        /// <summary>
        /// 预约已取消
        /// </summary>
        BookCancel = 4,
        /// <summary>
        /// 预约已安排入座
        /// </summary>
        BookSeat = 5,
        /// <summary>
        /// 已结账
        /// </summary>
        Settlement = 6
    }
}
