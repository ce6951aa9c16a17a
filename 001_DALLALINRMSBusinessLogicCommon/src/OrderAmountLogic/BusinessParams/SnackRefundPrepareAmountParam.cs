using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// Refund for a consumption. RefundPayMaps maps long ids to decimal amounts alongside the total
    /// RefundAmount.
    /// </summary>
    public class SnackRefundPrepareAmountParam
    {
        /// <summary>
        /// 消费单Id
        /// </summary>
        public long ConsumptionId { get; set; }
        public decimal RefundAmount { get; set; }
        public Dictionary<long, decimal> RefundPayMaps { get; set; }
        /// <summary>
        /// 权限人
        /// </summary>
        public long AuthId { get; set; }
        /// <summary>
        /// 权限人姓名
        /// </summary>
        public string AuthName { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
    }
}
