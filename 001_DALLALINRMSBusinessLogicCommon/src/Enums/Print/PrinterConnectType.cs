using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Print;

/// <summary>
/// 打印设备连接类型
/// </summary>
public enum PrinterConnectType
{
    /// <summary>
    /// 网口
    /// </summary>
    [Description("网口打印机")]
    Net = 1,
    /// <summary>
    /// USB
    /// </summary>
    [Description("USB打印机")]
    Usb = 2,
    /// <summary>
    /// 驱动
    /// </summary>
    [Description("驱动打印机")]
    Drive = 3
}
