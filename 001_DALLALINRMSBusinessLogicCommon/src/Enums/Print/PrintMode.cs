using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Print;

/// <summary>
/// Text is 0, so an unset value selects text printing.
/// </summary>
public enum PrintMode
{
    /// <summary>
    /// 文字打印
    /// </summary>
    [Description("文字")]
    Text = 0,
    /// <summary>
    /// 图形打印
    /// </summary>
    [Description("图形")]
    Image = 1
}
