namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// 抹零金额算法规则
    /// </summary>
    public enum WipingZeroAlgorithmRules
    {
        /// <summary>
        /// 四舍五入
        /// </summary>
        Rounding = 1,

        /// <summary>
        /// 向上取整数
        /// </summary>
        Ceiling = 2,

        /// <summary>
        /// 向下取整数
        /// </summary>
        Floor = 3,
    }
}
