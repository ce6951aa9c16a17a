/*
 * Describes a third-party coupon template: its type and amounts, four config sections, and the
 * dish mappings it applies to. UseRuleDescription builds a one-line summary of the usage rules
 * from ScopeConfig and TimeConfig. Both JSON serializers skip that summary, so it is only computed
 * when read and never stored.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

#endregion using

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 第三方优惠券模板模型
/// </summary>
public class ThirdCouponTemplateVModel
{
    /// <summary>
    /// 第三方优惠券ID
    /// </summary>
    public long ThirdCouponTemplateId { get; set; }

    /// <summary>
    /// 第三方优惠券条目ID
    /// </summary>
    public string ThirdCouponItemId { get; set; }

    /// <summary>
    /// 第三方优惠券条目名称
    /// </summary>
    public string ThirdCouponItemName { get; set; }

    /// <summary>
    /// 券类型 1-代金券，2-体验券
    /// </summary>
    public int ThirdCouponType { get; set; }

    /// <summary>
    /// 票面金额
    /// </summary>
    public decimal FaceAmount { get; set; }

    /// <summary>
    /// 售卖价格
    /// </summary>
    public decimal SalePrice { get; set; }

    /// <summary>
    /// 平台服务费
    /// </summary>
    public decimal ServiceCharge { get; set; }


    /// <summary>
    /// 基础配置
    /// </summary>
    public ThirdCouponBasicConfig BasicConfig { get; set; }

    /// <summary>
    /// 适用时间
    /// </summary>
    public ThirdCouponTimeConfig TimeConfig { get; set; }

    /// <summary>
    /// 适用菜品范围
    /// </summary>
    public ThirdCouponScopeConfig ScopeConfig { get; set; }

    /// <summary>
    /// 其他优惠配置
    /// </summary>
    public ThirdCouponPreferentialConfig PreferentialConfig { get; set; }

    /// <summary>
    /// 菜品映射信息列表
    /// </summary>
    public List<DishMapInfo> DishMapInfos { get; set; }

    /// <summary>
    /// 使用规则描述
    /// </summary>
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public string UseRuleDescription
    {
        // Reads ScopeConfig and TimeConfig without null checks, so both must be set before this
        // getter runs, or it throws NullReferenceException.
        get
        {
            var listDescription = new List<string>();
            // Only ItemScopeType values 1, 2 and 3 add a scope phrase. Any other value adds
            // nothing.
            if (ScopeConfig.ItemScopeType == 1)
            {
                listDescription.Add("所有菜品生效");
            }
            else if (ScopeConfig.ItemScopeType == 2)
            {
                listDescription.Add("指定菜品生效");
            }
            else if (ScopeConfig.ItemScopeType == 3)
            {
                listDescription.Add("部分菜品可用");
            }

            // The text for the unusable weekdays comes from Ds.DayOfWeekMapString, joined with
            // "、".
            if (TimeConfig.IsUnavailableWeekDays)
            {
                listDescription.Add($"指定周{Ds.DayOfWeekMapString(TimeConfig.UnavailableWeekDays, "、")}不可用");
            }

            if (TimeConfig.IsUnavailableDateRanges)
            {
                // Each unusable range is written as BeginDate~EndDate in yyyy-MM-dd form, and the
                // ranges are separated by ";".
                listDescription.Add("指定日期段不可用：" + string.Join(";",
                    TimeConfig.UnavailableDateRanges.Select(s => $"{s.BeginDate:yyyy-MM-dd}~{s.EndDate:yyyy-MM-dd}")));
            }

            // Daily time periods are listed only when DailyAvailableTimePeriodLimit is exactly 1.
            // The escaped colon in hh\:mm is the TimeSpan format, so 9h05m is shown as 09:05.
            if (TimeConfig.DailyAvailableTimePeriodLimit == 1)
            {
                listDescription.Add("指定时间段可用：" + string.Join(";",
                    TimeConfig.DailyAvailableTimePeriods.Select(s => $"{s.BeginTime:hh\\:mm}~{s.EndTime:hh\\:mm}")));
            }

            // Joins the parts with the full-width "；". If no condition matched, the result is an
            // empty string.
            return string.Join("；", listDescription);
        }
    }

    /// <summary>
    /// 菜品映射信息类
    /// </summary>
    public class DishMapInfo
    {
        /// <summary>
        /// 数据类型
        /// </summary>
        public int DataType { get; set; }

        /// <summary>
        /// 菜品Id
        /// </summary>
        public long DataId { get; set; }


        /// <summary>
        /// 单位SkuId
        /// </summary>
        public long SpecId { get; set; }
    }
}
