namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 估清摘牌模式
    /// </summary>
    public enum DishSaleOutPortionsMode
    {
        /// <summary>
        /// 指定份数
        /// </summary>
        PortionsRate = 1,
        /// <summary>
        /// 指定数量
        /// </summary>
        PortionsNum = 2
    }
}
