using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;

/// <summary>
/// 订单状态
/// </summary>
public enum BookingOrderStatus
{
    /// <summary>
    /// All = 0 stands for every status. Consumption is 11, so 5 to 10 name no member.
    /// </summary>
    [Description("全部")]
    All = 0,
    /// <summary>
    /// 未到店
    /// </summary>
    [Description("未到店")]
    NotArrived = 1,
    /// <summary>
    /// 已到店
    /// </summary>
    [Description("已到店")]
    Arrived = 2,
    /// <summary>
    /// 已逾期
    /// </summary>
    [Description("已逾期")]
    Overdue = 3,
    /// <summary>
    /// 已退订
    /// </summary>
    [Description("已退订")]
    Cancel = 4,
    /// <summary>
    /// 已消费
    /// </summary>
    [Description("已消费")]
    Consumption = 11,
}
