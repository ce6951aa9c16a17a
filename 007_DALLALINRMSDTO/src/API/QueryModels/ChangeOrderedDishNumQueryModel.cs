namespace DALLALIN.RMS.DTO.API.QueryModels
{
    /// <summary>
    /// Identifies one order line by OrderId plus OrderDishId and carries its new portion count.
    /// DishNum is decimal, so fractional portions can be represented.
    /// </summary>
    public class ChangeOrderedDishNumQueryModel
    {
        /// <summary>
        /// 订单标识
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 订单明细标识
        /// </summary>
        public long OrderDishId { get; set; }

        /// <summary>
        /// 份数
        /// </summary>
        public decimal DishNum { get; set; }
    }
}
