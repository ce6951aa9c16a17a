/*
 * FBJP code creator that keeps the base rule: the external code is the serial number.
 */
namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class FBJPExternalSysCodeCreator : BasicExternalSysCodeCreator
    {

    }
}
