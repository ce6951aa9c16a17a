namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 菜品规格视图：一个菜品的一个规格一行
    /// </summary>
    public class DishUnitViewModel
    {
        /// <summary>
        /// 菜品类别ID
        /// </summary>
        public int DishTypeId { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 菜品名称（多规格时带规格名）
        /// </summary>
        public string DishName { get; set; }

        /// <summary>
        /// 菜品编码
        /// </summary>
        public string DishSerial { get; set; }

        /// <summary>
        /// 菜品拼音码
        /// </summary>
        public string DishSpell { get; set; }

        /// <summary>
        /// 规格ID
        /// </summary>
        public int DishPortionsId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string DishPortionsName { get; set; }
    }
}
