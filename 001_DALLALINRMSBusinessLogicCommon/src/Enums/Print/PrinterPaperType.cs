using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Print;

/// <summary>
/// 打印机纸张类型
/// </summary>
public enum PrinterPaperType
{
    /// <summary>
    /// 58mm小票纸
    /// </summary>
    [Description("58mm")]
    Paper58 = 100,
    /// <summary>
    /// 76mm小票纸
    /// </summary>
    [Description("76mm")]
    Paper76 = 101,
    /// <summary>
    /// 80mm小票纸
    /// </summary>
    [Description("80mm")]
    Paper80 = 102,

    /// <summary>
    /// 40*30mm标签纸
    /// </summary>
    [Description("40*30mm")]
    Paper40x30 = 200,
    /// <summary>
    /// 30*40mm标签纸
    /// </summary>
    [Description("30*40mm")]
    Paper30x40 = 201,
    /// <summary>
    /// 60*40mm标签纸
    /// </summary>
    [Description("60*40mm")]
    Paper60x40 = 202,
    /// <summary>
    /// 40*60mm标签纸
    /// </summary>
    [Description("40*60mm")]
    Paper40x60 = 203,
    /// <summary>
    /// 70*50mm标签纸
    /// </summary>
    [Description("70*50mm")]
    Paper70x50 = 204,
    /// <summary>
    /// 50*70mm标签纸
    /// </summary>
    [Description("50*70mm")]
    Paper50x70 = 205,



    /// <summary>
    /// 同步票据样式
    /// </summary>
    [Description("同步票据样式")]
    CustomPaper = 299

}
