using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// Receipt kinds use steps of 10, which leaves room for new kinds between existing ones.
    /// </summary>
    public enum PrtBillType
    {
        /// <summary>
        /// 发卡小票
        /// </summary>
        [EnumDescription("发卡小票")]
        CardSendBill = 10,
        /// <summary>
        /// 充值小票
        /// </summary>
        [EnumDescription("充值小票")]
        CardRechargeBill = 20,
        /// <summary>
        /// 余额调整
        /// </summary>
        [EnumDescription("余额调整小票")]
        CardAdjustBalanceBill = 30,
        /// <summary>
        /// 积分调整
        /// </summary>
        [EnumDescription("积分调整小票")]
        CardAdjustScoreBill = 40,
        /// <summary>
        /// 兑换票券
        /// </summary>
        [EnumDescription("兑换票券小票")]
        DishExchangeBill = 50,
        /// <summary>
        /// 兑换充值
        /// </summary>
        [EnumDescription("兑换充值小票")]
        AmountExchangeBill = 60,
        /// <summary>
        /// 补卡小票
        /// </summary>
        [EnumDescription("补卡小票")]
        CardRepairBill = 70,
        /// <summary>
        /// 换卡小票
        /// </summary>
        [EnumDescription("换卡小票")]
        CardChangeBill = 80,
        /// <summary>
        /// 退卡小票
        /// </summary>
        [EnumDescription("退卡小票")]
        CardReturnBill = 90,


        /// <summary>
        /// Credit repayment receipt, value 100.
        /// </summary>
        [EnumDescription("挂账还款小票")]
        CreditPayBill = 100
    }
}
