/*
 * Order-level kitchen notice print parameters: the remark, the operator and header text fields.
 * PrintItemKitNoticeParamVModel derives from this class, so any change here also reaches item
 * notices.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class PrintOrderKitNoticeParamVModel
    {
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
        public string OrderType { get; set; }
        public string TableNo { get; set; }
        public string OrderFlowNo { get; set; }
        /// <summary>
        /// Stored as a string rather than an int, so no numeric check applies to it.
        /// </summary>
        public string PeopleNum { get; set; }
    }
}
