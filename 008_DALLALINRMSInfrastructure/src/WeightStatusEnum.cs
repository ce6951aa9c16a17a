namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 称重状态
    /// </summary>
    public enum WeightStatusEnum
    {
        /// <summary>
        /// 稳定
        /// </summary>
        稳定 = 0,
        /// <summary>
        /// 待称重
        /// </summary>
        待称重 = 1,
        /// <summary>
        /// 称重中
        /// </summary>
        称重中 = 2,
        /// <summary>
        /// 异常
        /// </summary>
        异常 = 3,
        /// <summary>
        /// 负载
        /// </summary>
        负载 = 4,
        /// <summary>
        /// 超载
        /// </summary>
        超载 = 5,
        /// <summary>
        /// 未启用
        /// </summary>
        未启用 = 6,
    }
}
