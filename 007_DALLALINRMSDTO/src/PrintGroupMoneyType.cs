using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印分组金额类型
    /// </summary>
    public enum PrintGroupMoneyType
    {
        /// <summary>
        /// 总金额
        /// </summary>
        [EnumDescription("商品金额")]
        SumMoney = 1,

        /// <summary>
        /// 总折后金额
        /// </summary>
        [EnumDescription("折后金额")]
        SumAterDiscountMoney = 2,

        /// <summary>
        /// 总原价金额
        /// </summary>
        [EnumDescription("原价金额")]
        SumBaseMoney = 3
    }
}
