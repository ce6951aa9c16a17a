using DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 挂账支付信息（流水成功回调用）
    /// </summary>
    public class CreditExtraVModel
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public int BizType { get; set; }

        /// <summary>
        /// 成功时间
        /// </summary>
        public DateTime SuccessTime { get; set; }

        /// <summary>
        /// 挂账对象名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 挂账对象联系方式
        /// </summary>
        public string CustomerPhone { get; set; }

        /// <summary>
        /// 客户类型
        /// </summary>  
        public CreditCustomerType CustomerType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 授权额度
        /// </summary>
        public decimal CreditLimitAmount { get; set; }

        /// <summary>
        /// 操作前待还款金额
        /// </summary>
        public decimal PendingRepaymentAmount { get; set; }

        /// <summary>
        /// 操作前可用额度【-1不限制】
        /// </summary>
        public decimal RemainAmount { get; set; }

        /// <summary>
        /// 操作后授权额度
        /// </summary>
        public decimal AftertCreditLimitAmount { get; set; }

        /// <summary>
        /// 操作后待还款金额
        /// </summary>
        public decimal AfterPendingRepaymentAmount { get; set; }

        /// <summary>
        /// 操作后可用额度【-1不限制】
        /// </summary>
        public decimal AfterRemainAmount { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 退款方的交易流水号
        /// </summary>
        public string RefundNo { get; set; }

        /// <summary>
        /// 收款方的交易流水号
        /// </summary>
        public string VoucherNo { get; set; }

        /// <summary>
        ///  交易流水号
        /// </summary>
        public string TradeNo { get; set; }
    }
}
