namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 取号菜品交叉表ViewModel
    /// </summary>
    public class TakeMealCrossViewModel
    {
        /// <summary>
        /// 菜品Id
        /// </summary>
        public int DishId { get; set; }
        /// <summary>
        /// 菜品分类ID
        /// </summary>
        public int DishTypeId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal DishNum { get; set; }
        /// <summary>
        /// 分表名称
        /// </summary>
        public string TakeNumberOrderTableName { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        /// 菜品单位
        /// </summary>
        public string UnitName { get; set; }

    }
}
