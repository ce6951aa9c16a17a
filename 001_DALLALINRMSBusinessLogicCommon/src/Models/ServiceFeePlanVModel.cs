#region using

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 服务费方案模型
/// </summary>
public class ServiceFeePlanVModel
{
    /// <summary>
    /// 服务费方案
    /// </summary>
    public ServiceFeePlanModel ServiceFeePlan { get; set; }

    /// <summary>
    /// 服务费方案明细
    /// </summary>
    public List<ServiceFeePlanDetailsModel> ServiceFeePlanDetails { get; set; }
}

/// <summary>
/// 服务费方案模型
/// </summary>
public class ServiceFeePlanModel
{
    /// <summary>
    /// Backing field for TimeRuleVm, filled from TimeRule on first successful read.
    /// </summary>
    private ServiceTimeRuleConfig timeRuleVm;
    /// <summary>
    /// Backing field for TimeSpanList, filled from ValidTimespans on first successful read.
    /// </summary>
    private List<TimeSpanVModel> _timeSpanList;

    /// <summary>
    /// 条索引
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 机构ID
    /// </summary>
    public long OrgId { get; set; }

    /// <summary>
    /// 方案ID
    /// </summary>
    public long PlanId { get; set; }

    /// <summary>
    /// 方案编码
    /// </summary>
    public string PlanSerial { get; set; }

    /// <summary>
    /// 方案名称
    /// </summary>
    public string PlanName { get; set; }

    /// <summary>
    /// 方案类型
    /// </summary>
    public ServiceFeePlanType ServiceFeeType { get; set; }

    /// <summary>
    /// 收取金额
    /// </summary>
    public decimal ServiceFeeAmount { get; set; }

    /// <summary>
    /// 是否全天;0(默认)-否；1是
    /// </summary>
    public int IsAllDate { get; set; }

    /// <summary>
    /// 生效开始日期
    /// </summary>
    public DateTime ValidBeginDate { get; set; }

    /// <summary>
    /// 生效结束日期
    /// </summary>
    public DateTime ValidEndDate { get; set; }

    /// <summary>
    /// 生效周;
    /// </summary>
    public string ValidWeeks { get; set; }

    /// <summary>
    /// 是否启用
    /// </summary>
    public int IsEnable { get; set; }

    /// <summary>
    /// 是否每天生效;0-非;1(默认为1)-是
    /// </summary>
    public int IsAllDays { get; set; }

    /// <summary>
    /// 生效的日期列表
    /// </summary>
    public string ValidDays { get; set; }

    /// <summary>
    /// 是否全部时间段;0(默认)-否；1是
    /// </summary>
    public int IsAllTimespans { get; set; }

    /// <summary>
    /// 时间段
    /// </summary>
    public string ValidTimespans { get; set; }

    /// <summary>
    /// 时间规则配置
    /// </summary>
    public string TimeRule { get; set; }

    /// <summary>
    /// 是否全部楼层，0-否；1-是（默认）
    /// </summary>
    public int IsAllFloor { get; set; }

    /// <summary>
    /// 指定楼层
    /// </summary>
    public string ValidFloorIdList { get; set; }

    /// <summary>
    /// 计价类型;0-原金额 其他-优惠后金额
    /// </summary>
    public int PricingType { get; set; }

    /// <summary>
    /// 是否有效服务点菜;0-否 1-是
    /// </summary>
    public int ValidDish { get; set; }

    /// <summary>
    /// 是否自动点服务费;0-否 1-是
    /// </summary>
    public int AutoAddOrder { get; set; }

    /// <summary>
    /// 是否允许整单打折;0-否 1-是
    /// </summary>
    public int AllowOrderDiscount { get; set; }

    /// <summary>
    /// 是否允许与优惠券共享;0-否 1-是
    /// </summary>
    public int AllowUseCoupon { get; set; }

    /// <summary>
    /// 是否允许菜品营业额核算;0-否 1-是
    /// </summary>
    public int AllowDishSaleIncome { get; set; }

    /// <summary>
    /// 发布人
    /// </summary>
    public int PublishedBy { get; set; }

    /// <summary>
    /// 发布时间
    /// </summary>
    public DateTime PublishedOn { get; set; }

    /// <summary>
    /// 是否已发布;0-未发布(默认)，1-已发布;
    /// </summary>
    public int PublishedStatus { get; set; }

    /// <summary>
    /// 创建来源
    /// </summary>
    public int CreatedSource { get; set; }

    /// <summary>
    /// 修改时间
    /// </summary>
    public DateTime ModifiedOn { get; set; }

