/*
 * Groups an offer record with its detail rows, and separately pairs an offer id and name with a
 * day of the week; neither class holds logic.
 */
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    public class TimeChargeOfferDTO
    {
        public TimeChargeOfferInfo Offer { get; set; }
        public List<TimeChargeOfferDetailsInfo> Details { get; set; }
    }

    public class TimeChargeOfferWithWeekDay
    {
        public MyDayOfWeek TheDayOfWeek
        {
            get;
            set;
        }

        public int TimeChargeOfferId
        {
            get;
            set;
        }

        public string OfferName
        {
            get;
            set;
        }
    }
}
