/*
 * Cooking option as listed in the catalogue: name, id, price and an int IsRequestNum flag, with no
 * quantity fields.
 */
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
	public class ApiBasicDishCookingViewModel
	{
		[DataMember]
		public string CookingName { get; set; }

		[DataMember]
		public int DishCookingId { get; set; }

		[DataMember]
		public decimal Price { get; set; }

		[DataMember]
		public int IsRequestNum { get; set; }
	}
}
