/*
 * Two attributes are placed on PrintTicketType fields: one holds a default style file address, the
 * other holds printer, multi-template and style-reuse settings. GetTicketSetting finds the field
 * whose name matches the enum value and reads its TicketParamAttribute by reflection, so these
 * settings live on the enum members themselves.
 */
using System.Reflection;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 单据默认样式文件地址
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class OssUrlAttribute : Attribute
{
    public OssUrlAttribute(string url)
    {
        Url = url;
    }

    /// <summary>
    /// 样式文件地址
    /// </summary>
    public string Url { get; }
}

/// <summary>
/// 单据参数：是否打印机单据、是否多模板、复用哪个单据的样式
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TicketParamAttribute : Attribute
{
    public TicketParamAttribute(bool isPrinter, bool isMutipleTemplate, PrintTicketType reuseTicketType)
    {
        IsPrinter = isPrinter;
        IsMutipleTemplate = isMutipleTemplate;
        ReuseTicketType = reuseTicketType;
    }

    /// <summary>
    /// 是否打印机单据
    /// </summary>
    public bool IsPrinter { get; }

    /// <summary>
    /// 是否支持多模板
    /// </summary>
    public bool IsMutipleTemplate { get; }

    /// <summary>
    /// 复用样式的单据类型，None 表示使用自身样式
    /// </summary>
    public PrintTicketType ReuseTicketType { get; }

    /// <summary>
    /// 取单据类型上标注的参数，未标注时返回 null
    /// </summary>
    public static TicketParamAttribute GetTicketSetting(PrintTicketType ticketType)
    {
        // Lookup is by member name: a value with no named member formats as digits, matches no
        // field, and the method then returns null.
        var field = typeof(PrintTicketType).GetField(ticketType.ToString());
        return field?.GetCustomAttribute<TicketParamAttribute>();
    }
}
