namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 复制点菜
    /// </summary>
    public class CopyDiningOrderQueryModel : BaseModel {
        /// <summary>
        /// 原餐台ID
        /// </summary>
        public string TableId { get; set; }
        /// <summary>
        /// 目标餐台IDS
        /// </summary>
        public string AimTableIds { get; set; }
    }
}
