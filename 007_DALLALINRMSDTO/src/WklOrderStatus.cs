namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Includes negative values for cancelled states and skips 0 and 1, so the default value 0
    /// matches no status and the numbers differ from YidingOrderStatus for the same names.
    /// </summary>
    public enum WklOrderStatus
    {
        /// <summary>
        /// 楷领出品的状态 无预约成功到店取消预约
        /// </summary>
        OutBook = -2,
        /// <summary>
        /// 已取消
        /// </summary>
        CancenlBook = -1,
        /// <summary>
        /// 暂存
        /// </summary>
        Save = 2,
        /// <summary>
        /// 已预约
        /// </summary>
        Book = 3,
        /// <summary>
        /// 已消费 指点菜
        /// </summary>
        CheckDish = 4,
        /// <summary>
        /// 已落位
        /// </summary>
        BookSeat = 5,
        /// <summary>
        /// 已结账
        /// </summary>
        Settlement = 6
    }
}
