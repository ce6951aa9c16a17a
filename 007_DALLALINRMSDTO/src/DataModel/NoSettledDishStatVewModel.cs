/*
 * Holds one row of per-dish statistics: dish, unit and category names, decimal quantity and amount
 * totals, plus DishSerial and DishSpell strings.
 */
namespace DALLALIN.RMS.DTO.DataModel
{
	public class NoSettledDishStatVewModel
	{
		public string DishName { get; set; }

		public string UnitName { get; set; }

		public string CategoryName { get; set; }

		public decimal TotalNum { get; set; }

		public decimal TotalAmount { get; set; }

		public string DishSerial { get; set; }

		public string DishSpell { get; set; }
	}
}
