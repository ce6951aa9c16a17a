/*
 * Describes one stored item by its storage and detail ids, serial number, customer, dish and unit,
 * position, status, dates, remarks, a price, and stored, remaining and fetch quantities. The
 * quantities are decimals, so fractional amounts fit.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    public class WineStorageFetchDishView
    {
        public long SaveId { get; set; }

        public long DetailId { get; set; }

        public string SerialNum { get; set; }

        public string CustomerName { get; set; }

        public string DishName { get; set; }

        public string UnitName { get; set; }

        public decimal SaveNum { get; set; }

        public decimal LeftNum { get; set; }

        public string Position { get; set; }

        public int Status { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime ExpiryDate { get; set; }

        public string Remark { get; set; }

        public string DishRemark { get; set; }

        public decimal AccessPrice { get; set; }

        public decimal FetchNum { get; set; }
    }
}
