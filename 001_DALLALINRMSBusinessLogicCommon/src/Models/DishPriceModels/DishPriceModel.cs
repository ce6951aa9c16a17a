/*
 * Decides whether a dish spec can be sold at a given moment and at what price. DishPriceModel
 * keeps a map from spec id to the time menus that contain the spec. GetSaleInfo looks the spec up
 * in that map and asks each TimeMenuVModel, through GetDisabledReason, whether the time fits its
 * dates, weekdays, days of the month and daily spans. The first menu that answers null decides the
 * result, and its custom price replaces the spec's origin price when it has one.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models.DishPriceModels;

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 菜品的售卖价格信息：规格（或份量）、时段菜单与当前售卖状态
/// </summary>
public class DishPriceModel
{
    public DishModel Dish { get; set; }

    public DishTypeModel DishType { get; set; }

    /// <summary>
    /// 规格
    /// </summary>
    public List<DishSpecModel> Specs { get; set; } = new List<DishSpecModel>();

    /// <summary>
    /// 默认规格，没有标记默认时取第一个规格
    /// </summary>
    public DishSpecModel DefaultSpec { get; set; }

    /// <summary>
    /// 菜品所在的时段菜单（每个规格一条）
    /// </summary>
    public List<TimeMenuVModel> DishTimeMenus { get; set; } = new List<TimeMenuVModel>();

    /// <summary>
    /// 规格Id 对应的时段菜单
    /// </summary>
    public Dictionary<long, List<TimeMenuVModel>> DishSpecTimeMenuMaps { get; set; } = new Dictionary<long, List<TimeMenuVModel>>();

    /// <summary>
    /// 初始售卖状态
    /// </summary>
    public DishPriceModelInitSaleStatus InitSaleStatus { get; set; }

    /// <summary>
    /// 取价的餐台价格类型
    /// </summary>
    public TableTypeDishPriceType DishFetchPriceType { get; set; }

    /// <summary>
    /// 份量价格
    /// </summary>
    public List<DishUnitModel> Units { get; set; } = new List<DishUnitModel>();

    /// <summary>
    /// 菜品可参与的促销活动
    /// </summary>
    public List<DishPromoActivityVModel> PromoActivites { get; set; }

    /// <summary>
    /// 规格当前是否可售及售价
    /// </summary>
    public DishSpecSaleResult GetSaleInfo(DishSpecModel spec)
    {
        // Reads the local clock, so the answer changes with the machine time; use the overload
        // that takes a time for repeatable checks.
        return GetSaleInfo(spec, DateTime.Now);
    }

    /// <summary>
    /// 规格在指定时间是否可售及售价：规格不在任何时段菜单中时按原价可售；
    /// 在时段菜单中时须有一个菜单在该时间售卖，自定义价格的菜单按菜单价格售卖
    /// </summary>
    public DishSpecSaleResult GetSaleInfo(DishSpecModel spec, DateTime time)
    {
        // The result starts as sellable at spec.OriginPrice, and the steps below only narrow or
        // reprice it.
        var result = new DishSpecSaleResult
        {
            Spec = spec,
            CanSale = true,
            SalePrice = spec.OriginPrice,
            DisabledSaleDesc = new List<Tuple<string, string>>()
        };
        // A null map, a spec id with no entry, or an empty list all mean the spec has no time
        // limits, so the default result is returned unchanged.
        if (DishSpecTimeMenuMaps == null || !DishSpecTimeMenuMaps.TryGetValue(spec.SpecId, out var menus) || menus.Count == 0)
        {
            return result;
        }

        // Menus are tried in list order, so when two menus both sell at this time, the earlier one
        // supplies the menu id and price.
        var menu = menus.FirstOrDefault(m => m.GetDisabledReason(time) == null);
        if (menu == null)
        {
            result.CanSale = false;
            // Each menu contributes its name paired with its own reason, so the caller can show
            // why every menu refused.
            result.DisabledSaleDesc.AddRange(menus.Select(m => Tuple.Create(m.DishTimeMenuName, m.GetDisabledReason(time))));
            return result;
        }

        result.UsedTimespan = true;
        result.MenuId = menu.DishTimeMenuId;
        result.MenuName = menu.DishTimeMenuName;
        // When a menu matches but IsCustomPrice is false, the sale price stays at the spec's
        // origin price.
        if (menu.IsCustomPrice)
        {
            result.SalePrice = menu.CustomPrice;
        }
        return result;
    }
}

/// <summary>
/// 时段菜单：售卖日期、星期、日、时段及菜单内规格价格
/// </summary>
public class TimeMenuVModel
{
    public long DishTimeMenuId { get; set; }

    public string DishTimeMenuName { get; set; }

    public long DishId { get; set; }

    public long SpecId { get; set; }

    /// <summary>
    /// 是否使用菜单自定义价格
    /// </summary>
    public bool IsCustomPrice { get; set; }

    /// <summary>
    /// 菜单内的规格价格
    /// </summary>
    public decimal CustomPrice { get; set; }

    public string ExtraConfigJson { get; set; }

    /// <summary>
    /// 是否每天可售（为 false 时按 SellDayList 限定每月几号）
    /// </summary>
    public bool IsAllSellDays { get; set; }

    public DateTime SellBeginDate { get; set; }

    public DateTime SellEndDate { get; set; }

    /// <summary>
    /// 每月可售的日
    /// </summary>
    public List<int> SellDayList { get; set; } = new List<int>();

    /// <summary>
    /// 可售的星期（0 或 7 为周日）
    /// </summary>
    public List<int> SellWeekList { get; set; } = new List<int>();

    /// <summary>
    /// 每日可售时段
    /// </summary>
    public List<TimeRange> SellTimespanList { get; set; } = new List<TimeRange>();

    /// <summary>
    /// 指定时间不可售的原因，可售时返回 null
    /// </summary>
    public string GetDisabledReason(DateTime time)
    {
        // A default (MinValue) date means no bound. Only dates are compared, so the whole begin
        // day is sellable.
        if (SellBeginDate > DateTime.MinValue && time.Date < SellBeginDate.Date)
        {
            return "未到售卖日期";
        }
        // The end day is inclusive: 23:59 on SellEndDate still passes this check.
        if (SellEndDate > DateTime.MinValue && time.Date > SellEndDate.Date)
        {
            return "已过售卖日期";
        }
        // DayOfWeek gives 0 for Sunday. The list may store Sunday as 7, so on a Sunday with a list
        // of {1,…,7} the value 0 is missing but 7 matches and the check passes.
        var week = (int)time.DayOfWeek;
        if (SellWeekList != null && SellWeekList.Count > 0 && !SellWeekList.Contains(week) && !(week == 0 && SellWeekList.Contains(7)))
        {
            return "当天不可售";
        }
        if (!IsAllSellDays && SellDayList != null && SellDayList.Count > 0 && !SellDayList.Contains(time.Day))
        {
            return "当天不可售";
        }
        // Each span includes its begin time and excludes its end. For a 22:00–02:00 span, 23:30
        // and 01:00 pass and 03:00 fails, and a span whose begin equals its end matches no time.
        if (SellTimespanList != null && SellTimespanList.Count > 0)
        {
            var now = time.TimeOfDay;
            // 结束早于开始的时段跨零点
            var inTimespan = SellTimespanList.Any(t => t.BeginTime <= t.EndTime
                ? t.BeginTime <= now && now < t.EndTime
                : now >= t.BeginTime || now < t.EndTime);
            if (!inTimespan)
            {
                return "不在售卖时段";
            }
        }
        // Checks run in a fixed order (dates, weekday, day of month, time span), and the first one
        // that fails supplies the reason.
        return null;
    }
}
