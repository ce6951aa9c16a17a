namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 撤台操作
    /// </summary>
    public class CancelTableQueryModel : LoginNameModel {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
    }
}
