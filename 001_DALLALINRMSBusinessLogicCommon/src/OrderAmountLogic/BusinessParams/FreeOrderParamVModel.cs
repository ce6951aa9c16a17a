namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 赠送
    /// </summary>
    public class FreeOrderParamVModel
    {
        /// <summary>
        /// 赠送原因Id
        /// </summary>
        public long ReasonId { get; set; }
        /// <summary>
        /// 赠送原因名称
        /// </summary>
        public string ReasonName { get; set; }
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
        /// Whether to print the settlement bill after the order is given free.
        /// </summary>
        public bool PrintSettleBill { get; set; }
    }
}
