using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 拼并单参数（补单拼桌使用）
    /// </summary>
    public class GroupAddOrdersParamVModel
    {
        /// <summary>
        /// 主订单信息
        /// </summary>
        public GroupOrdersTableParamVModel MainOrder { get; set; }
        /// <summary>
        /// 子订单信息
        /// </summary>
        public List<GroupOrdersTableParamVModel> Tables { get; set; }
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
    }
}
