/*
 * Holds one takeout delivery record together with its order's serial number, bill date, recipient
 * details, amount and status flags for display; it has no logic of its own.
 */
using System;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
   public class TakeoutDeliveryViewModel
    {
       public TakeoutDeliveryInfo Delivery { get; set; }
       public string SerialNumber { get; set; }
       public DateTime BillDate { get; set; }
       public string Num { get; set; }
       public string RecipientName { get; set; }
       public string RecipientPhone { get; set; }
       public string RecipientAddress { get; set; }
       /// <summary>
       /// Plain int code; the class puts no limit on its range.
       /// </summary>
       public int ConsumptionStatus { get; set; }
       public decimal Amount { get; set; }
       public bool IsReturn { get; set; }
       public bool UserCancel { get; set; }
       public bool IsSelfTaken { get; set; }
    }
}
