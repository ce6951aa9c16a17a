/*
 * Holds one stock quantity, keyed by dish id and unit id.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    [Serializable]
    public class ShiftDirectStockModel
    {
        public int DishId { get; set; }
        public int UnitId { get; set; }
        public decimal StockNum { get; set; }
    }
}
