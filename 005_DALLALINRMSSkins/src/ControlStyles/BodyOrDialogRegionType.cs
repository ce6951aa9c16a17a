namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 区域：主体或对话框
    /// </summary>
    public enum BodyOrDialogRegionType
    {
        /// <summary>
        /// Body (6) and DialogBody (10) share their numbers with the same areas in RegionType.
        /// </summary>
        None = 0,

        /// <summary>
        /// 主体区域
        /// </summary>
        Body = 6, 

        /// <summary>
        /// 购买信息显示区
        /// </summary>
        OrderDishTotal = 8,

        /// <summary>
        /// 对话框主体区域
        /// </summary>
        DialogBody = 10,

        /// <summary>
        /// 高亮区域
        /// </summary>
        Highlight=12
    }
}
