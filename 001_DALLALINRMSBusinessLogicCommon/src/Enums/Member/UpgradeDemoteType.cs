namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 升降级类型
    /// </summary>
    public enum UpgradeDemoteType
    {
        /// <summary>
        /// 消费（按自然年）
        /// </summary>
        Consume = 1,

        /// <summary>
        /// 成长值
        /// </summary>
        GrowthValue = 2
    }
}
