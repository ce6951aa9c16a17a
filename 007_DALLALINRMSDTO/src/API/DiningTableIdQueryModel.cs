namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 就餐餐台ID列表实体
    /// </summary>
    public class DiningTableIdQueryModel : BaseModel {
        /// <summary>
        /// 餐台ID列表,用英文逗号分割
        /// </summary>
        public string DiningTableId { get; set; }
    }
}
