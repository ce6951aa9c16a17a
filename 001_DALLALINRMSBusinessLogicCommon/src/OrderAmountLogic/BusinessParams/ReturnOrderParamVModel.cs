namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// Returns a whole consumption with a reason. PrintKitBill requests a kitchen print.
    /// </summary>
    public class ReturnOrderParamVModel
    {
        public long ReasonId { get; set; }
        public string ReasonName { get; set; }
        public bool PrintKitBill { get; set; }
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
        /// 消费单Id
        /// </summary>
        public long ConsumptionId { get; set; }
    }
}
