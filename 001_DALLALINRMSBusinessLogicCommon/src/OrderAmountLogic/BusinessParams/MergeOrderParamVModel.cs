/*
 * Names the source order and the target order of a merge, plus the operator; it has no authorizer
 * fields.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class MergeOrderParamVModel
    {
        public long FromOrderId { get; set; }
        public long ToOrderId { get; set; }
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
