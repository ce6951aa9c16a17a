namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Same names and numbers as YidingOrderUploadType and YmsOrderUploadType; they must stay
    /// aligned if mappings between them rely on the number.
    /// </summary>
    public enum WklOrderUploadType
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
        SwapBookTable = 8,
        ChangeYudingTable = 9,
    }
}
