namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member
{
    /// <summary>
    /// 会员等级积分配置
    /// </summary>
    public class MemCardLevelScoreConfig
    {
        /// <summary>
        /// 会员等级Id
        /// </summary>
        public long CardLevelId { get; set; }

        /// <summary>
        /// 会员等级加分配置
        /// </summary>
        public CardLevelAddScoreConfig CardLevelAddScoreConfig { get; set; } = null!;

        /// <summary>
        /// 会员等级积分抵现配置
        /// </summary>
        public CardLevelScoreCashOffsetConfig CardLevelScoreCashOffsetConfig { get; set; } = null!;
    }
}
