namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 系统运行方式
    /// </summary>
    public enum RunMode
    {
        /// <summary>
        /// 标准模式
        /// </summary>
        Standard = 1,

        /// <summary>
        /// 快餐模式
        /// </summary>
        Snack = 2,

        /// <summary>
        /// 划单模式
        /// </summary>
        CrossDish = 3,

        /// <summary>
        /// 存酒模式
        /// </summary>
        StoreWine = 4,

        /// <summary>
        /// 订金模式
        /// </summary>
        Book = 5
    }
}
