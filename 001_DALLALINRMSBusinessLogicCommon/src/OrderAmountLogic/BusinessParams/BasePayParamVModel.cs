namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// Shared payer, authoriser and amount fields for all payment types. IgnoreObligationCheck
    /// skips the obligation check when converting to a prepayment.
    /// </summary>
    public abstract class BasePayParamVModel
    {
        /// <summary>
        /// 买单操作人Id
        /// </summary>
        public long OperatorId { get; set; }

        /// <summary>
        /// 买单操作人
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// 授权人Id
        /// </summary>
        public long AuthId { get; set; }

        /// <summary>
        /// 授权人
        /// </summary>
        public string AuthName { get; set; }

        /// <summary>
        /// 付款支付金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 是否是订金单
        /// </summary>
        public bool IsForPreparePay { get; set; }

        /// <summary>
        /// 是否忽略义务方的校验,用于转预付款情况,可以直接忽略校验
        /// </summary>
        public bool IgnoreObligationCheck { get; set; }
    }
}
