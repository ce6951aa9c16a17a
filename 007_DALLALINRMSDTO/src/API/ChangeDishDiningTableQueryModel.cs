namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 换菜换台
    /// </summary>
    public class ChangeDishDiningTableQueryModel : BaseModel {
        /// <summary>
        /// 餐台菜品ID
        /// </summary>
        public long OrderDishId { get; set; }
        /// <summary>
        /// 原餐台ID
        /// </summary>
        public int OriginalTableId { get; set; }
        /// <summary>
        /// 原订单ID
        /// </summary>
        public long OriginalDiningOrderId { get; set; }
        /// <summary>
        /// 目标餐台ID
        /// </summary>
        public int AimTableId { get; set; }
        /// <summary>
        /// 目标订单ID
        /// </summary>
        public long AimOrderId { get; set; }
    }
}
