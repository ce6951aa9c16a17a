namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 划菜消息类型
    /// </summary>
    public enum CrossMsgType
    {
        /// <summary>
        /// 退菜
        /// </summary>
        ReturnDish = 1,

        /// <summary>
        /// 转台
        /// </summary>
        SwitchDishTable,

        /// <summary>
        /// 催菜
        /// </summary>
        ReminderDish,
        /// <summary>
        /// Declared without a value, so it takes 4 after ReminderDish at 3.
        /// </summary>
        UrgentReminderDish,

        /// <summary>
        /// 叫起
        /// </summary>
        TakeUpDish,
    }
}
