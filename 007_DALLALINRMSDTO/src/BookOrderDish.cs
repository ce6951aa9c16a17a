namespace DALLALIN.RMS.DTO
{
    using System;

    /// <summary>
    /// One dish line ordered together with a reservation, with its name and unit kept as display
    /// text.
    /// </summary>
    [Serializable]
    public class BookOrderDish
    {
        /// <summary>
        /// 菜品Id
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName { get; set; }

        /// <summary>
        /// 菜品单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal DishNum { get; set; }
    }
}
