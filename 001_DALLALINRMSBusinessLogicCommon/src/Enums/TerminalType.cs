using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 终端类型枚举
/// </summary>
public enum TerminalType
{
    /// <summary>
    /// NONE = 0 stands for all terminals. Ranges: 100s are store devices, 200s are admin back ends,
    /// 300s are ordering mini-programs, 400s are back-end services, and 999 is other. 104, 105 and
    /// 108 to 199 name no member.
    /// </summary>
    [Description("全部")]
    NONE = 0,
    #region 门店模块 - 100~199
    #region 普通门店 - 100~150
    /// <summary>
    /// POS
    /// </summary>
    [Description("POS")]
    POS = 101,
    /// <summary>
    /// 电子菜谱
    /// </summary>
    [Description("电子菜谱")]
    EMenu = 102,
    /// <summary>
    /// 移动POS
    /// </summary>
    [Description("移动POS")]
    MPOS = 103,
    /// <summary>
    /// KDS
    /// </summary>
    [Description("KDS")]
    KDS = 106,
    /// <summary>
    /// 取餐屏
    /// </summary>
    [Description("取餐屏")]
    MealPickupScreen = 107,
    #endregion

    #endregion
    #region 后台管理模块 200~299
    /// <summary>
    /// Web后台
    /// </summary>
    [Description("Web后台")]
    Web = 201,
    /// <summary>
    /// 掌上排队网
    /// </summary>
    [Description("掌上排队网")]
    ManagerApp = 202,
    #endregion
    #region 部门点餐模块 300~399
    /// <summary>
    /// 扫码点餐小程序
    /// </summary>
    [Description("扫码点餐小程序")]
    WCT = 301,
    #endregion
    #region 后台服务模块 400~499
    /// <summary>
    /// 后台服务/当前服务器
    /// </summary>
    [Description("后台服务")]
    BusinessWorker = 401,
    /// <summary>
    /// 定时作业
    /// </summary>
    [Description("定时作业")]
    ScheduleTask = 402,
    #endregion
    #region 其他终端模块 999
    /// <summary>
    /// 其他
    /// </summary>
    [Description("其他")]
    Other = 999,
    #endregion
}
