/*
 * Pairs a dish id with three image path strings in large, medium and small sizes.
 */
namespace DALLALIN.RMS.DTO
{
    public class DishImageViewModel
    {
        public int DishId { get; set; }
        public string BigImage { get; set; }
        public string MidImage { get; set; }
        public string SmallImage { get; set; }
    }
}
