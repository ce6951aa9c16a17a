/*
 * Post-status record for KKMALL. Its name matches the base default, so the XML path is unchanged.
 */
namespace DALLALIN.RMS.Services.ExternalSystems
{
    class KKMALLPostStatusHandle : DefaultPostStatusHandleWithXml
    {
        #region override 虚属性
        protected override string ExternalSysName
        {
            get
            {
                return "KKMALL";
            }
        }
        #endregion
    }
}
