
/*
 * Caches payment account org setting terminal rows with default base behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class PaymentAccountOrgSettingTerminalCache : BaseDefaultTableCache<BiPaymentAccountOrgSettingTerminalInfo>
    {
    }
}
