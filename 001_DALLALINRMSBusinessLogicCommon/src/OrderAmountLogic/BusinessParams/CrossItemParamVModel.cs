using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 划菜菜品参数
    /// </summary>
    public class CrossItemParamVModel
    {
        /// <summary>
        /// 操作人 Id
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// Items to cross off are keyed by string unique keys, not by the long item ids that other
        /// parameter models use.
        /// </summary>
        public List<string> ItemUniKeys { get; set; }
    }
}
