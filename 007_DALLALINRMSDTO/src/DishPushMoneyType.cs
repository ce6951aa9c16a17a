namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 菜品提成类型
    /// </summary>
    public enum DishPushMoneyType
    {
        /// <summary>
        /// 固定金额
        /// </summary>
        FixedAmount = 1,

        /// <summary>
        /// 按比例
        /// </summary>
        Proportion = 2
    }
}
