/*
 * Flattens one member recharge record for display. It holds the total and paid amounts, a numeric
 * status with its description, the creator, the payment name and pay type, member and card
 * details, and an error reason.
 */
namespace DALLALIN.RMS.DTO
{
    using System;

    public class RechargeViewModel
    {
        public int MemRechargeRecordId { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal PaymentAmount { get; set; }
        public int RechargeStatus { get; set; }
        public string RechargeStatusDes { get; set; }
        public string CreatedBy { get; set; }
        public string PaymentName { get; set; }
        public DateTime CreatedOn { get; set; }
        public string MemberName { get; set; }
        public string MemberMobile { get; set; }
        public string CardNumber { get; set; }
        public string ErrorReason { get; set; }
        public int PayType { get; set; }
    }
}
