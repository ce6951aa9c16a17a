namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 台位状态类型
    /// </summary>
    public enum TableStateType
    {
        /// <summary>
        /// 全部
        /// </summary>
        All = 0,

        /// <summary>
        /// 空闲
        /// </summary>
        Empty ,

        /// <summary>
        /// 开台
        /// </summary>
        Taken ,

        /// <summary>
        /// 预订
        /// </summary>
        Preorder,

        /// <summary>
        /// 已结账
        /// </summary>
        CheckedOut,

        /// <summary>
        /// 已反结账
        /// </summary>
        Bill,

        /// <summary>
        /// 停用
        /// </summary>
        Disable,

        /// <summary>
        /// 开台但没有预订
        /// </summary>
        NoPreOrder
    }
}
