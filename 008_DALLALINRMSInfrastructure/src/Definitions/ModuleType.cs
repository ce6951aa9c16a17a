namespace DALLALIN.RMS.Infrastructure.Definitions
{
    /// <summary>
    /// 菜单模块类型
    /// </summary>
    public enum ModuleType
    {
        /// <summary>
        /// 功能模块 主界面菜单模块
        /// </summary>
        [EnumDescription("功能")]
        Function = 0,
        /// <summary>
        /// 组模块，子菜单模块
        /// </summary>
        [EnumDescription("组")]
        Group = 1
    }
}
