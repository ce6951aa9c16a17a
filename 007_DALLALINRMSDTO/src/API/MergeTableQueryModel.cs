namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 合并餐台模型
    /// </summary>
    public class MergeTableQueryModel : BaseModel {
        /// <summary>
        /// 合并的订单ID列表
        /// </summary>
        public string MergeOrderIds { get; set; }
        /// <summary>
        /// 撤销合并的订单ID列表
        /// </summary>
        public string CancelMergeOrderIds { get; set; }
        /// <summary>
        /// 主订单ID
        /// </summary>
        public long MainOrderId { get; set; }
    }
}
