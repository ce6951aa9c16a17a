/*
 * Reads client upgrade data from the server: the latest version for an upgrade type, and the
 * download URL for a version number.
 */
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Apis
{
    public class UpgradeApi : BaseApi
    {
        public async Task<LastClientUpgradeResponseModel> GetClientLastVersion(ClientUpgradeType upgradeType)
        {
            return await PostData<LastClientUpgradeResponseModel>("Upgrade.GetClientLastVersion", upgradeType);
        }

        public async Task<string> GetVersionDownloadUrl(long version)
        {
            // The version is sent as a long, so the caller must pass the numeric version.
            return await PostData<string>("Upgrade.GetVersionDownloadUrl", version);
        }
    }
}
