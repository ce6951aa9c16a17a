namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 区域：点菜列表
    /// </summary>
    public enum OrderDishResionType
    {
        /// <summary>
        /// None (0) means no area is set. OrderDish (1) is the only ordered dish list area.
        /// </summary>
        None = 0,

        /// <summary>
        /// 已点菜列表区域
        /// </summary>
        OrderDish = 1
    }
}
