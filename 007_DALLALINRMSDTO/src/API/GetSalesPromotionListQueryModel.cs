namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 获取特价汇总查询条件
    /// </summary>
    public class GetSalesPromotionListQueryModel : BaseModel {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public string DishId { get; set; }
        /// <summary>
        /// 餐台
        /// </summary>
        public string DiningTableId { get; set; }
    }
}
