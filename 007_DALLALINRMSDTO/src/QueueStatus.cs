namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 队列状态
    /// </summary>
    public enum QueueStatus
    {
        /// <summary>
        /// 排队中
        /// </summary>
        Wait = 0,

        /// <summary>
        /// 已打印
        /// </summary>
        Print = 1,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 2,

        /// <summary>
        /// 失败
        /// </summary>
        Fail = 3
    }
}
