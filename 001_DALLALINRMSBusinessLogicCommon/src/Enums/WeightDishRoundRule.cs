namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// 称重菜规则（小数点取舍）
    /// </summary>
    public enum WeightDishRoundRule
    {
        /// <summary>
        /// 无规则
        /// </summary>
        None = 0,
        /// <summary>
        /// 舍拾
        /// </summary>
        Ten = 1,
        /// <summary>
        /// 舍元
        /// </summary>
        Yuan = 2,
        /// <summary>
        /// 舍角
        /// </summary>
        Angle = 3
    }
}
