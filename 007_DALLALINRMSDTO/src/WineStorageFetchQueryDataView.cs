/*
 * Describes one fetch from wine storage. It joins the save's serial number and customer with the
 * fetch's serial number, customer, dish, quantity, time, remark, staff id and record id.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    public class WineStorageFetchQueryDataView
    {
        public string SaveSerialNum { get; set; }

        public string FetchSerialNum { get; set; }

        public string SaveCustomerName { get; set; }

        public string Mobile { get; set; }

        public string DishName { get; set; }

        public string UnitName { get; set; }

        public decimal FetchNum { get; set; }

        public string FetchCustomerName { get; set; }

        public DateTime FetchDateTime { get; set; }

        public string FetchRemark { get; set; }

        public int FetchStaffId { get; set; }

        public long StorageTakeId { get; set; }
    }
}
