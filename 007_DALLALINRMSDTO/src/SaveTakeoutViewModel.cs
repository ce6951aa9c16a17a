/*
 * Collects the input for saving a takeout order. It holds the customer's phone, name, gender and
 * address, the delivery staff id, a remark, self-pickup and invoice flags, and the expected
 * arrival time.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    public class SaveTakeoutViewModel
    {
        public string Telephone { get; set; }

        public string UserName { get; set; }

        public string Address { get; set; }

        public int SendStaffId { get; set; }

        public int Gender { get; set; }

        public string Remark { get; set; }

        public bool SelfTaken { get; set; }

        public bool RequireInvoice { get; set; }

        public DateTime ExpectedArrival { get; set; }
    }
}
