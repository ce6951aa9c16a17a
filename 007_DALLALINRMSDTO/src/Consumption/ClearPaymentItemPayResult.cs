/*
 * Reports success or an error message when a payment item is cleared.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.Consumption
{
    public class ClearPaymentItemPayResult
    {
        /// <summary>
        /// Starts as an empty list, so it is non-null unless reassigned.
        /// </summary>
        public List<string> CouponCancelFailMsgs { get; set; } = new List<string>();
        public bool IsSuccess { get; set; }
        public string ErrorMsg { get; set; }
    }

}
