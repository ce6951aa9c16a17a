/*
 * Holds sub-brand settings in an empty class whose only member is an empty parameterless
 * constructor.
 */
using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// 子品牌端 设置
    /// </summary>
    public class DistributionCenterSystemConfigVModel
    {
        public DistributionCenterSystemConfigVModel()
        {
        }
    }
}
