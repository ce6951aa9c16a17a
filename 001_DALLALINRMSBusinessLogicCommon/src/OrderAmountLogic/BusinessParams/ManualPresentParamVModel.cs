using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 手动赠送参数
    /// </summary>
    public class ManualPresentParamVModel
    {
        /// <summary>
        /// 菜品Id与数量映射
        /// </summary>
        public Dictionary<long, decimal> ItemIdNumMaps { get; set; }
        /// <summary>
        /// Items to give away are mapped from item id to quantity. Quantities are decimal, so
        /// fractional amounts fit.
        /// </summary>
        public string UniFlag { get; set; }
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
        /// Amount is passed alongside the quantity map and is not derived from it here.
        /// </summary>
        public decimal Amount { get; set; }
    }
}
