namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 查询指定餐台的实体
    /// </summary>
    public class FindDiningTableQueryModel : BaseModel {
        /// <summary>
        /// 餐台ID
        /// </summary>
        public int TableId { get; set; }
        /// <summary>
        /// 已开台的订单ID,验证当前订单是否是该餐台订单
        /// </summary>
        public long OrderId { get; set; }
    }
}
