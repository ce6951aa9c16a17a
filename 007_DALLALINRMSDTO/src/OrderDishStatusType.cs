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
        Cancel = 3,
        Crossed = 4,
    }
}
