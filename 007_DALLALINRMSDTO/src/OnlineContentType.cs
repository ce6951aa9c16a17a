namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 餐厅点餐内容类型
    /// </summary>
    public enum OnlineContentType
    {
        /// <summary>
        /// 菜品
        /// </summary>
        Dish = 1,

        /// <summary>
        /// 预订
        /// </summary>
        Book = 2,

        /// <summary>
        /// 外带
        /// </summary>
        Takeout = 3
    }
}
