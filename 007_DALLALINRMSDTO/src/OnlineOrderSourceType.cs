/*
 * Whether an order came from offline (1) or online (2). None, with the value 0, has no description
 * attribute.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum OnlineOrderSourceType
    {
        None = 0,
        /// <summary>
        /// 到店
        /// </summary>
        [EnumDescription("线下")]
        OffLine = 1,

        /// <summary>
        /// 预订
        /// </summary>
        [EnumDescription("线上")]
        OnLine = 2
    }
}
