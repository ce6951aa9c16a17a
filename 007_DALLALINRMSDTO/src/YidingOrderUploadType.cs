namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Event codes 1 to 8 for reservation uploads; they match WklOrderUploadType and
    /// YmsOrderUploadType one to one in name and number, so a change here should be made in all
    /// three.
    /// </summary>
    public enum YidingOrderUploadType
    {
        /// <summary>
        /// 开台
        /// </summary>
        OpenTable = 1,
        /// <summary>
        /// 取消开台
        /// </summary>
        CancelOpenTable = 2,
        /// <summary>
        /// 移动开台
        /// </summary>
        SwapTable = 3,
        /// <summary>
        /// 订席
        /// </summary>
        Book = 4,
        /// <summary>
        /// 取消订席
        /// </summary>
        CancelBook = 5,
        /// <summary>
        /// 客到
        /// </summary>
        BookSeat = 6,
        /// <summary>
        /// 结账
        /// </summary>
        Settlement = 7,
        /// <summary>
        /// 落位并开台
        /// </summary>
        SwapBookTable = 8

    }
}
