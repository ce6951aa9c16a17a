/*
 * Request body that carries the client's version code for an update check.
 */
using Newtonsoft.Json;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

public class AppVersionCheckRequest
{
    public string VersionCode { get; set; }
}