    /// <summary>
    /// 时间规则配置(对象)
    /// </summary>
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public ServiceTimeRuleConfig TimeRuleVm
    {
        // The JsonIgnore attributes keep this parsed view out of serialized output; only the
        // TimeRule string is stored.
        get
        {
            // Parses only when nothing is cached and TimeRule has content, so a blank TimeRule
            // yields null instead of a parse attempt.
            if (timeRuleVm == null && !string.IsNullOrWhiteSpace(TimeRule))
            {
                timeRuleVm = SystemJsonConvert.Deserialize<ServiceTimeRuleConfig>(TimeRule);
            }

            // May be null: blank TimeRule or a null deserialize result. Callers must check before
            // using it.
            return timeRuleVm;
        }
    }

    /// <summary>
    /// 时间段配置
    /// </summary>
    public List<TimeSpanVModel> TimeSpanList
    {
        // Same caching pattern as TimeRuleVm, except this property is not marked JsonIgnore, so it
        // is serialized alongside ValidTimespans.
        get
        {
            // A blank ValidTimespans gives null, not an empty list. Callers must handle null.
            if (_timeSpanList == null && !string.IsNullOrWhiteSpace(ValidTimespans))
            {
                _timeSpanList = SystemJsonConvert.Deserialize<List<TimeSpanVModel>>(ValidTimespans);
            }
            return _timeSpanList;
        }
    }

    /// <summary>
    /// 规则描述
    /// </summary>
    public string RuleDesc
    {
        // Builds a readable summary from ServiceFeeType, ServiceFeeAmount and PricingType; it is
        // recomputed on every read.
        get
        {
            switch (ServiceFeeType)
            {
                case ServiceFeePlanType.ByPeopleNum:
                    // Per-person fee: an amount of 15 gives "每人收取15元".
                    return $"每人收取{ServiceFeeAmount}元";

                case ServiceFeePlanType.FixedAmount:
                    // Flat fee charged once, for example "固定收取30元".
                    return $"固定收取{ServiceFeeAmount}元";

                case ServiceFeePlanType.ByConsumptionTime:
                    // The amount is not shown because time-based charges come from TimeRuleVm
                    // rather than ServiceFeeAmount.
                    return $"计时收费";

                case ServiceFeePlanType.ByConsumptionRatio:
                    // PricingType 0 selects the original amount and any other value the discounted
                    // amount. The "g0" format drops trailing zeros, so 10.00 prints as "10%" and
                    // 12.50 as "12.5%".
                    return $"消费总额({(PricingType == 0 ? "原金额" : "优惠后金额")})的{ServiceFeeAmount.ToString("g0")}%";

                case ServiceFeePlanType.LowConsumption:
                    // Minimum spend, measured on the original or discounted amount depending on
                    // PricingType, for example "需原金额最低消费200元".
                    return $"需{(PricingType == 0 ? "原金额" : "优惠后金额")}最低消费{ServiceFeeAmount}元";

                default:
                    // Unknown plan types give an empty description rather than an exception.
                    return string.Empty;
            }
        }
    }
}

/// <summary>
/// 服务费方案明细模型
/// </summary>
public class ServiceFeePlanDetailsModel
{
    /// <summary>
    /// 条索引
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 方案ID
    /// </summary>
    public long PlanId { get; set; }

    /// <summary>
    /// 方案明细ID
    /// </summary>
    public long PlanDetailId { get; set; }

    /// <summary>
    /// 机构ID
    /// </summary>
    public long OrgId { get; set; }

    /// <summary>
    /// 数据ID
    /// </summary>
    public long DataId { get; set; }

    /// <summary>
    /// SKU数据ID;菜品规格ID,默认0
    /// </summary>
    public long SpecId { get; set; }

    /// <summary>
    /// 序号
    /// </summary>
    public int SortIndex { get; set; }
}


/// <summary>
/// 时间规则配置
/// </summary>
[Serializable]
public class ServiceTimeRuleConfig
{
    /// <summary>
    /// Explicit parameterless constructor, so serializers can create instances; the list and
    /// add-charge defaults are set by the property initializers.
    /// </summary>
    public ServiceTimeRuleConfig()
    {

    }

    /// <summary>
    /// 启用规则
    /// </summary>
    public ServiceTimeEnableRule EnableRule { get; set; }

    /// <summary>
    /// 超时后时间超出范围，上桌10mins后，才连续计算计时计费
    /// </summary>
    public int TimeDelay { get; set; }

    /// <summary>
    /// 首次计费免费时长
    /// </summary>
    public int FirstChargeFreeTime { get; set; }

    /// <summary>
    /// 后续计费免费时长
    /// </summary>
    public int SubChargeFreeTime { get; set; }

