namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 储值限制
    /// </summary>
    public enum MemCardTypeLimitStoreType
    {
        /// <summary>
        /// 无限制
        /// </summary>
        None = 0,
        /// <summary>
        /// 赠送
        /// </summary>
        GiftAmount = 1,
        /// <summary>
        /// 本金和赠送
        /// </summary>
        PrincipalAndGiftAmount = 2

    }
}
