/*
 * Defines two return results: ReturnDishResultDTO gives the consumption and business date after a
 * dish return, and ReturnOrderResultDTO adds payment items, amounts and the returned dish ids.
 * Only the first is marked Serializable.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO {
    [Serializable]
    public class ReturnDishResultDTO {
            public ConsumptionInfo ConsumptionInfo { get; set; }

            public DateTime BusinessDate { get; set; }
        }

        public class ReturnOrderResultDTO {
            public ConsumptionInfo Consumption { get; set; }

            public List<IPaymentItem> PaymentItems { get; set; }

            public decimal Amount { get; set; }

            public decimal MemberCardAmount { get; set; }

            public DateTime BusinessDate { get; set; }

            public List<Int32> ListReturnDish { get; set; }
        }
    }
