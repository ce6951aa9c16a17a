namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 退款状态类型
    /// 1退款中，2退款失败，3退款成功
    /// </summary>
    public enum RefundStatus
    {
        /// <summary>
        /// 退款中
        /// </summary>
        Start = 1 ,
        /// <summary>
        /// 退款失败
        /// </summary>
        Fail = 2 ,
        /// <summary>
        /// 退款成功
        /// </summary>
        Success = 3
    }
}
