/*
 * Holds only the operator's id and name for printing a preview bill.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class PrintPreviewBillParamVModel
    {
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
