namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 挂账参数
    /// </summary>
    public class CreditPayParamVModel : BasePayParamVModel
    {
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 挂账人 id
        /// </summary>
        public long CreditorId { get; set; }
        /// <summary>
        /// 挂账人 名称
        /// </summary>
        public string CreditorName { get; set; }
        /// <summary>
        /// 挂账人 手机号
        /// </summary>
        public string CreditorPhone { get; set; }
        /// <summary>
        /// 挂账人信誉度额度
        /// </summary>
        public decimal CreditLimitAmount { get; set; }
        /// <summary>
        /// 待还款额度计算基数
        /// </summary>
        public decimal PendingRepaymentAmount { get; set; }
    }
}
