/*
 * Keeps one dish's sell-out (limited sale) record and works out, for a given moment, how many
 * units are left, and deducts orders from that count. GetLeftNum is the single place that picks
 * the count: for Times sell-out in Meal cycle mode it parses TimespanConfig and uses the meal
 * period covering the time of day, otherwise it uses TodaySaleNum. IsSaleout and SubstractNum both
 * go through it, and SubstractNum writes the reduced count back, re-serializing the whole period
 * list into TimespanConfig, so that JSON string is the only store of per-period counts. A count of
 * -1 means unlimited everywhere.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon;

/// <summary>
/// 菜品沽清（限售）信息。数量为 -1 表示不限量。
/// </summary>
public class SaleOutVModel
{
    /// <summary>
    /// 浅拷贝（时段配置列表与原对象共用）
    /// </summary>
    public SaleOutVModel Clone()
    {
        // Fields are copied one by one. TimespanConfig is a string, and SubstractNum assigns a new
        // string to it rather than editing it, so later deductions on the clone leave the
        // original's period counts as they were.
        return (SaleOutVModel)MemberwiseClone();
    }

    public long Id { get; set; }

    public long OrgId { get; set; }

    public DateTime BusinessDate { get; set; }

    /// <summary>
    /// 沽清项目类型
    /// </summary>
    public DishSaleOutItemType ItemType { get; set; }

    /// <summary>
    /// 沽清对象类型（SaleoutObjectType）
    /// </summary>
    public int ObjectType { get; set; }

    /// <summary>
    /// 沽清对象Id
    /// </summary>
    public long ObjectId { get; set; }

    /// <summary>
    /// 上级对象Id（规格所属菜品）
    /// </summary>
    public long ParentId { get; set; }

    public long DishId { get; set; }

    public string DishName { get; set; }

    public long SpecId { get; set; }

    public string SpecName { get; set; }

    public long RequestId { get; set; }

    public string RequestName { get; set; }

    public string RequestTypeName { get; set; }

    /// <summary>
    /// 沽清类型
    /// </summary>
    public DishSaleOutType SaleOutType { get; set; }

    /// <summary>
    /// 周期限售模式
    /// </summary>
    public DishSaleoutCycleMode CycleMode { get; set; }

    /// <summary>
    /// 今日（本周期）可售余量
    /// </summary>
    public decimal TodaySaleNum { get; set; }

    /// <summary>
    /// 总可售数量
    /// </summary>
    public decimal TotalSaleNum { get; set; }

    /// <summary>
    /// 每个周期的可售数量
    /// </summary>
    public decimal CycleSaleNum { get; set; }

    /// <summary>
    /// 餐段限售配置（SaleOutCycleModeTimespanVModel 列表的 JSON）
    /// </summary>
    public string TimespanConfig { get; set; }

    public int StatusCode { get; set; }

    public int SyncStatus { get; set; }

    public long CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public long ModifiedBy { get; set; }

    public DateTime ModifiedOn { get; set; }

    /// <summary>
    /// 餐段限售配置，由 TimespanConfig 解析
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public List<SaleOutCycleModeTimespanVModel> SaleoutCycleModeTimespanConfig
    {
        // Each read parses TimespanConfig again, so edits to the returned list are lost unless
        // they are serialized back, which is what SubstractNum does.
        get
        {
            if (string.IsNullOrWhiteSpace(TimespanConfig))
            {
                return new List<SaleOutCycleModeTimespanVModel>();
            }
            // JSON text "null" also yields an empty list, so callers never get null.
            return SystemJsonConvert.Deserialize<List<SaleOutCycleModeTimespanVModel>>(TimespanConfig) ?? new List<SaleOutCycleModeTimespanVModel>();
        }
    }

    /// <summary>
    /// 当前是否售罄
    /// </summary>
    /// <returns>Item1 是否售罄，Item2 剩余数量（-1 不限量）</returns>
    public (bool, decimal) IsSaleout(DateTime time)
    {
        var leftNum = GetLeftNum(time, out _, out _);
        // For example, a count of -1 gives (false, -1), a count of 0 gives (true, 0), and a count
        // of 2 gives (false, 2).
        return (leftNum != -1 && leftNum <= 0, leftNum);
    }

    /// <summary>
    /// 扣减可售数量
    /// </summary>
    /// <param name="time">下单时间，按餐段限售时用于找到当前餐段</param>
    /// <param name="num">下单数量</param>
    /// <param name="onlyCheck">true 只判断不扣减</param>
    /// <returns>Item1 余量不足，Item2 扣减前的剩余数量（-1 不限量）</returns>
    public (bool, decimal) SubstractNum(DateTime time, decimal num, bool onlyCheck)
    {
        // spans and span come from one freshly parsed list, so changing span changes an element of
        // spans, which is serialized below.
        var leftNum = GetLeftNum(time, out var spans, out var span);
        if (leftNum == -1)
        {
            // Unlimited stock is never deducted and never reported short.
            return (false, leftNum);
        }
        // Shortage is judged before deducting, and deduction still happens when stock is short.
        // For example, with 5 left and num 2 the stored count becomes 3 and the result is (false,
        // 5).
        var notEnough = leftNum < num;
        if (!onlyCheck)
        {
            if (span != null)
            {
                span.LeftNum = leftNum - num;
                // The whole list is written back so the new LeftNum survives the next parse.
                TimespanConfig = SystemJsonConvert.Serialize(spans);
            }
            else
            {
                TodaySaleNum = leftNum - num;
            }
            // 同时占用总量
            if (TotalSaleNum > -1)
            {
                // Only a total of 0 or more is reduced; -1 stays unlimited.
                TotalSaleNum -= num;
            }
        }
        return (notEnough, leftNum);
    }

    /// <summary>
    /// 下单扣减：无论余量是否足够都扣减
    /// </summary>
    public (bool, decimal) SubstractNumForOrder(DateTime time, decimal num)
    {
        // Passing onlyCheck false means the count is reduced even when the result reports a
        // shortage.
        return SubstractNum(time, num, false);
    }

    private decimal GetLeftNum(DateTime time, out List<SaleOutCycleModeTimespanVModel> spans, out SaleOutCycleModeTimespanVModel span)
    {
        spans = null;
        span = null;
        // Only this mode keeps separate counts per meal period. Every other mode reads the single
        // daily count.
        if (SaleOutType == DishSaleOutType.Times && CycleMode == DishSaleoutCycleMode.Meal)
        {
            spans = SaleoutCycleModeTimespanConfig;
            // Only the time of day is used; the date is ignored. The first matching period wins.
            // For example, a period from 22:00 to 02:00 matches 01:00 through now < EndTime.
            var now = time.TimeOfDay;
            // 跨零点的餐段结束时间小于开始时间
            span = spans.FirstOrDefault(s => s.BeginTime <= s.EndTime
                ? s.BeginTime <= now && now < s.EndTime
                : now >= s.BeginTime || now < s.EndTime);
            // 不在任何限售餐段内视为售罄
            return span?.LeftNum ?? 0;
        }
        // Here no span is found, so SubstractNum deducts from TodaySaleNum.
        return TodaySaleNum;
    }
}

/// <summary>
/// 餐段限售配置
/// </summary>
public class SaleOutCycleModeTimespanVModel
{
    public long Id { get; set; }

    /// <summary>
    /// 营业时段Id
    /// </summary>
    public long TimespanId { get; set; }

    public string TimespanName { get; set; }

    /// <summary>
    /// 餐段开始时间
    /// </summary>
    public TimeSpan BeginTime { get; set; }

    /// <summary>
    /// 餐段结束时间
    /// </summary>
    public TimeSpan EndTime { get; set; }

    /// <summary>
    /// 餐段限售数量
    /// </summary>
    public decimal TotalNum { get; set; }

    /// <summary>
    /// 餐段可售余量
    /// </summary>
    public decimal LeftNum { get; set; }
}
