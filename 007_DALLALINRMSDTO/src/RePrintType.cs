namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 是否重打时的状态
    /// </summary>
    public enum RePrintType
    {
        /// <summary>
        /// 最初的打印
        /// </summary>
        None = 0,
        /// <summary>
        /// 重打一遍
        /// </summary>
        PrintAgain = 1,
        /// <summary>
        /// 超时重打
        /// </summary>
        AutoReprint = 2,
        /// <summary>
        /// Values after AutoReprint carry no comment; keep their numbers fixed since they may be
        /// stored.
        /// </summary>
        Reprint = 3,
        BackPrint = 4
    }
}
