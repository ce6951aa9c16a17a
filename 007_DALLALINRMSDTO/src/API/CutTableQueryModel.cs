namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 并台后分台
    /// </summary>
    public class CutTableQueryModel : BaseModel {
        /// <summary>
        /// 餐台ID
        /// </summary>
        public int DiningTableId { get; set; }
        /// <summary>
        /// 就餐人数
        /// </summary>
        public int PeopleNum { get; set; }
        /// <summary>
        /// 营业时段ID
        /// </summary>
        public int BusinessTimespanId { get; set; }
    }
}
