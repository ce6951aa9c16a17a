namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 权益类别
    /// </summary>
    public enum MemCardTypeDiscountsType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 会员折扣
        /// </summary>
        MemberDiscount = 1,
        /// <summary>
        /// 会员价
        /// </summary>
        MemberPrice = 2
    }
}
