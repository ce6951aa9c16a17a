namespace DALLALIN.RMS.Skins.ControlStyles
{
    /// <summary>
    /// 整体区域枚举
    /// </summary>
    public enum RegionType
    {
        /// <summary>
        /// Screen areas 1 to 11 are parts of one screen, 20 to 23 are whole windows and
        /// backgrounds, and 30 and 42 are special areas. Other region enums reuse these numbers for
        /// the same areas, so changing a value here breaks that match.
        /// </summary>
        None = 0,


        /// <summary>
        /// 标题区
        /// </summary>
        Title = 1,

        /// <summary>
        /// 模块区
        /// </summary>
        Module = 2, 

        /// <summary>
        /// 工具区（左侧）
        /// </summary>
        FirstTool = 3,

        /// <summary>
        /// 工具区（中部）
        /// </summary>
        SecondTool = 4,

        /// <summary>
        /// 工具区（右侧）
        /// </summary>
        ThirdTool = 5,

        /// <summary>
        /// 主体区
        /// </summary>
        Body = 6,

        /// <summary>
        /// 底部区
        /// </summary>
        Bottom = 7,

        /// <summary>
        /// 状态区
        /// </summary>
        Status = 8,

        /// <summary>
        /// 右侧分区
        /// </summary>
        RightChildBody = 9,

        /// <summary>
        /// 对话框主体区域
        /// </summary>
        DialogBody = 10,
        /// <summary>
        /// 对话框区域的GroupBox
        /// </summary>
        DialogGroupbox = 11,

        /// <summary>
        /// 窗体区域
        /// </summary>
        Form = 20,

        /// <summary>
        /// 对话框区域
        /// </summary>
        Dialog = 21,        

        /// <summary>
        /// 背景区域
        /// </summary>
        RptBackground=22,

        /// <summary>
        /// 结算界面明细区域
        /// </summary>
        SettlementPreview = 23,


        /// <summary>
        /// 特殊上色菜区
        /// </summary>
        SpecialHighlight =30,
        
        /// <summary>
        /// 点菜界面功能按钮区域
        /// </summary>
        OrderDishFunc = 42,

        /// <summary>
        /// 普通区域（无皮肤样式）
        /// </summary>
        Normal = 50,
    }
}
