namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 单据序列类型
    /// </summary>
    public enum SerialNumberType
    {
        /// <summary>
        /// 流水编号
        /// </summary>
        OrderLog = 1,

        /// <summary>
        /// 账单编号
        /// </summary>
        DiningOrder = 2,

        /// <summary>
        /// 消费编号
        /// </summary>
        Consumption = 3,

        /// <summary>
        /// 充值编号
        /// </summary>
        Recharge = 4,

        /// <summary>
        /// 挂账编号
        /// </summary>
        Credit = 5,

        /// <summary>
        /// 批次号
        /// </summary>
        Batch = 6,

        /// <summary>
        /// 时价方案
        /// </summary>
        SaleScheme = 7,

        /// <summary>
        /// 特价方案
        /// </summary>
        SpecialPriceScheme = 8,

        /// <summary>
        /// 会员方案
        /// </summary>
        MemberScheme = 9,

        /// <summary>
        /// 折扣方案
        /// </summary>
        DiscountScheme = 10,
        /// <summary>
        /// Carries no comment; keep number eleven fixed, since OrderToPay follows it as twelve and
        /// the numbers may be stored as sequence keys. Values one to ten pair with document kinds
        /// and price schemes, so adding a kind means adding the next free number, not reusing one.
        /// </summary>
        SnackTakeNumber = 11,

        /// <summary>
        /// 订金转正式单
        /// </summary>
        OrderToPay=12,
    }
}
