/*
 * Pairs one order id with a list of order-dish ids; the list stays null until assigned.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    public class PrtOrderDTO
    {
        public long OrderId { get; set; }
        public List<long> ListOrderDishId { get; set; }
    }
}
