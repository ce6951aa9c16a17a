/*
 * Which step holds an order lock: ordering (1) or paying (2). No member is 0.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum LockOrderStatusType
    {
        /// <summary>
        /// 点单锁定
        /// </summary>
        [EnumDescription("点单")]
        Order = 1,

        /// <summary>
        /// 结账锁定
        /// </summary>
        [EnumDescription("结账")]
        Pay = 2,
    }
}
