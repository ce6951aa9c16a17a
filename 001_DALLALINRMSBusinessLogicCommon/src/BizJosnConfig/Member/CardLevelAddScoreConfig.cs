namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member
{
    /// <summary>
    /// 消费赠积分配置
    /// </summary>
    public class CardLevelAddScoreConfig
    {
        /// <summary>
        /// 积分开关
        /// </summary>
        public bool IsScore { get; set; }
        /// <summary>
        /// 包含有储值商品
        /// </summary>
        public bool IsStoredValue { get; set; }
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal ConsumeAmount { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public int GiveScore { get; set; }
        /// <summary>
        /// 是否支持全品牌下购买
        /// </summary>
        public bool IsAllDish { get; set; }
    }
    /// <summary>
    /// 积分抵现配置
    /// </summary>
    public class CardLevelScoreCashOffsetConfig
    {
        /// <summary>
        /// 积分抵现开关
        /// </summary>
        public bool IsCashOffset { get; set; }
        /// <summary>
        /// 积分
        /// </summary>
        public int UseScore { get; set; }
        /// <summary>
        /// 抵现金额
        /// </summary>
        public decimal CashOffsetAmount { get; set; }
        /// <summary>
        /// 是否开启可抵扣商品实收额的上限
        /// </summary>
        public bool IsCashOffsetUpperLimit { get; set; }
        /// <summary>
        /// 可抵扣商品实收额的
        /// </summary>
        public int ScoreUpperLimit { get; set; }
    }
}
