namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Saleout
{
    /// <summary>
    /// Values are single bits (1 and 2) so they can be combined with |. The combination Restaurant
    /// | Snack equals 3, which no named member holds. The enum has no [Flags] attribute, so
    /// ToString prints the combined value as the number 3.
    /// </summary>
    public enum SaleoutContextScope
    {
        /// <summary>
        /// 餐厅
        /// </summary>
        Restaurant = 1 << 0,
        /// <summary>
        /// 快餐
        /// </summary>
        Snack = 1 << 1,
    }
}
