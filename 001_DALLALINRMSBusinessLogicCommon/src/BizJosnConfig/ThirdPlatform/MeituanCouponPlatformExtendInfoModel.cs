using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform
{
    /// <summary>
    /// 美团券平台扩展信息
    /// </summary>
    public class MeituanCouponPlatformExtendInfoModel
    {
        /// <summary>
        /// AppAuthToken
        /// </summary>
        public string AppAuthToken { get; set; }
    }
}
