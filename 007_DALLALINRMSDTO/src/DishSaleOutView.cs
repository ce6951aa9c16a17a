/*
 * Wraps a dish stop-sale record together with the dish data it refers to, and is marked
 * Serializable so both travel as one object.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
    [System.Serializable]
    public class DishSaleOutView
    {
        /// <summary>
        /// 菜品停售数据
        /// </summary>
        public DishSaleOutInfo Info { get; set; }

        /// <summary>
        /// 菜品数据(对象列表有冗余数据，需要取菜品数据时在这个字段取数据)
        /// </summary>
        public DishInfo DishInfo { get; set; }
    }
}
