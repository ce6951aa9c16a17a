/*
 * Holds brand-side settings; the class has no properties, only an empty parameterless constructor.
 */
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// 品牌端设置
    /// </summary>
    public class BrandSystemConfigVModel
    {
        public BrandSystemConfigVModel()
        {
        }
    }
}
