
/*
 * Caches payment account rows with the inherited default table behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public  class PaymentAccountCache : BaseDefaultTableCache<BiPaymentAccountInfo>
    {
    }
}
