namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 估清摘牌方式
    /// </summary>
    public enum DishSaleOutType
    {
        /// <summary>
        /// 估清摘牌
        /// </summary>
        SaleOut = 1,
        /// <summary>
        /// 限量摘牌
        /// </summary>
        SaleOutWithNum = 2
    }
}
