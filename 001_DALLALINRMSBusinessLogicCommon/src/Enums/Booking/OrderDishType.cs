/*
 * Order dish categories: a normal meal (1) or a banquet package (2).
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;

/// <summary>
/// 订单菜品类型
/// </summary>
public enum OrderDishType
{
    [Description("普通餐")]
    Normal = 1,
    [Description("宴会套餐")]
    Banquet = 2,
}
