namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// Values 7 to 9 are separate screens whose descriptions repeat those of 1, 2 and 4. Code that
    /// looks screens up by description cannot tell these pairs apart.
    /// </summary>
    public enum FuncUI
    {
        /// <summary>
        /// 收银品类界面
        /// </summary> 
        [EnumDescription("收银界面")]
        Cash = 0,

        /// <summary>
        /// 楼面
        /// </summary> 
        [EnumDescription("楼面界面")]
        Floor = 1,
        /// <summary>
        /// 点菜
        /// </summary> 
        [EnumDescription("点单界面")]
        OrderDish = 2,
        /// <summary>
        /// 付款
        /// </summary> 
        [EnumDescription("付款界面")]
        Payment = 3,
        /// <summary>
        /// 快餐点菜
        /// </summary> 
        [EnumDescription("快餐点菜界面")]
        SnackOrderDish = 4,
        /// <summary>
        /// 划单管理界面
        /// </summary> 
        [EnumDescription("划单")]
        CrossDish = 5,
        /// <summary>
        /// 菜单功能
        /// </summary>
        [EnumDescription("菜单功能")]
        SettingMenus = 6,
        /// <summary>
        /// 楼面
        /// </summary> 
        [EnumDescription("楼面界面")]
        NewFloor = 7,
        /// <summary>
        /// 点菜
        /// </summary> 
        [EnumDescription("点单界面")]
        NewOrderDish = 8,

        /// <summary>
        /// 快餐点菜
        /// </summary> 
        [EnumDescription("快餐点菜界面")]
        NewSnackOrderDish = 9,

    }
}
