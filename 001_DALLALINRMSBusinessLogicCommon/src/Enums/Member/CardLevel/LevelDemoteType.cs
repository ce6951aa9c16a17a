using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member.CardLevel
{
    /// <summary>
    /// 等级降级执行类型
    /// </summary>
    public enum LevelDemoteType
    {
        /// <summary>
        /// 仅降一级
        /// </summary>
        [Description("默认降一级")]
        DemoteOne = 1,

        /// <summary>
        /// 指定等级
        /// </summary>
        [Description("指定等级")]
        DesignatedLevel = 2,
    }
}
