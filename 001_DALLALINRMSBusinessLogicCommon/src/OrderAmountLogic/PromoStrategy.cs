/*
 * Chooses between two promo rule priority strategies; Greedy is zero, so it is the default value.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 促销规则优先级策略
    /// </summary>
    public enum PromoStrategy
    {
        [Description("贪心单遍")]
        Greedy = 0,

        [Description("互斥组内择优")]
        MutexGroupBest = 1
    }
}
