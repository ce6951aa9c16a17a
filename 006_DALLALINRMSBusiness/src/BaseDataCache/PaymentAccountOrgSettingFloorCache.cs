
/*
 * Caches payment account org setting floor rows with default base behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class PaymentAccountOrgSettingFloorCache : BaseDefaultTableCache<BiPaymentAccountOrgSettingFloorInfo>
    {
    }
}
