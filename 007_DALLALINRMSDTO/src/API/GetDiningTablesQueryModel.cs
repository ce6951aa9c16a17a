namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 获取餐台信息
    /// </summary>
    public class GetDiningTablesQueryModel : BaseModel {
        /// <summary>
        /// 餐台状态
        /// </summary>
        public string TableStatus { get; set; }
        /// <summary>
        /// 餐台类型
        /// </summary>
        public int DiningTableTypeId { get; set; }
        /// <summary>
        /// 楼层ID
        /// </summary>
        public int FloorId { get; set; }
        /// <summary>
        /// 指定的餐台ID
        /// </summary>
        public int TableId { get; set; }
    }
}
