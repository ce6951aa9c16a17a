namespace DALLALIN.RMS.Infrastructure.Definitions
{
    /// <summary>
    /// 后台管理系统菜单模块名称
    /// </summary>
    public enum BMModuleNames
    {
        /// <summary>
        /// 基础资料
        /// </summary>
        [EnumDescription("基础资料")]
        BasicData = 0,
        /// <summary>
        /// 营销管理
        /// </summary>
        [EnumDescription("营销管理")]
        Marketing = 1,
        /// <summary>
        /// 打印管理
        /// </summary>
        [EnumDescription("打印管理")]
        Print = 2,
        /// <summary>
        /// 财务管理
        /// </summary>
        [EnumDescription("财务管理")]
        Financial = 3,
        /// <summary>
        /// 营业报表
        /// </summary>
        [EnumDescription("营业报表")]
        BusinessReport = 4,
        /// <summary>
        /// 系统设置
        /// </summary>
        [EnumDescription("系统设置")]
        SystemSetting = 5, 
        /// <summary>
        /// 短信平台
        /// </summary>
        [EnumDescription("短信平台")]
        SMS = 6,
        /// <summary>
        /// 线上打印
        /// </summary>
        [EnumDescription("线上打印")]
        OnlinePrint=7,
        /// <summary>
        /// 功能定义
        /// 包括模块/菜单、
        /// </summary>
        [EnumDescription("功能定义")]
        POSFuncSetting = 8
    }
}
