/*
 * Summarises a customer's reservation history: how many reservations there were, how many led to
 * consumption, the consumption total, and the dishes consumed with their decimal quantities.
 */
namespace DALLALIN.RMS.DTO
{
    using System.Collections.Generic;

    public class CustomerReservationHistoryViewModel
    {
        public int ReservationTimes { get; set; }
        public int ReservationConsumptionTimes { get; set; }
        public decimal ConsumptionAmount { get; set; }
        public List<ReservationConsumptionDish> Dishes { get; set; }
        public class ReservationConsumptionDish
        {
            public string DishName { get; set; }
            public decimal DishNum { get; set; }
        }
    }
}
