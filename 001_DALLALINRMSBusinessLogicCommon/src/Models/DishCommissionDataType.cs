namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// Dish is 0, so a default value is read as per-dish rather than per-dish-type.
    /// </summary>
    public enum DishCommissionDataType
    {
        /// <summary>
        /// 菜品
        /// </summary>
        Dish = 0,
        /// <summary>
        /// 菜系
        /// </summary>
        DishType = 1,
    }
}
