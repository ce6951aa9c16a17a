namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印商品分组类型列表
    /// </summary>
    public enum PrintDishGroupTypeList
    {
        /// <summary>
        /// Zero is the default value, so an unset field reads as None.
        /// </summary>
        None = 0,

        Yes = 1,

        /// <summary>
        /// 分组下带菜品明细，同 Yes
        /// </summary>
        WithDish = Yes,

        /// <summary>
        /// 不分组，按点菜顺序（序号）列出
        /// </summary>
        ByNumber = 2,

        /// <summary>
        /// 按分组类型归组（厨房分单）
        /// </summary>
        GroupType = 3
    }
}
