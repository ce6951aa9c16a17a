#region using

using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 外卖打印模型
/// </summary>
public class TakeoutPrintDataModel
{
    /// <summary>
    /// 外卖订单信息
    /// </summary>
    public ThirdTakeoutOrderInfoModel TakeoutOrderInfo { get; set; }

    /// <summary>
    /// 消费逻辑数据
    /// </summary>
    public ConsumptionLogic ConsumptionLogicData { get; set; }
}
