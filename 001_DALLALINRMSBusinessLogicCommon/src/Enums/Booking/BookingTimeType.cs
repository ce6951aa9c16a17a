/*
 * Whether bookings are scheduled by arrival time or by meal period.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;

/// <summary>
/// 预约时间类型
/// </summary>
public enum BookingTimeType
{
    [Description("按到店时间")]
    BookingTime = 1,
    [Description("按用餐时段")]
    MealTime = 2,
}
