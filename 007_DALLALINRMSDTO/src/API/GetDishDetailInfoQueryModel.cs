namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 获取菜品详情查询条件
    /// </summary>
    public class GetDishDetailInfoQueryModel : BaseModel {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int DishId { get; set; }
    }
}
