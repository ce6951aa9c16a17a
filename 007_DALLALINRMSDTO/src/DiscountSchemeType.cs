namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 折扣方案类型
    /// </summary>
    public enum DiscountSchemeType
    {
        /// <summary>
        /// 菜品
        /// </summary>
        Dish = 1,

        /// <summary>
        /// 菜品类别
        /// </summary>
        DishType = 2
    }
}
