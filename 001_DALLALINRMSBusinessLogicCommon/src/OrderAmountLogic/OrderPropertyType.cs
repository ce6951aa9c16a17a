namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
/// 订单属性
/// </summary>
public enum OrderPropertyType
{
    /// <summary>
    /// 正餐
    /// </summary>
    Normal = 1,

    /// <summary>
    /// 快餐
    /// </summary>
    Snack = 3,

    /// <summary>
    /// 三方外卖
    /// </summary>
    ThirdTakeout = 4,

    /// <summary>
    /// 自营外卖
    /// </summary>
    PDWakeout = 5
}
