namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 区域：菜列表
    /// </summary>
    public enum DishDataResionType
    {
        /// <summary>
        /// None (0) means no area is set. Dish (1) is the only dish list area.
        /// </summary>
        None = 0,

        /// <summary>
        /// 菜列表区域
        /// </summary>
        Dish = 1
    }
}
