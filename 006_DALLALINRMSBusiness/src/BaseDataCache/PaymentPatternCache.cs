
/*
 * Caches payment pattern rows with the inherited default table behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public  class PaymentPatternCache : BaseDefaultTableCache<BiPaymentPatternInfo>
    {
    }
}
