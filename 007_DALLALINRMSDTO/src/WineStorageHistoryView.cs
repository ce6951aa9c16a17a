/*
 * Summarises one wine storage record by its serial number, id, customer, stored and remaining
 * quantities, and creation time.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    public class WineStorageHistoryView
    {
        public string SerialNum { get; set; }

        public long Id { get; set; }

        public string CustomerName { get; set; }

        public decimal SaveNum { get; set; }

        public decimal LeftNum { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
