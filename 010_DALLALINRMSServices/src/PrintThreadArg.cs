/*
 * Carries the order id, consumption id and tag-print flag into the background cashier print task.
 */
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Services
{
    internal class PrintThreadArg
    {
        public long DiningOrderId { get; set; }

        public long ConsumptionId { get; set; }

        public bool IsPrintTagBill { get; set; }

        public MergeTablePrtType MergeType { get; set; }
    }
}
