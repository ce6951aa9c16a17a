/*
 * Carries a discount request for one order: an integer discount value, a rate flag and a reason
 * ID.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class ApplyDiscountQueryModel
    {
        public long OrderId { get; set; }
        public int Discount { get; set; }
        public bool IsRateDiscount { get; set; }
        /// <summary>
        /// 折扣原因
        /// </summary>
        public int ReasonId { get; set; }
    }
}
