using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// Zero is dish commission, so a default-initialised plan counts as a dish commission plan.
/// </summary>
public enum StaffCommissionPlanType
{
    /// <summary>
    /// 菜品提成
    /// </summary>
    [Description("菜品提成")]
    DishCommission =  0,
    /// <summary>
    /// 预订提成
    /// </summary>
    [Description("预订提成")]
    BookCommission = 1
}
