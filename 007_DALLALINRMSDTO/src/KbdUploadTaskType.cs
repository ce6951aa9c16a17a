namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 智能点餐单上传任务队列任务类型
    /// </summary>
    public enum KbdUploadTaskType
    {
        /// <summary>
        /// 入座
        /// </summary>
        OpenTable = 1,

        /// <summary>
        /// 取消入座
        /// </summary>
        CancelOpenTable = 2,

        /// <summary>
        /// 换台
        /// </summary>
        SwapTable = 3,

        /// <summary>
        /// 预约
        /// </summary>
        Book = 4,

        /// <summary>
        /// 取消预约
        /// </summary>
        CancelBook = 5,

        /// <summary>
        /// 预约安排入座
        /// </summary>
        BookSeat = 6,

        /// <summary>
        /// 结账
        /// </summary>
        Settlement = 7,

        /// <summary>
        /// 预约换台
        /// </summary>
        SwapBookTable = 8
    }
}
