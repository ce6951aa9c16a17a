namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 菜品单品折扣实体
    /// </summary>
    public class DishDiscountQueryModel : LoginNameModel {
        /// <summary>
        /// 餐台菜品ID
        /// </summary>
        public long OrderDishId { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public int Discount { get; set; }
        /// <summary>
        /// 折扣原因ID
        /// </summary>
        public int DishDiscountReasonId { get; set; }
        /// <summary>
        /// 折扣原因
        /// </summary>
        public string DishDiscountReason { get; set; }
    }
}
