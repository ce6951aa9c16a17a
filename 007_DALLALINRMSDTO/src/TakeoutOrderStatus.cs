/*
 * Takeout order states coded 1 to 10, covering creation, merchant and user acceptance or
 * rejection, shipping, completion, cancellation and payment.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 外卖订单状态
    /// </summary>
    public enum TakeoutOrderStatus
    {
        Created = 1,
        MerchantAccepted = 2,
        MerchantRejected = 3,
        Shipped = 4,
        UserConfirmedReceipt = 5,
        Over = 6,
        UserRejected = 7,
        MerchantConfirmedRejected = 8,
        Cancelled = 9,
        Payment = 10,
    }
}
