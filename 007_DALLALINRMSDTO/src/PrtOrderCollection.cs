/*
 * Collects print requests, each pairing an order id with the order-dish ids to print. The
 * constructor creates the list, so either Add overload can be called right away.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    public class PrtOrderCollection
    {
        public PrtOrderCollection()
        {
            this.ListPrtOrder = new List<PrtOrderDTO>();
        }

        public List<PrtOrderDTO> ListPrtOrder { get; set; }

        public void Add(PrtOrderDTO order)
        {
            // A null order is skipped without error, so the list never gets a null entry through
            // this overload.
            if (order != null)
            {
                this.ListPrtOrder.Add(order);
            }
        }

        public void Add(long orderId, List<long> orderDishIds)
        {
            // There is no duplicate check, so adding the same orderId twice gives two entries. The
            // caller's list is stored as given, and a null list is accepted.
            this.ListPrtOrder.Add(new PrtOrderDTO { OrderId = orderId, ListOrderDishId = orderDishIds });
        }
    }
}