    /// <summary>
    /// 计费方案配置
    /// </summary>
    public List<ServiceTimeItemConfig> Items { get; set; } = new List<ServiceTimeItemConfig>();

    /// <summary>
    /// 加收配置
    /// </summary>
    public ServiceTimeAddChargeConfig AddChargeConfig { get; set; } = new ServiceTimeAddChargeConfig();
}


/// <summary>
/// 时间项配置
/// </summary>
public class ServiceTimeItemConfig
{
    /// <summary>
    /// 时间段开始时间
    /// </summary>
    public TimeSpan BeginTime { get; set; }

    /// <summary>
    /// 时间段结束时间
    /// </summary>
    public TimeSpan EndTime { get; set; }

    /// <summary>
    /// 计费规则
    /// </summary>
    public ServiceTimeChargeType ChargeType { get; set; }

    /// <summary>
    /// 固定金额配置
    /// </summary>
    public ServiceTimeFixedPriceConfig TimeFixedConfig { get; set; }

    /// <summary>
    /// 阶梯计费配置
    /// </summary>
    public ServiceTimeTieredPriceConfig TieredPriceConfig { get; set; }

    /// <summary>
    /// 一口价/多少元系起
    /// </summary>
    public ServiceTimeOnePriceConfig TimeOnePriceConfig { get; set; }
}

/// <summary>
/// 定额计费
/// </summary>
public class ServiceTimeFixedPriceConfig
{
    /// <summary>
    /// 固定计费用时-单位:分钟
    /// </summary>
    public int DurationUnit { get; set; }

    /// <summary>
    /// 固定计费金额
    /// </summary>
    public decimal PriceUnit { get; set; }

}
/// <summary>
/// 阶梯计费配置
/// </summary>
public class ServiceTimeTieredPriceConfig
{
    /// <summary>
    /// 是否提醒
    /// </summary>
    public int IsRemind { get; set; }

    /// <summary>
    /// 提醒超时分钟数-单位：分钟
    /// </summary>
    public int RemindDuration { get; set; }

    /// <summary>
    /// 超出部分是否继续计费
    /// </summary>
    public int ExceedIsCharge { get; set; }

    /// <summary>
    /// 循环规则；阶梯计费递阶规则
    /// </summary>
    public int CircularRule { get; set; }

    /// <summary>
    /// 阶梯项
    /// </summary>
    public List<ServiceTimeBaseChargeConfig> Items { get; set; } = new List<ServiceTimeBaseChargeConfig>();

    /// <summary>
    /// 超出计费配置
    /// </summary>
    public ExceedChargeConfig ExceedChargeConfig { get; set; } = new ExceedChargeConfig();
}

/// <summary>
/// 超出计费配置
/// </summary>
public class ExceedChargeConfig
{
    /// <summary>
    /// 超出计费范围，按固定金额
    /// </summary>
    public ServiceTimeFixedPriceConfig TimeFixedConfig { get; set; }
}

/// <summary>
/// 一口价/多少元系起
/// </summary>
public class ServiceTimeOnePriceConfig
{
    /// <summary>
    /// 一口价金额
    /// </summary>
    public decimal Amount { get; set; }
}

/// <summary>
/// 是否加收配置
/// </summary>
public class ServiceTimeAddChargeConfig
{
    /// <summary>
    /// 是否允许加收
    /// </summary>
    public int IsAddCharge { get; set; }

    /// <summary>
    /// 加收规则-加收时间
    /// </summary>
    public int TimeDelay { get; set; }

    /// <summary>
    /// 加收规则
    /// </summary>
    public List<ServiceTimeAddChargeItemConfig> Items { get; set; } = new List<ServiceTimeAddChargeItemConfig>();

}

/// <summary>
/// 加收规则项
/// </summary>
public class ServiceTimeAddChargeItemConfig
{
    /// <summary>
    /// 时间段开始时间
    /// </summary>
    public TimeSpan BeginTime { get; set; }

    /// <summary>
    /// 时间段结束时间
    /// </summary>
    public TimeSpan EndTime { get; set; }

    /// <summary>
    /// 计费用时-单位:分钟
    /// </summary>
    public int DurationUnit { get; set; }

    /// <summary>
    /// 计费金额
    /// </summary>
    public decimal PriceUnit { get; set; }
}
/// <summary>
/// 阶梯计费基础项
/// </summary>
public class ServiceTimeBaseChargeConfig
{
    /// <summary>
    /// 计费用时-单位:分钟
    /// </summary>
    public int DurationUnit { get; set; }

    /// <summary>
    /// 计费金额
    /// </summary>
    public decimal PriceUnit { get; set; }
}
