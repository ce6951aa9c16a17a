namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 明细项其他的计算额
    /// </summary>
    public class ItemOtherAmountVModel
    {
        /// <summary>
        /// 实收
        /// </summary>
        public decimal ActualAmount { get; set; }

        /// <summary>
        /// 优惠
        /// </summary>
        public decimal PromoAmount { get; set; }

        /// <summary>
        /// 已支付优惠
        /// </summary>
        public decimal OtherPromoAmount { get; set; }

        /// <summary>
        /// 记入营收
        /// </summary>
        public decimal IncomeAmount { get; set; }

    }
}
