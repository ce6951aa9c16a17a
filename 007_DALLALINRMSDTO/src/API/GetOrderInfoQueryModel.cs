namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 包含订单ID的模型
    /// </summary>
    public class GetOrderInfoQueryModel : BaseModel {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
    }
}
