namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 快捷菜类型
    /// </summary>
    public enum QuickDishType
    {
        //普通
        Normal = 1,
        //紧急
        Urgent = 2,
        ReminderWholeTable = 3,
    }
}
