/*
 * Options for placing dishes on an order: print flags, a sold-out check flag, a cross-dish flag,
 * the item group keys, the operator, and a WctOrder of type OrderData.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class OrderDishParam
    {
        public bool PrintKitBill { get; set; }
        public bool CheckSaleout { get; set; }
        public bool IsCrossDish { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
        public List<string> GroupUniKeys { get; set; }
        public bool IsOrderDish { get; set; }
        public bool PrintTableBill { get; set; }
        public OrderData WctOrder { get; set; }
    }
}
