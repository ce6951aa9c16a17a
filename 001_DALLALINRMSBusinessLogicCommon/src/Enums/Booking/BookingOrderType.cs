/*
 * Booking kinds: a normal reservation (1) or a banquet (2), with Chinese display labels.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    /// <summary>
    /// 预订单类型
    /// </summary>
    public enum BookingOrderType
    {
        [Description("普通")]
        Normal = 1,
        [Description("宴会")]
        Banquet = 2,
    }
}
