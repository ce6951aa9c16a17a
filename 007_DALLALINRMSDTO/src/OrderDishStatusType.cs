namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Done has no value and takes 2.
    /// </summary>
    public enum OrderDishStatusType
    {
        /// <summary>
        /// 未下单
        /// </summary>
        Undone = 1,

        /// <summary>
        /// 下单完成
        /// </summary>
        Done,
        /// <summary>
        /// 已销单（即已划单）
        /// </summary>
        Cancel = 2,
        /// <summary>
        /// 已划单（与 OrderBiz、PadApi 中的 OrderDishStatus == 2 一致）
        /// </summary>
        Crossed = 2,
    }
}
