namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 修改服务费ViewModel
    /// </summary>
    public class ChangeServiceFeeParamVModel
    {
        /// <summary>
        /// 原因Id，全局统一用于稽核回调
        /// </summary>
        public long ReasonId { get; set; }

        /// <summary>
        /// 原因，用于打印
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// 执行人Id
        /// </summary>
        public long OperatorId { get; set; }

        /// <summary>
        /// 执行人名称
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// 授权人Id
        /// </summary>
        public long AuthId { get; set; }

        /// <summary>
        /// 授权人名称
        /// </summary>
        public string AuthName { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }
    }
}
