using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 付款方式的营收属性（payment_pattern.payment_property）：决定用该付款方式结算的账单营业收入怎么记。
    /// 1 与 EnumNo.Yes 相同，表示按付款金额计营收；0 表示不计营收。
    /// </summary>
    public enum PaymentPropertyEnum
    {
        /// <summary>
        /// 不计营收：营业收入记 0
        /// </summary>
        [EnumDescription("不计营收")]
        FreeOfSettlement = 0,

        /// <summary>
        /// 正常结算：营业收入按应付金额
        /// </summary>
        [EnumDescription("正常结算")]
        NormalSettlement = 1,

        /// <summary>
        /// 佣金结算：营业收入按平台结算金额（扣除平台佣金后）
        /// </summary>
        [EnumDescription("佣金结算")]
        CommissionSettlement = 2
    }
}
