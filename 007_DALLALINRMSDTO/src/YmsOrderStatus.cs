namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Value 5 is skipped; the numbers match YidingOrderStatus member for member.
    /// </summary>
    public enum YmsOrderStatus
    {
        /// <summary>
        /// 有效
        /// </summary>
        Book = 1,
        /// <summary>
        /// 已到店
        /// </summary>
        BookSeat = 2,
        /// <summary>
        /// 已结账
        /// </summary>
        Settlement = 3,
        /// <summary>
        /// 已取消
        /// </summary>
        CancenlBook = 4,
        SwapTable = 6
    }
}
