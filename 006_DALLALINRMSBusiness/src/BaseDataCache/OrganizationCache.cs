/*
 * Caches organization rows with the default table cache behaviour unchanged.
 */
using DALLALIN.RMS.Business.Dals;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public  class OrganizationCache:BaseDefaultTableCache<BiOrganizationInfo>
    {
        
    }
}
