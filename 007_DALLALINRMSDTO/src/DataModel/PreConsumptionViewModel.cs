/*
 * Records one pre-consumption entry: its id, creator, creation time, a decimal amount, and the
 * string TableId and Serial.
 */
using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    public class PreConsumptionViewModel
    {
        public long PreConsumptionId { get; set; }

        public DateTime CreatedOn { get; set; }

        public int CreatedBy { get; set; }

        public decimal Amount { get; set; }

        public string TableId { get; set; }

        public string Serial { get; set; }
    }
}
