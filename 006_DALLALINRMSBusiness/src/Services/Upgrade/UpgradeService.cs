/*
 * Returns the latest client version for the given upgrade type by delegating to UpgradeApi.
 */
using DALLALIN.RMS.Business.Apis;

namespace DALLALIN.RMS.Business.Services.Upgrade 
{
    public class UpgradeService:BaseService
    {
        public async Task<LastClientUpgradeResponseModel> GetClientLastVersion(ClientUpgradeType upgradeType)
        {
            return await new UpgradeApi().GetClientLastVersion(upgradeType);
        }
    }
}
