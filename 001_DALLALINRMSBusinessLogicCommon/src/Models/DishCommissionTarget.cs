namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// Starts at 1, so a zero value matches no target.
    /// </summary>
    public enum DishCommissionTarget
    {
        /// <summary>
        /// 点菜员
        /// </summary>
        PlaceOrder = 1,
        /// <summary>
        /// 自选
        /// </summary>
        CustomSelect = 2,
    }
}
