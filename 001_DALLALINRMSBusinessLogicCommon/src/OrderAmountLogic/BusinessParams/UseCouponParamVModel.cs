/*
 * Identifies a coupon by its id and gives how many to use.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    public class UseCouponParamVModel
    {
        public long CouponId { get; set; }
        public int UsedNum { get; set; }
    }
}
