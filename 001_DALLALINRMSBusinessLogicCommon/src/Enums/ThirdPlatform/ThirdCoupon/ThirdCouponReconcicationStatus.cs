/*
 * Reconciliation status codes run from 1 to 3: pending, success and failed; zero has no name.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponReconcicationStatus
    {
        Pendding = 1,
        Success = 2,
        Failed = 3
    }
}
