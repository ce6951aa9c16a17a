/*
 * Answer to a version check: whether an update exists, whether it is forced, and the package link
 * and log.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

public class AppVersionCheckResponse
{
    public bool HasUpdate { get; set; }
    public string VersionName { get; set; }
    public string VersionCode { get; set; }
    public bool IsForceUpdate { get; set; }
    public string ApkUrl { get; set; }
    public string UpdateLog { get; set; }
}
