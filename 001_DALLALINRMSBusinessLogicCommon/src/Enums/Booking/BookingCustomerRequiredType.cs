/*
 * Booking fields that can be marked required: the booker's name (1) or phone (2).
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    /// <summary>
    /// 预定信息需填项类型
    /// </summary>
    public enum BookingCustomerRequiredType
    {
        [Description("预订人名称")]
        Name = 1,
        [Description("预订人电话")]
        Phone = 2,
    }
}
