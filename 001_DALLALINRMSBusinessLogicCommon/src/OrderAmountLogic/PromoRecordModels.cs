/*
 * Assembly-internal promotion records. One class is a holder wrapping a ConsumptionPromoData, and
 * the other two are item and order promotion records. Both records carry validity, amount, reason,
 * operator, authorizer, promotion code and name, and a unique flag.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    internal class ConsumptionPromoDataHolder
    {
        public ConsumptionPromoData PromoData { get; set; }
    }

    internal class ItemPromoRecord
    {
        /// <summary>
        /// Defaults to false, so a new record counts as invalid until this is set.
        /// </summary>
        public bool IsValid { get; set; }
        public decimal Amount { get; set; }
        public long ReasonId { get; set; }
        public string ReasonName { get; set; }
        public long OperatorId { get; set; }
        public string OperatorName { get; set; }
        public long AuthId { get; set; }
        public string AuthName { get; set; }
        public PromotionCode PromoCode { get; set; }
        public string PromoName { get; set; }
        public string UniFlag { get; set; }
    }

    /// <summary>
    /// Its fields are identical to ItemPromoRecord, but the two share no base type, so a change to
    /// one must be made to the other by hand.
    /// </summary>
    internal class OrderPromoRecord
    {
        public bool IsValid { get; set; }
        public decimal Amount { get; set; }
        public long ReasonId { get; set; }
        public string ReasonName { get; set; }
        public long OperatorId { get; set; }
        public string OperatorName { get; set; }
        public long AuthId { get; set; }
        public string AuthName { get; set; }
        public PromotionCode PromoCode { get; set; }
        public string PromoName { get; set; }
        public string UniFlag { get; set; }
    }
}
