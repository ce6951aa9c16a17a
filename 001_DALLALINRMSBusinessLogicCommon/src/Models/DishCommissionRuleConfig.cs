#region using

using System;
using System.Text.Json.Serialization;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Basic;
using Newtonsoft.Json;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 菜品提成规则模型
/// </summary>
[Serializable]
public class DishCommissionRuleConfig
{
    /// <summary>
    /// 提成基准场景;0-下单时 1-支付后
    /// </summary>
    public DishCommissionTarget Target { get; set; } = DishCommissionTarget.PlaceOrder;

    /// <summary>
    /// 计价类型
    /// </summary>
    public DishCommissionPriceType PriceType { get; set; } = DishCommissionPriceType.RealPrice;

    /// <summary>
    /// 提成条件
    /// </summary>
    public DishCommissionCondition Condition { get; set; }

    /// <summary>
    /// 提成数据类型
    /// </summary>
    public DishCommissionDataType CommissionDataType { get; set; }

    /// <summary>
    /// 是否包含赠送菜
    /// </summary>
    public int IncludeGiftDish { get; set; }

    /// <summary>
    /// 是否包含免单菜
    /// </summary>
    public int IncludeFreeDish { get; set; }
}
