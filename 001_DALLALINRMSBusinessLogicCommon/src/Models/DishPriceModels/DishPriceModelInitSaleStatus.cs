namespace DALLALIN.RMS.BusinessLogicCommon.Models.DishPriceModels
{
    /// <summary>
    /// Starts at 1, so 0 means none of these sale states. Every member describes a dish that is on
    /// sale; they differ only in how time slots apply.
    /// </summary>
    public enum DishPriceModelInitSaleStatus
    {
        /// <summary>
        /// 在售，且不存在时段
        /// </summary>
        SaleNoTimeSpan = 1,
        /// <summary>
        /// 在售，当前时段可售
        /// </summary>
        CurrentTimeSpanSale = 2,
        /// <summary>
        /// 在售，当前时段不可售
        /// </summary>
        CurrentTimeSpanDisabledSale = 3,
    }
}
