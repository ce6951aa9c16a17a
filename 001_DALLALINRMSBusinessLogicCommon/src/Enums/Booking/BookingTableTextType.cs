/*
 * How a booked table is labelled: the table name alone, or the area name plus the table name.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;

/// <summary>
/// 餐位文本类型/预约桌台显示
/// </summary>
public enum BookingTableTextType
{
    [Description("展示桌台名称")]
    ShowTable = 1,
    [Description("展示区域+桌台名称")]
    ShowTableAndArea = 2,
}
