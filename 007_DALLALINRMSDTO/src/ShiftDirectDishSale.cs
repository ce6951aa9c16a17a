/*
 * Holds one dish's sales for one unit during a shift, along with the remaining quantity derived
 * from them.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    [Serializable]
    public class ShiftDirectDishSale
    {
        public int DishId { get; set; }
        public int UnitId { get; set; }
        public string UnitName { get; set; }
        public string DishName { get; set; }
        public decimal LastSaleNum { get; set; }
        public decimal DishSaleNum { get; set; }
        /// <summary>
        /// Remaining equals the last quantity minus the quantity sold: 10 − 3 = 7. It goes negative
        /// when sales exceed the last quantity.
        /// </summary>
        public decimal RetainSaleNum { get { return this.LastSaleNum - this.DishSaleNum; } }
    }
}
