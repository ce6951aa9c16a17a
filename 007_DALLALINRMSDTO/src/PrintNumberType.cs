using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印份数类型
    /// </summary>
    public enum PrintNumberType
    {
        /// <summary>
        /// 每一次下单都打印
        /// </summary>
        [EnumDescription("每一次下单都打印")]
        EveryTime = 1,
        /// <summary>
        /// 第一次下单时打印
        /// </summary>
        [EnumDescription("第一次下单时打印")]
        FirstTime = 2,
        /// <summary>
        /// 多次下单的商品累加打印
        /// </summary>
        [EnumDescription("多次下单的商品累加打印")]
        Accumulate = 3
    }
}
