namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 修改餐台单头
    /// </summary>
    public class ModifyTableHeaderQueryModel : LoginNameModel {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 就餐人数
        /// </summary>
        public int PeopleNum { get; set; }
        /// <summary>
        /// 营业时段ID
        /// </summary>
        public int BusinessTimespanId { get; set; }
        /// <summary>
        /// 服务员ID
        /// </summary>
        public int WaiterId { get; set; }
        /// <summary>
        /// 堂吃备注
        /// </summary>
        public string DiningRemark { get; set; }
    }
}
