namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 支付状态类型
    /// 1支付中，2支付失败，3支付成功，4支付撤销，5支付撤销错误
    /// </summary>
    public enum PayStatus
    {
        /// <summary>
        /// 支付中
        /// </summary>
        PayStart = 1 ,
        /// <summary>
        /// 支付失败
        /// </summary>
        PayFail = 2 ,
        /// <summary>
        /// 支付成功
        /// </summary>
        PaySuccess = 3 ,
        /// <summary>
        /// 支付取消
        /// </summary>
        PayCancel = 4 ,
        /// <summary>
        /// 支付撤销错误
        /// </summary>
        CancelError = 5 ,
        /// <summary>
        /// 支付中
        /// </summary>
        Paying = 6,
        Refund = 7,
        RevokeWaiting = 8,
    }
}
