/*
 * Holds a table's Id, the id of its floor and a FloorDishPriceType value.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    public class TableVModel
    {
        public long TableId { get; set; }
        public long FloorId { get; set; }
        public FloorDishPriceType PriceType { get; set; }
    }
}
