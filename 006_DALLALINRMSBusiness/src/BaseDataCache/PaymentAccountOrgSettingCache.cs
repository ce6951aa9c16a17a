
/*
 * Caches payment account org setting rows with default base behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class PaymentAccountOrgSettingCache : BaseDefaultTableCache<BiPaymentAccountOrgSettingInfo>
    {
    }
}
