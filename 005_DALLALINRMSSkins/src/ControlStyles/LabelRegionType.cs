namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 区域：标签
    /// </summary>
    public enum LabelRegionType
    {
        /// <summary>
        /// Title (1), Body (6), Status (8) and DialogBody (10) match RegionType's numbers.
        /// OrderDishTotal is 9 here but 8 in BodyOrDialogRegionType, so the two enums cannot be
        /// cast into each other.
        /// </summary>
        None = 0,

        /// <summary>
        /// 标题区域
        /// </summary>
        Title = 1,

        /// <summary>
        /// 主体区域
        /// </summary>
        Body = 6, 

        /// <summary>
        /// 状态区域
        /// </summary>
        Status = 8,

        /// <summary>
        /// 购买信息显示区
        /// </summary>
        OrderDishTotal = 9,

        /// <summary>
        /// 对话框主体区域
        /// </summary>
        DialogBody = 10,

        /// <summary>
        /// 高亮区域
        /// </summary>
        CommonHighlight=11,
        /// <summary>
        /// 高亮区域
        /// </summary>
        SpecialHighlight = 12,
        /// <summary>
        /// 上菜等待区
        /// </summary>
        Waitting = 13,//上菜等待区自身的菜

        /// <summary>
        /// 普通标签（无皮肤样式）
        /// </summary>
        Normal = 50,

        /// <summary>
        /// 提示信息（无皮肤样式）
        /// </summary>
        Message = 51,

        /// <summary>
        /// 文字与间隔（无皮肤样式）
        /// </summary>
        WordAndSpace = 52,

    }
}
