namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Only Fail is explicit; the rest count up, with Retring as 2.
    /// </summary>
    public enum OnlinePayResultStatus
    {
        /// <summary>
        /// 支付失败
        /// </summary>
        Fail = 0,

        /// <summary>
        /// 支付成功
        /// </summary>
        Success,

        /// <summary>
        /// 重新轮询
        /// </summary>
        Retring,

        /// <summary>
        /// 商户号验证问题
        /// </summary>
        IDCError,
        /// <summary>
        ///网络问题
        /// </summary>
        NetError
    }
}
