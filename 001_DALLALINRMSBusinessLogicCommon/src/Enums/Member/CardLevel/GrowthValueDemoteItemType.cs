using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member.CardLevel
{
    /// <summary>
    /// 成长值降级项(降级用)
    /// </summary>
    public enum GrowthValueDemoteItemType
    {
        /// <summary>
        /// 消费金额
        /// </summary>
        [Description("消费金额")]
        ConsumeAmount = 1,
        /// <summary>
        /// 消费次数
        /// </summary>
        [Description("消费次数")]
        ConsumeNum = 2,
    }
}
