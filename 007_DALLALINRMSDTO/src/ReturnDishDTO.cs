/*
 * Carries the inputs and amounts of a dish return: the consumption and dining order, the ordered
 * dishes and which of them are returned in what quantity, refund and payment items, member card
 * data and several amount fields. DishReturnDTO pairs an order dish with its return quantity, and
 * LastMemberConsumption holds the member card id, card payment, money and score.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO {
    /// <summary>
    /// One entry per returned dish; ReturnNum is decimal, so a partial quantity such as 0.5 can be
    /// expressed.
    /// </summary>
    public class DishReturnDTO {
        public OrderDishInfo OrderDish { get; set; }
        public decimal ReturnNum { get; set; }
    }

    public class ReturnDishDTO {
        public ConsumptionInfo Consumption { get; set; }

        public DiningOrderInfo DiningOrder { get; set; }

        public List<OrderDishInfo> Dishs { get; set; }

        public List<DishReturnDTO> ReturnDishs { get; set; }

        public LastMemberConsumption LastMemberInfo {
            get;
            set;
        }

        public DateTime BillDate { get; set; }

        public String Reason { get; set; }

        public DateTime CurrentBusinessDate { get; set; }

        private decimal _smallAmount { get; set; }

        public decimal CashPay { get; set; }

        /// <summary>
        /// RefundInfos and PaymentInfos share the IPaymentItem shape, so refunds and payments are
        /// handled as the same kind of item.
        /// </summary>
        public List<IPaymentItem> RefundInfos { get; set; }

        public List<IPaymentItem> PaymentInfos { get; set; }

        public MemberCardViewModel MemberCard { get; set; }


        public decimal CutMoney { get; set; }

        public decimal SmallAmount {
            get;
            set;
        }

        public bool IsReturnAll { get; set; }

        public int ScoreAdd { get; set; }

        public decimal PayAmount {
            get;
            set;
        }

        public decimal HadPayAmount {
            get;
            set;
        }

        public decimal NeedReceivableAmountUnWipingzero { get; set; }

        public decimal ActualReceivableAmount { get; set; }

        public decimal ActualShouldPaidAmount { get; set; }

        public decimal SpecailSumAmount { get; set; }

        public decimal ReturnDishDiscount { get; set; }

        public int ActualDiscount { get; set; }
    }

    public class LastMemberConsumption {
        public int MemberCardId { get; set; }

        public Decimal CardPay { get; set; }

        public Decimal Money { get; set; }

        public Int32 Score { get; set; }
    }
}
