/*
 * Parameters for returning part of a consumption's items with a refund: which items and how many,
 * the per-payment refund split, the reason, the operator, the authorizer and the print flags.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class OrderItemPartReturnParamVModel
    {
        /// <summary>
        /// 消费单Id
        /// </summary>
        public long ConsumptionId { get; set; }
        /// <summary>
        /// Maps an item id to the quantity returned; being a decimal, the quantity can be
        /// fractional, such as 0.5.
        /// </summary>
        public Dictionary<long, decimal> ItemIdNumMaps { get; set; }
        /// <summary>
        /// Each entry maps a long id to a decimal amount; nothing in this class ties these amounts
        /// to RefundAmount.
        /// </summary>
        public Dictionary<long, decimal> RefundPayMaps { get; set; }
        public decimal RefundAmount { get; set; }
        public long ReasonId { get; set; }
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
        public bool PrintSettleBill { get; set; }
        public bool PrintKitBill { get; set; }
    }
}
