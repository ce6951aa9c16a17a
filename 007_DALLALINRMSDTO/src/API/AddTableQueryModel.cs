namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 添加就餐餐台
    /// </summary>
    public class AddTableQueryModel : BaseModel {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long MainOrderId { get; set; }
        /// <summary>
        /// 餐台ID
        /// </summary>
        public string DiningTableIds { get; set; }
        /// <summary>
        /// 就餐人数
        /// </summary>
        public int PeopleNum { get; set; }
        /// <summary>
        /// 如果时段受限，是否强制开台
        /// </summary>
        public int ForceOpen { get; set; }
        /// <summary>
        /// 营业时段ID
        /// </summary>
        public int BusinessTimespanId { get; set; }
    }
}
