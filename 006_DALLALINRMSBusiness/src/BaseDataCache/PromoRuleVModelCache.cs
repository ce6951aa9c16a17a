/*
 * Caches order-discount promotion rules, keeping only DiscountOrder rules with StatusCode 1 and
 * IsEnable 1.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionRule;

namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 优惠规则配置
/// </summary>
public class PromoRuleVModelCache: BaseDefaultTableCache<PromoRuleVModel>
{
    protected override List<PromoRuleVModel> QueryFromDb()
    {
        // Each rule's RuleConfig and ScopeConfig JSON text is deserialized into typed objects, so
        // malformed JSON in any rule throws and stops the whole list.
        return DataCache.Instance.PromoRules.
            Where(b => b.RuleCategory == (int)PromoRuleVModelType.DiscountOrder && b.StatusCode == 1 && b.IsEnable == 1). //只适合订单优惠规则
            Select(b => new PromoRuleVModel
            {
                RuleConfig = JsonConvert.DeserializeObject<DiscountOrderRuleConfig>(b.RuleConfig),
                ScopeConfig = JsonConvert.DeserializeObject<DiscountOrderScopeConfig>(b.ScopeConfig)
            }).ToList();
    }
}
