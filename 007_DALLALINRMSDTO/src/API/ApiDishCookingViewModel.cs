/*
 * Cooking option on an ordered dish line. Unlike ApiBasicDishCookingViewModel, it has decimal
 * ordered and returned counts and an IsManual flag.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
	public class ApiDishCookingViewModel
	{
		[DataMember]
		public string CookingName { get; set; }

		[DataMember]
		public int DishCookingId { get; set; }

		[DataMember]
		public decimal Price { get; set; }

		[DataMember]
		public decimal DishCookingNum { get; set; }


		[DataMember]
		public decimal ReturnedDishCookingNum { get; set; }

		[DataMember]
		public int IsManual { get; set; }
	}
}
