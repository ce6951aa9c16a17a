namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
/// 账单退菜状态（ConsumptionData.ReturnStatus / OrderData.ReturnStatus）
/// </summary>
public enum ReturnStatus
{
    /// <summary>
    /// 未退菜
    /// </summary>
    未退菜 = 0,

    /// <summary>
    /// 部分退菜
    /// </summary>
    部分退菜 = 1,

    /// <summary>
    /// 全部退完
    /// </summary>
    全部退完 = 2
}
