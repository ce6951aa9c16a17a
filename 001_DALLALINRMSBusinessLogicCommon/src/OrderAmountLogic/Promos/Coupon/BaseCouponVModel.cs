/*
 * Defines the coupon promotion models and reads them from JSON. BaseCouponVModel maps coupon
 * fields onto the promotion base members. BaseCouponVModelJsonConverter uses the numeric
 * couponType field to choose a concrete subclass, and it only reads. ConsumeCouponVModel parses
 * its rule strings into typed configs on first use and offers a static check of a time against a
 * time config.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using DALLALIN.RMS.Enums.Coupon;
using System.Collections.Generic;
using MessagePack;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;

// BaseCouponVModel
public abstract class BaseCouponVModel : PromoBaseVModel
{
    public string CouponNo { get; set; } 
    public long CouponId { get; set; }
    public string CouponName { get; set; }
    public CouponType CouponType { get; set; }
    public string TemplateName { get; set; }
    public DateTime EndTime { get; set; }
    public string ScopeRule { get; set; }
    public string TimeScopeRule { get; set; }
    public string PromoRule { get; set; }
    public long TemplateRecordId { get; set; }
    public long MemberId { get; set; }
    public long GroupId { get; set; }
    public int DayUseCount { get; set; }
    public int TotalNum { get; set; }
    public int UsedNum { get; set; }
    public int CurrentUsedNum { get; set; }
    public int UnusedNum { get; set; }
    public int RealUsedNum { get; set; }
    /// <summary>
    /// Ignored by MessagePack and both JSON serializers, so a deserialized coupon has this list
    /// null until code sets it.
    /// </summary>
    [MessagePack.IgnoreMember]
    [System.Text.Json.Serialization.JsonIgnore]
    [Newtonsoft.Json.JsonIgnore]
    public List<CouponDishMapVModel> DishConfigs { get; set; }
    
    public override long Id => CouponId;

    public override string ActivityTypeName => TemplateName;
    public override int ActivityType => 0;
    public override string Name => CouponName;

    public override PromotionCode PromoCode =>
        PromotionCode.COUPON;
    public override OrderPromoType CurrentPromoType => OrderPromoType.Coupon;

    public override OrderPromoType PType => OrderPromoType.Coupon;

    public override PromoRelationType SystemPromoRelationType => PromoRelationType.Shared;

    public override PromoRelationType CouponPromoRelationType => PromoRelationType.Shared;

    public override PromoRelationType PayCouponPromoRelationType => PromoRelationType.Shared;

    /// <summary>
    /// Every coupon reports the same UniqueId and the setter discards values, so only Id tells
    /// coupons apart.
    /// </summary>
    public override string UniqueId
    {
        get => "PROMO_COUPON";
        set { }
    }
}
/// <summary>
/// Because CanWrite is false, Newtonsoft writes coupons with its default handling, and the
/// serializer does not reach WriteJson.
/// </summary>
public class BaseCouponVModelJsonConverter : JsonConverter<BaseCouponVModel>
{
    public override bool CanWrite => false; // 反序列化时通常不需要写入

    /// <summary>
    /// Any CouponType not listed maps to null, which ReadJson rejects, so a new coupon subclass
    /// needs an entry here.
    /// </summary>
    private static Type GetDerivedType(CouponType couponType)
    {
        return couponType switch
        {
            CouponType.Voucher => typeof(VoucherCouponVModel),
            CouponType.Discount => typeof(DiscountCouponVModel),
            CouponType.Good => typeof(GoodsCouponVModel),
            CouponType.WhichNumDiscount => typeof(WhichNumDiscountCouponVModel),
            // 如果有更多类型，在此添加
            _ => null
        };
    }
    /// <summary>
    /// A JSON null yields null. Otherwise the object is buffered in a JObject so the discriminator
    /// can be read before the target class is known.
    /// </summary>
    public override BaseCouponVModel ReadJson(JsonReader reader, Type objectType, BaseCouponVModel existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        // 1. 将 JSON 加载到 JObject
        var jsonObject = JObject.Load(reader);
        
        // 2. 读取判别器字段的值
        JToken typeToken = jsonObject["couponType"]; // 确保键名正确
        // JObject lookup is case-sensitive, so a payload keyed CouponType rather than couponType
        // throws here.
        if (typeToken is null)
        {
            throw new JsonSerializationException("无法确定优惠券类型：JSON 中缺少 couponType 字段");
        }
        // Any integer casts to the enum, so an unknown number such as 99 passes here and fails
        // only at the null check below.
        var couponTypeValue = typeToken.Value<int>();
        var couponType = (CouponType)couponTypeValue;

        // 3. 从映射获取具体的派生类型
        Type derivedType = GetDerivedType(couponType);
        if (derivedType == null)
        {
            throw new JsonSerializationException($"无法识别的优惠券类型：{couponTypeValue}");
        }
        // 4. 将 JObject 反序列化为具体的派生类型
        //    直接在 JObject 上调用 ToObject<T>() 扩展方法，并指定目标类型
        return (BaseCouponVModel)jsonObject.ToObject(derivedType, serializer);
    }

    public override void WriteJson(JsonWriter writer, BaseCouponVModel value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }
}
// ConsumeCouponVModel
public abstract class ConsumeCouponVModel<TScoeRule, TPromoRule> : BaseCouponVModel
{
    /// <summary>
    /// Each config is parsed on first read and cached, so later changes to its rule string go
    /// unseen. A null result is parsed again on the next read.
    /// </summary>
    private DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Activity.CouponTimeConfig timeConfig;
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Activity.CouponTimeConfig TimeConfig=> timeConfig ??= this.GetConfigFromJson<DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Activity.CouponTimeConfig>(TimeScopeRule);  

    private TScoeRule scopeRule;
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public TScoeRule ScopeConfig => scopeRule ??= this.GetConfigFromJson<TScoeRule>(ScopeRule);

    private TPromoRule promoRule;
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public TPromoRule PromoRuleVm => promoRule ??= this.GetConfigFromJson<TPromoRule>(PromoRule);
    
    /// <summary>
    /// Returns true only if all three checks pass: the time lies in no disable range, its day is
    /// listed for a weekly or monthly cycle (other cycles skip this check), and it is all-day or
    /// inside a time period.
    /// </summary>
    protected static bool CheckTimeScope(
        DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Activity.CouponTimeConfig timeConfigModel, DateTime fethchTime)
    {
        // A range blocks times after midnight of its begin date and before 23:59:59 of its end
        // date. A range from day D to D blocks D 12:00 but not D 00:00:00. A null DisableDates
        // blocks nothing.
        var item =
            timeConfigModel.DisableDates?.FirstOrDefault(g => g.BeginTime.Date < fethchTime &&
                g.EndTime.Date.AddDays(1d).AddSeconds(-1d) > fethchTime);
        if (item != null)
            return false;
        if (timeConfigModel.Cycle == MemCycleType.EveryWeek)
        {
            // Sunday is 0 and Saturday is 6. A null or empty WeekDays list rejects every time, as
            // a null or empty MonthDays list does below.
            int dayOfWeek = (int)fethchTime.DayOfWeek;
            if (timeConfigModel.WeekDays == null || timeConfigModel.WeekDays.Count <= 0 ||
                !timeConfigModel.WeekDays.Contains(dayOfWeek))
                return false;
        }
        else if (timeConfigModel.Cycle == MemCycleType.EveryMonth)
        {
            int day = fethchTime.Day;
            if (timeConfigModel.MonthDays == null || timeConfigModel.MonthDays.Count <= 0 ||
                !timeConfigModel.MonthDays.Contains(day))
                return false;
        }

        // Only hour and minute count, and both bounds are exclusive: for a 09:30 to 14:00 period,
        // 09:30 and 14:00 fail while 09:31 and 13:59 pass.
        int hour = fethchTime.Hour;
        int minute = fethchTime.Minute;
        bool flag = false;
        if (timeConfigModel.IsAllDay)
        {
            flag = true;
        }
        else
        {
            // A match sets the flag without leaving the loop, so any matching period gives true. A
            // period that ends earlier in the day than it starts never matches.
            foreach (DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Activity.CouponTimeConfig.CouponTimePeriod timePeriod in timeConfigModel.TimePeriods)
            {
                if (timePeriod.BeginHour < hour)
                {
                    if (timePeriod.EndHour > hour || timePeriod.EndHour == hour && timePeriod.EndMinute > minute)
                        flag = true;
                }
                else if (timePeriod.BeginHour == hour && timePeriod.BeginMinute < minute &&
                         (timePeriod.EndHour > hour || timePeriod.EndHour == hour && timePeriod.EndMinute > minute))
                {
                    flag = true;
                }
            }
        }

        return flag;
    }

    public override bool IsAutoUse(ChannelType channelType) => false; // 在单独实现
    public override long EquitiesCardId => 0; // 不在外部实现
}

// CouponDishMapVModel

public class CouponDishMapVModel
{
    /// <summary>
    /// 品牌，分类
    /// </summary>
    public DishDataType Type { get; set; }

    public long ItemId { get; set; }

    public long SpecId { get; set; }
}
