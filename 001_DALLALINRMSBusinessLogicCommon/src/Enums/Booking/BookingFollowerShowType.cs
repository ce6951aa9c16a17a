/*
 * Chooses whom a booking displays as its follower: nobody (1), the booking's creator (2), or the
 * salesperson (3).
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Booking
{
    /// <summary>
    /// 跟进人展示类型
    /// </summary>
    public enum BookingFollowerShowType
    {
        [Description("不展示")]
        NotShow = 1,
        [Description("预订创建人")]
        Creator = 2,
        [Description("业务员")]
        Manager = 3,
    }
}
