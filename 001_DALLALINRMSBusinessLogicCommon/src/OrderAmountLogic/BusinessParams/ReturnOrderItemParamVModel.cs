using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 退菜参数
    /// </summary>
    public class ReturnOrderItemParamVModel
    {
        /// <summary>
        /// Maps each item id to the quantity to return. Quantities are decimal, so partial
        /// quantities fit.
        /// </summary>
        public Dictionary<long, decimal> ItemIdNumMaps { get; set; }
        /// <summary>
        /// 退菜原因Id
        /// </summary>
        public long ReasonId { get; set; }
        /// <summary>
        /// 退菜原因名称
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
        /// PrintKitBill requests a kitchen print, and ReturnType classifies the return.
        /// </summary>
        public bool PrintKitBill { get; set; }
        public OrderDishReturnType ReturnType { get; set; }
    }
}
