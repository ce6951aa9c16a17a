namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    /// <summary>
    /// 促销规则关系类型
    /// </summary>
    public enum PromoRelationType
    {
        /// <summary>
        /// 叠加
        /// </summary>
        Stackable = 0,

        /// <summary>
        /// 共享
        /// </summary>
        Shared = 1,

        /// <summary>
        /// 互斥
        /// </summary>
        Mutex = 2,
    }
}
