namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// 抹零金额
    /// </summary>
    public enum WipingZeroMoneyRules
    {
        /// <summary>
        /// 整10
        /// </summary>
        TenYuan = 1,

        /// <summary>
        /// 整1
        /// </summary>
        Yuan = 2,

        /// <summary>
        /// 整0.1
        /// </summary>
        Jiao = 3,
    }
}
