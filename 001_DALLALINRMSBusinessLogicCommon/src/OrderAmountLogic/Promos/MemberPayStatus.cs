namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    /// <summary>
    /// 会员支付状态
    /// </summary>
    public enum MemberPayStatus
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 部分支付
        /// </summary>
        PartPay = 1,

        /// <summary>
        /// 全部
        /// </summary>
        All = 2,
    }
}
