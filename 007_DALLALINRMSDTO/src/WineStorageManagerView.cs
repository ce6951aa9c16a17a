/*
 * Describes one wine storage record with its serial number, customer and mobile, id, stored and
 * remaining quantities, remark, creation and expiry dates, status code and creator id.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    public class WineStorageManagerView
    {
        public string SerialNum { get; set; }

        public string Mobile { get; set; }

        public string CustomerName { get; set; }

        public long Id { get; set; }

        public decimal SaveNum { get; set; }

        public string Remark { get; set; }

        public decimal LeftNum { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime ExpireDate { get; set; }

        public int StorageStatus { get; set; }

        public int CreatedBy { get; set; }
    }
}
