namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 手动抹零参数
    /// </summary>
    public class ManualRoundoffParamVModel
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 权限人
        /// </summary>
        public long AuthId { get; set; }
        /// <summary>
        /// 权限人姓名
        /// </summary>
        public string AuthName { get; set; }
        /// <summary>
        /// The amount to round off, supplied by the caller with the operator and authorizer.
        /// </summary>
        public decimal Amount { get; set; }
    }
}
