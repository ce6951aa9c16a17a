/*
 * Online order kinds. ArrangeNumber takes the next implicit value, 3.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum OnlineOrderType
    {
        [EnumDescription("点单单")]
        Order = 1,

        [EnumDescription("预订单")]
        Book = 2,

        [EnumDescription("排号")]
        ArrangeNumber
    }
}
