namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Zero means no customer is attached.
    /// </summary>
    public enum OrderUserType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 微信粉
        /// </summary>
        Fans = 1,
        /// <summary>
        /// 零售客户
        /// </summary>
        OfflineCustomer = 2,
        /// <summary>
        /// 会员
        /// </summary>
        Member = 3
    }
}
