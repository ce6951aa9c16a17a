namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 价格方案类型
    /// </summary>
    public enum PriceSchemeType
    {
        /// <summary>
        /// 时价
        /// </summary>
        Sale = 1,
        /// <summary>
        /// 特价
        /// </summary>
        SpecialPrice = 2,
        /// <summary>
        /// 会员价
        /// </summary>
        Member = 3,
        /// <summary>
        /// 折扣
        /// </summary>
        Discount = 4,
    }
}
