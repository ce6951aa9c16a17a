namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Numbering starts at 1 with None, so the default value 0 matches no member.
    /// </summary>
    public enum WaiterType
    {
        /// <summary>
        /// 无效
        /// </summary>
        None = 1,

        /// <summary>
        /// 桌号服务员
        /// </summary>
        Table = 2,

        /// <summary>
        /// 订单服务员
        /// </summary>
        Order = 3,

        /// <summary>
        /// 菜品服务员
        /// </summary>
        Dish = 4,
        CurrentLogin = 5,
        FirstOrder = 6,
        BeforeOrder = 7,
        AfterOrder = 8,
    }
}
