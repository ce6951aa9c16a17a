namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    ///  启用场景配置
    /// </summary>
    public class SystemConfigVModel
    {
    }
}
