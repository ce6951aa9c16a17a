using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos
{
    /// <summary>
    /// 促销规则组内策略
    /// </summary>
    public enum GroupIntraPolicy
    {
        /// <summary>
        /// 组内叠加
        /// <remarks>用在会员支付互斥组/订单叠加组</remarks>
        /// </summary>
        [Description("组内叠加")]
        Stackable = 0,

        /// <summary>
        /// 组内互斥
        /// </summary>
        [Description("组内互斥")]
        Mutex,

        /// <summary>
        /// 组内择优
        /// </summary>
        [Description("组内择优")]
        BestOnly
    }
}
