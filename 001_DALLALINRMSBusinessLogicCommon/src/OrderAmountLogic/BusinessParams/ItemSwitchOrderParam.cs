using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 菜品转单参数
    /// </summary>
    public class ItemSwitchOrderParam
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
        /// 待转菜品Id集合
        /// </summary>
        public List<long> OrderItemIds { get; set; }
        /// <summary>
        /// 目标订单Id
        /// </summary>
        public long AimOrderId { get; set; }
        /// <summary>
        /// 目标餐台Id
        /// </summary>
        public long AimTableId { get; set; }
    }
}
