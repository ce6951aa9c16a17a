
/*
 * Caches coupon template record rows with the inherited default table behaviour.
 */
namespace DALLALIN.RMS.Business.BaseDataCache
{
    public  class MemCouponTemplateRecordCache : BaseDefaultTableCache<MemCouponTemplateRecordInfo>
    {
    }
}
