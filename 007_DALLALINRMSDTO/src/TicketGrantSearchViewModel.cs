/*
 * Holds one row of search results that mixes member fields and customer fields in a flat shape.
 * CreditLimitAmount and ID are strings, so their formatting is set by whoever fills them.
 */
using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
    public class TicketGrantSearchViewModel
    {

        public string MemberNumber { get; set; }
        public string LevelName { get; set; }
        public string MemberName { get; set; }
        public string Membermobile { get; set; }
        public int CardLevelId { get; set; }
        //客户
        public string CustomerSerial { get; set; }
        public string CustomerName { get; set; }
        public string CreditLimitAmount { get; set; }
        public string CustomerMobile { get; set; }
        public string ID { get; set; }
    }
}
