namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 订单模型
    /// </summary>
    public class OrderQueryModel {
        /// <summary>
        /// 店4订单ID
        /// </summary>
        public long DiningOrderId { get; set; }
    }
}
