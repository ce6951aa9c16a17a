namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 积分兑换支付信息（流水成功回调用）
    /// </summary>
    public class ScorePayExtraVModel
    {
        /// <summary>
        /// 退款支付交易流水id
        /// </summary>
        public string RefundTradeNo { get; set; }
        /// <summary>
        /// 收款支付交易流水id
        /// </summary>
        public string VoucherNo { get; set; }
        /// <summary>
        /// 本金值
        /// </summary>
        public decimal PrincipalAmount { get; set; }
        /// <summary>
        /// 赠金值
        /// </summary>
        public decimal GiftAmount { get; set; }
        /// <summary>
        /// 操作前本金
        /// </summary>
        public decimal PrePrincipalAmount { get; set; }
        /// <summary>
        /// 操作后本金
        /// </summary>
        public decimal AfterPrincipalAmount { get; set; }
        /// <summary>
        /// 操作前赠金
        /// </summary>
        public decimal PreGiftAmount { get; set; }
        /// <summary>
        /// 操作后赠金
        /// </summary>
        public decimal AfterGiftAmount { get; set; }
        /// <summary>
        /// 操作前金额
        /// </summary>
        public decimal PreAmount { get; set; }
        /// <summary>
        /// 操作后金额
        /// </summary>
        public decimal AfterAmount { get; set; }
        /// <summary>
        /// 操作前积分
        /// </summary>
        public decimal PreScore { get; set; }
        /// <summary>
        /// 操作后积分
        /// </summary>
        public decimal AfterScore { get; set; }
        /// <summary>
        /// 收款支付交易流水id
        /// </summary>
        public string TradeNo { get; set; }
        /// <summary>
        /// 本金
        /// </summary>
        public decimal PrincipalPaidAmount { get; set; }
        /// <summary>
        /// 赠金
        /// </summary>
        public decimal GiftPaidAmount { get; set; }
        /// <summary>
        /// 成功时间
        /// </summary>
        public DateTime SuccessTime { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public int BizType { get; set; }
    }
}
