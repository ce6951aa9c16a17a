/*
 * Service-fee plan kinds: None 0 without Description, then fixed amount, per diner, consumption
 * ratio, minimum spend, consumption time.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum ServiceFeePlanType
{
    None =0,
    [Description("固定金额")]
    FixedAmount =1,
    [Description("按用餐人数")]
    ByPeopleNum =2,
    [Description("按消费比例")]
    ByConsumptionRatio = 3,
    [Description("最低消费")]
    LowConsumption =4,
    [Description("按消费时间")]
    ByConsumptionTime = 5
}
