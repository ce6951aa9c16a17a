namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 充值状态
    /// </summary>
    public enum RechargeStatus
    {
        /// <summary>
        /// Zero is the default, so an unset status reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 充值准备（调下单接口后）
        /// </summary>
        PreRecharge = 1,

        Successed = 2,

        Failed = 3
    }
}
