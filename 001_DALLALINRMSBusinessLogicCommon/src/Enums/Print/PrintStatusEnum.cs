using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Print;

/// <summary>
/// 打印任务状态
/// </summary>
public enum PrintStatusEnum
{
    /// <summary>
    /// 待打印
    /// </summary>
    [Description("待打印")]
    Wait = 10,
    /// <summary>
    /// 已加入打印队列
    /// </summary>
    [Description("加入队列")]
    PrintQueue = 20,
    /// <summary>
    /// 打印中
    /// </summary>
    [Description("打印中")]
    Printing = 30,
    /// <summary>
    /// 打印成功
    /// </summary>
    [Description("打印成功")]
    Success = 40,
    /// <summary>
    /// 取消打印
    /// </summary>
    [Description("打印取消")]
    Cancel = 50,
    /// <summary>
    /// 打印失败
    /// </summary>
    [Description("打印失败")]
    Fail = 60,
    /// <summary>
    /// 配置错误
    /// </summary>
    [Description("配置异常")]
    ConfigError = 100,
}
