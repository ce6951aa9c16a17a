namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 时价点菜确认称重
    /// </summary>
    public class ConfirmWeightQueryModel : BaseModel {
        /// <summary>
        /// 点菜ID
        /// </summary>
        public long OrderDishId { get; set; }
        /// <summary>
        /// 时价菜称重重量
        /// </summary>
        public decimal Weight { get; set; }
    }
}
