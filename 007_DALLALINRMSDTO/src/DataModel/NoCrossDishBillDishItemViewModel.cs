/*
 * Carries one dish line: a name and a decimal quantity, which allows fractional amounts.
 */
namespace DALLALIN.RMS.DTO.DataModel
{
	public class NoCrossDishBillDishItemViewModel
	{
		public string Name { get; set; }

        public decimal Num { get; set; }
	}
}
