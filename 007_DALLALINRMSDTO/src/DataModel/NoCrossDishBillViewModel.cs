/*
 * Groups a shop's dish lines for one business date and operator. TotalNum is set on its own, not
 * computed from Dishes.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
	public class NoCrossDishBillViewModel
	{
		public string ShopName { get; set; }

		public DateTime BusinessDate { get; set; }

		public string Operator { get; set; }

        public decimal TotalNum { get; set; }

        public List<NoCrossDishBillDishItemViewModel> Dishes { get; set; }
	}
}
