/*
 * Holds one card-type consumption rule as synced, tied to a brand and card type. Its three config
 * fields are kept as unparsed JSON text, so this type does no checking of them, and a null only
 * means the text is absent.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

/// <summary>
/// 会员卡类型消费规则；配置字段为原样的 JSON 字符串（MemConsumeRuleBasicConfig、MemConsumeRuleConsumeConfig、
/// MemConsumeRuleAdvancedConfig），由使用方解析。DishDetails 通过 ConsumeRuleId 关联到本规则。
/// </summary>
public class SyncCardTypeConsumeRuleDataModel
{
    public long Id { get; set; }
    public long ConsumeRuleId { get; set; }
    public long BrandId { get; set; }
    public long CardTypeId { get; set; }
    public string? RuleName { get; set; }
    public string? BasicConfig { get; set; }
    public string? ConsumeConfig { get; set; }
    public string? AdvancedConfig { get; set; }
    public long CreatedOrg { get; set; }
    public long CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public long ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public int StatusCode { get; set; }
    public DateTime TimeStamp { get; set; }
}
