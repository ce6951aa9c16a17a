/*
 * Whether a booked dish line is a single item (1) or a set package (2).
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    /// <summary>
    /// 预订单菜品类型
    /// </summary>
    public enum BookingOrderDishType
    {
        [Description("单品")]
        Single = 1,
        [Description("套餐")]
        Package = 2,
    }
}
