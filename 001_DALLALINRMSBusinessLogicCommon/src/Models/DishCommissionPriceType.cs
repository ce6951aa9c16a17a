namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// Starts at 1, so default(DishCommissionPriceType) is neither real price nor retail price.
    /// </summary>
    public enum DishCommissionPriceType
    {
        /// <summary>
        /// 实价
        /// </summary>
        RealPrice = 1,
        /// <summary>
        /// 零售价
        /// </summary>
        OriginalPrice = 2,
    }
}
