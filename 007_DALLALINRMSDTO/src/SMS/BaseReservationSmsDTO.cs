/*
 * Adds the reservation fields that reservation SMS messages fill in to the shop, operation date
 * and time, and operator fields inherited from BaseSmsDTO. Every field is a string, so values must
 * be formatted before they are set.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.SMS
{
    // 预定确认，预定取消，预定到店短信用到的参数
    public class BaseReservationSmsDTO : BaseSmsDTO
    {
        public string Name { get; set; } 
        public string Gender { get; set; }    
        public string ReservationBillNum { get; set; }      
        /// <summary>
        /// Arrival and expiry are each split into separate date and time strings. Nothing here
        /// joins or checks them, so each part is used exactly as the caller set it.
        /// </summary>
        public string ArriveDate { get; set; } 
        public string ArriveTime { get; set; }    
        public string ExpireDate { get; set; }   
        public string ExpireTime { get; set; }   
        public string TimeOut { get; set; }   
        public string BusinessTimespan { get; set; }   
        public string PeopleNum { get; set; }   
        public string TableNum { get; set; }
        public string ReserationTable { get; set; }
        public string PayPattern { get; set; }    
        public string DownPayment { get; set; }    
        public string SalesMan { get; set; }    
        public string CustomerMessage { get; set; }   
        public string Remark { get; set; }   
    }
}
