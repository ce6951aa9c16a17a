namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 订单点菜
    /// </summary>
    public class ConfirmDishMenuQueryModel {
        /// <summary>
        /// 菜单ID
        /// </summary>
        public int MenuId { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long DiningOrderId { get; set; }
        /// <summary>
        /// 时价菜个数
        /// </summary>
        public decimal ExistsSpecialDishNum { get; set; }
    }
}
