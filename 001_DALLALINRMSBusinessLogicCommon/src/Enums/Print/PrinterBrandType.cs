using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Print;

/// <summary>
/// 打印机品牌类型
/// </summary>
public enum PrinterBrandType
{
    /// <summary>
    /// 通用品牌
    /// </summary>
    [Description("通用品牌")]
    Normal = 0,
    /// <summary>
    /// 佳博
    /// </summary>
    [Description("佳博")]
    JB = 1,
    /// <summary>
    /// 芯烨
    /// </summary>
    [Description("芯烨")]
    XY = 2,
    /// <summary>
    /// 新北洋
    /// </summary>
    [Description("新北洋")]
    XBY = 3,
    /// <summary>
    /// 爱普生
    /// </summary>
    [Description("爱普生")]
    APS = 4,
    /// <summary>
    /// 思普瑞特
    /// </summary>
    [Description("思普瑞特")]
    SPRT = 5,

    /// <summary>
    /// 容大
    /// </summary>
    [Description("容大")]
    RD = 6
}
