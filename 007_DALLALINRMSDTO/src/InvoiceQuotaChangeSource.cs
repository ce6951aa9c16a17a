namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Numbering starts at 1; a reversed recharge has its own code.
    /// </summary>
    public enum InvoiceQuotaChangeSource
    {
        /// <summary>
        /// 充值
        /// </summary>
        Recharge = 1,

        /// <summary>
        /// 消费
        /// </summary>
        Order = 2,

        /// <summary>
        /// 充值撤销
        /// </summary>
        RechargeRevocation = 3,

        /// <summary>
        /// 其他
        /// </summary>
        Other = 4,
    }
}
