namespace DALLALIN.RMS.DTO
{
    public enum YidingOrderStatus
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
        /// <summary>
        /// Value 5 is skipped; SwapTable is 6, unlike SwapTable in the upload type, which is 3.
        /// </summary>
        SwapTable = 6,
        Unconfirmed = 7,
        Change = 8,
    }
}
