/*
 * Holds the order count, head count and sales amount for one time-span bucket.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    public class TimeFramePassengerFlowViewModel
    {
        public int TimeSpan { get; set; }
        public int OrderCount { get; set; }
        public decimal PeopleNum { get; set; }
        public decimal TradeMoney { get; set; }
    }
}
