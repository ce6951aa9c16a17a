namespace DALLALIN.RMS.DTO.API {
    /// <summary>
    /// 菜品列表模型
    /// </summary>
    public class DishListQueyMode : BaseModel {
        /// <summary>
        /// 餐台ID
        /// </summary>
        public int DiningTableId { get; set; }
    }
}
