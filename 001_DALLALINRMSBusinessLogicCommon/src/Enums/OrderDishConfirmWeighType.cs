namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// 菜品称重确认状态
    /// </summary>
    public enum OrderDishConfirmWeighType
    {
        /// <summary>
        /// 不需要确认
        /// </summary>
        NotNeedConfirmWeight = 1,
        /// <summary>
        /// 待确认
        /// </summary>
        WaitConfirmWeigh = 2,
        /// <summary>
        /// 已确认
        /// </summary>
        HasConfirmWeigh = 3
    }
}
