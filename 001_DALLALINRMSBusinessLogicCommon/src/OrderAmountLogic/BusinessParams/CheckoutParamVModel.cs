using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// Carries who performs a checkout and, separately, who authorizes it, so the two people can
    /// differ. PrintSettleBill only asks for a settlement bill to be printed.
    /// </summary>
    public class CheckoutParamVModel
    {
        /// <summary>
        /// 当前操作人 Id
        /// </summary>
        public long OperatorId { get; set; }

        /// <summary>
        /// 当前操作人姓名
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// 权限人 Id
        /// </summary>
        public long AuthId { get; set; }

        /// <summary>
        /// 权限人姓名
        /// </summary>
        public string AuthName { get; set; }

        /// <summary>
        /// 是否打印结账单
        /// </summary>
        public bool PrintSettleBill { get; set; }
    }
}
