/*
 * Carries one return request for a single order dish: its id and order id, the quantity, a reason
 * text and reason id, payment items, the authorizer, and the IsPrint and IsLossMaterial flags.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO{
    public class ReturnDishParameterDTO {
        public Int64 OrderDishId { get; set; }

        public decimal ReturnNum {
            get;
            set;
        }

        public string Reason {
            get;
            set;
        }

        public int ReasonId { get; set; }

        public List<IPaymentItem> PaymentItems { get; set; }

        public bool IsPrint {
            get;
            set;
        }

        public int Authorizer {
            get;
            set;
        }

        public long OrderId { get; set; }

        public bool IsLossMaterial { get; set; }
    }
}
