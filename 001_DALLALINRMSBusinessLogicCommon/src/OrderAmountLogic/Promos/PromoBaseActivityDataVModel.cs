/*
 * Base for promotions backed by an activity record. Id and EquitiesCardId read through Activity,
 * and TimeConfig is deserialized from Activity's JSON on first access and then cached.
 * DishConfigs, which holds the per-dish settings, is excluded from all three serializers.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.PromotionActivity;

using MessagePack;

using System.Text.Json.Serialization;

/// <summary>
/// md菜品优惠方案
/// </summary>
public abstract class PromoBaseActivityDataVModel : PromoBaseVModel
{
    /// <summary>
    /// This must be assigned before Id, EquitiesCardId or TimeConfig is read.
    /// </summary>
    public PromoActivityModel Activity { get; set; } = null!;

    private PromotionActivityTimeConfig? timeConfig;
    public PromotionActivityTimeConfig TimeConfig
    {
        get
        {
            // The first result is cached, so later changes to Activity.TimeConfig are not picked
            // up. A null result is deserialized again on the next access.
            this.timeConfig ??= SystemJsonConvert.Deserialize<PromotionActivityTimeConfig>(this.Activity.TimeConfig);
            return this.timeConfig;
        }
    }

    /// <inheritdoc />
    public override long EquitiesCardId => this.Activity.EquitiesCardId;

    /// <inheritdoc />
    public override long Id => this.Activity.ActivityId;

    /// <summary>
    /// 适用范围
    /// </summary>
    [IgnoreMember]
    [JsonIgnore]
    [Newtonsoft.Json.JsonIgnore]
    public List<PromoActivityDetailModel> DishConfigs { get; set; } = null!;
}
