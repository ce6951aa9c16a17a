namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 可点菜单
    /// </summary>
    public class DishMenusQueryModel {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long DiningOrderId { get; set; }
        /// <summary>
        /// 可点的菜单ID列表
        /// </summary>
        public string MenuNum { get; set; }
        /// <summary>
        /// 出现已存在的时价，折扣菜个数
        /// </summary>
        public decimal ExistsSpecialDishNum { get; set; }
    }
}
