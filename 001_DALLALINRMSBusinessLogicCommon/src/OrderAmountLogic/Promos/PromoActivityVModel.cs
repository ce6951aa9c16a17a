/*
 * Bundles the input for promotion evaluation: the candidate promotions, holiday dates, the
 * priority rule list and the overall rule config. Every property is nullable, so readers must
 * handle null.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;

using MessagePack;

using Newtonsoft.Json;

using System.Text.Json.Serialization;

public class PromoActivityVModel
{
    /// <summary>
    /// 可用优惠
    /// </summary>
    public List<PromoBaseVModel>? PromoActivites { get; set; }

    /// <summary>
    /// 节假日
    /// </summary>
    public List<DateTime>? Holidays { get; set; }

    /// <summary>
    /// 规则优先级
    /// </summary>
    public List<DiscountOrderRuleConfig.DiscountOrderConfig>? PromoPriorityRule { get; set; }

    /// <summary>
    /// 优惠规则配置
    /// </summary>
    public DiscountOrderRuleConfig? OrderRuleConfig { get; set; }
}
