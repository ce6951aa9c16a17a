/*
 * Turns day-settlement data into report and print models: dish sales, return and gift summaries,
 * settlement records grouped by business date, payment and adjustment print rows, business totals
 * per order type, exception groups, and a remote share-account lookup. Public methods ending in
 * _My or _MY read dish records from dbMy filtered by AppId, while their _UAP twins read the same
 * entity from dbUap filtered by RestaurantID. Both take the id from GlobalContext.SupplierId and
 * pass the rows to one shared in-memory aggregator, so both sources produce results of the same
 * shape. The private helpers work only on lists handed to them and build new view or print
 * objects. Totals are LINQ sums grouped by a name key, with amounts passed through ToFixed(2) or
 * DecimalToStr.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Handover;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services.DaySettlement
{
    /// <summary>
    /// 日结服务
    /// </summary>
    public partial class DaySettlementService : BaseService
    {
        #region 业绩统计-菜品（按部门/主分类/菜品）
        /// <summary>
        /// 统计日结业绩-菜品（按部门）
        /// </summary>
        /// <returns></returns>
        private List<DaySettlementDishStatisticsViewModel> StatisticsInfo_Dish_ByDepartment(List<DaySettlementDishRecord> dishRecord)
        {
            // Null or empty input yields an empty list rather than null, so callers can bind or
            // iterate the result without checks.
            if (dishRecord == null || dishRecord.Count <= 0) { return new List<DaySettlementDishStatisticsViewModel>(); }
            // Rows are bucketed by DepartmentName with no DishCount filter, so lines with zero or
            // negative counts still add to the department totals. Null, empty and whitespace-only
            // names are distinct GroupBy keys, so each forms its own row, and all of them carry
            // the fallback label. Example: two rows of one department with OriginAmount 30 and 20
            // give SaleAmount 50.
            List<DaySettlementDishStatisticsViewModel> list = dishRecord.GroupBy(g => { return g.DepartmentName; })
                .Select(al => new DaySettlementDishStatisticsViewModel()
                {
                    Name = !string.IsNullOrWhiteSpace(al.Key) ? al.Key : "无归属部门",
                    SaleAmount = al.Sum(a => { return a.OriginAmount; }).ToFixed(2),
                    SaleNum = al.Sum(a => { return a.DishCount; }).ToFixed(2),
                    SaleIncome = al.Sum(a => { return a.IncomeAmount; }).ToFixed(2),
                    PromoAmount = al.Sum(a => { return a.PromoAmount; }).ToFixed(2),
                }).ToList();
            return list;
        }

        /// <summary>
        /// 统计日结业绩-菜品（按菜品名称）
        /// </summary>
        /// <returns></returns>
        private List<DaySettlementDishStatisticsViewModel> StatisticsInfo_Dish_ByDishType(List<DaySettlementDishRecord> dishRecord)
        {
            if (dishRecord == null || dishRecord.Count <= 0) { return new List<DaySettlementDishStatisticsViewModel>(); }
            // Lines with DishCount of zero or less are dropped first. The rest are grouped by
            // DishName alone, so every spec of a dish merges into one row: a dish sold as two
            // specs with counts 2 and 3 gives SaleNum 5.
            List<DaySettlementDishStatisticsViewModel> list = dishRecord
                .Where(w => { return w.DishCount > 0; })
                .GroupBy(g => { return g.DishName; })
                .Select(al => new DaySettlementDishStatisticsViewModel()
                {
                    Name = al.Key,
                    SaleAmount = al.Sum(a => { return a.OriginAmount; }).ToFixed(2),
                    SaleNum = al.Sum(a => { return a.DishCount; }).ToFixed(2),
                    SaleIncome = al.Sum(a => { return a.IncomeAmount; }).ToFixed(2),
                    PromoAmount = al.Sum(a => { return a.PromoAmount; }).ToFixed(2),
                }).ToList();
            return list;
        }

        /// <summary>
        /// 统计日结业绩-菜品（按菜品）
        /// </summary>
        /// <returns></returns>
        private List<DaySettlementDishStatisticsViewModel> StatisticsInfo_Dish_ByDish(List<DaySettlementDishRecord> dishRecord)
        {
            if (dishRecord == null || dishRecord.Count <= 0) { return new List<DaySettlementDishStatisticsViewModel>(); }
            // Uses the same DishCount filter as the previous method, but the key is DishName
            // followed by SpecName in parentheses, so each spec gets its own row. A SpecName of
            // Large gives "name(Large)", and a null SpecName concatenates as empty, giving
            // "name()".
            List<DaySettlementDishStatisticsViewModel> list = dishRecord
                .Where(w => { return w.DishCount > 0; })
                .GroupBy(g => { return g.DishName + "(" + g.SpecName + ")"; })
                .Select(al => new DaySettlementDishStatisticsViewModel()
                {
                    Name = al.Key,
                    SaleAmount = al.Sum(a => { return a.OriginAmount; }).ToFixed(2),
                    SaleNum = al.Sum(a => { return a.DishCount; }).ToFixed(2),
                    SaleIncome = al.Sum(a => { return a.IncomeAmount; }).ToFixed(2),
                    PromoAmount = al.Sum(a => { return a.PromoAmount; }).ToFixed(2),
                }).ToList();
            return list;
        }

        /// <summary>
        /// 统计日结业绩-菜品（按部门/主分类/菜品）
        /// </summary>
        /// <returns></returns>
        public async Task<List<DaySettlementDishStatisticsViewModel>> StatisticsInfo_Dish_My(int daySettlementId, int groupType)
        {
            // The supplier id from the ambient context limits the query, through the AppId column,
            // to the caller's own records.
            int appId = GlobalContext.SupplierId;
            List<DaySettlementDishStatisticsViewModel> list = new List<DaySettlementDishStatisticsViewModel>();
            // Loads only the rows of the given settlement and copies them into
            // DaySettlementDishRecord. The grouping helpers read DepartmentName, DishName,
            // SpecName, DishCount and the origin, income and promo amounts from this projection.
            List<DaySettlementDishRecord> dishRecord = await dbMy.Queryable<PosDaySettlementDishRecord>()
                .Where(w => w.DaySettlementId == daySettlementId && w.AppId == appId)
                .Select(s => new DaySettlementDishRecord()
                {
                    BigDishTypeName = s.BigDishTypeName,
                    DishTypeName = s.DishTypeName,
                    DishName = s.DishName,
                    SpecName = s.SpecName,
                    DishCount = s.DishCount,
                    DishAmount = s.DishAmount,
                    OriginAmount = s.OriginAmount,
                    PromoAmount = s.PromoAmount,
                    ServiceIncome = s.ServiceIncome,
                    IncomeAmount = s.IncomeAmount,
                    GiftCount = s.GiftCount,
                    GiftCount1 = s.GiftCount1,
                    GiftCount2 = s.GiftCount2,
                    GiftCount3 = s.GiftCount3,
                    GiftCount4 = s.GiftCount4,
                    GiftCount5 = s.GiftCount5,
                    GiftAmount = s.GiftAmount,
                    GiftAmount1 = s.GiftAmount1,
                    GiftAmount2 = s.GiftAmount2,
                    GiftAmount3 = s.GiftAmount3,
                    GiftAmount4 = s.GiftAmount4,
                    GiftAmount5 = s.GiftAmount5,
                    ReturnCount = s.ReturnCount,
                    ReturnCount1 = s.ReturnCount1,
                    ReturnCount2 = s.ReturnCount2,
                    ReturnCount3 = s.ReturnCount3,
                    ReturnCount4 = s.ReturnCount4,
                    ReturnCount5 = s.ReturnCount5,
                    ReturnAmount = s.ReturnAmount,
                    ReturnAmount1 = s.ReturnAmount1,
                    ReturnAmount2 = s.ReturnAmount2,
                    ReturnAmount3 = s.ReturnAmount3,
                    ReturnAmount4 = s.ReturnAmount4,
                    ReturnAmount5 = s.ReturnAmount5,
                    DepartmentName = s.DepartmentName,
                })
                .ToListAsync();
            // An empty query result returns an empty list before any grouping branch runs.
            if (dishRecord == null || dishRecord.Count <= 0) { return new List<DaySettlementDishStatisticsViewModel>(); }
            // groupType picks the grouping: 1 groups by department and 2 by dish name. Any other
            // value, including 0 or a negative number, falls through to dish plus spec.
            switch (groupType)
            {
                case 1:
                    list = this.StatisticsInfo_Dish_ByDepartment(dishRecord);
                    break;
                case 2:
                    list = this.StatisticsInfo_Dish_ByDishType(dishRecord);
                    break;
                default:
                    list = this.StatisticsInfo_Dish_ByDish(dishRecord);
                    break;
            }
            return list;
        }

        /// <summary>
        /// 统计日结业绩-菜品（按部门/主分类/菜品）
        /// </summary>
        /// <returns></returns>
        public async Task<List<DaySettlementDishStatisticsViewModel>> StatisticsInfo_Dish_UAP(int daySettlementId, int groupType)
        {
            // Mirrors StatisticsInfo_Dish_My against dbUap. The same supplier id is matched
            // against RestaurantID instead of AppId, and the grouping switch below behaves
            // identically.
            int RestaurantID = GlobalContext.SupplierId;
            List<DaySettlementDishStatisticsViewModel> list = new List<DaySettlementDishStatisticsViewModel>();
            List<DaySettlementDishRecord> dishRecord = await dbUap.Queryable<PosDaySettlementDishRecord>()
                .Where(w => w.DaySettlementId == daySettlementId && w.RestaurantID == RestaurantID)
                .Select(s => new DaySettlementDishRecord()
                {
                    BigDishTypeName = s.BigDishTypeName,
                    DishTypeName = s.DishTypeName,
                    DishName = s.DishName,
                    SpecName = s.SpecName,
                    DishCount = s.DishCount,
                    DishAmount = s.DishAmount,
                    OriginAmount = s.OriginAmount,
                    PromoAmount = s.PromoAmount,
                    ServiceIncome = s.ServiceIncome,
                    IncomeAmount = s.IncomeAmount,
                    GiftCount = s.GiftCount,
                    GiftCount1 = s.GiftCount1,
                    GiftCount2 = s.GiftCount2,
                    GiftCount3 = s.GiftCount3,
                    GiftCount4 = s.GiftCount4,
                    GiftCount5 = s.GiftCount5,
                    GiftAmount = s.GiftAmount,
                    GiftAmount1 = s.GiftAmount1,
                    GiftAmount2 = s.GiftAmount2,
                    GiftAmount3 = s.GiftAmount3,
                    GiftAmount4 = s.GiftAmount4,
                    GiftAmount5 = s.GiftAmount5,
                    ReturnCount = s.ReturnCount,
                    ReturnCount1 = s.ReturnCount1,
                    ReturnCount2 = s.ReturnCount2,
                    ReturnCount3 = s.ReturnCount3,
                    ReturnCount4 = s.ReturnCount4,
                    ReturnCount5 = s.ReturnCount5,
                    ReturnAmount = s.ReturnAmount,
                    ReturnAmount1 = s.ReturnAmount1,
                    ReturnAmount2 = s.ReturnAmount2,
                    ReturnAmount3 = s.ReturnAmount3,
                    ReturnAmount4 = s.ReturnAmount4,
                    ReturnAmount5 = s.ReturnAmount5,
                    DepartmentName = s.DepartmentName,
                })
                .ToListAsync();
            if (dishRecord == null || dishRecord.Count <= 0) { return new List<DaySettlementDishStatisticsViewModel>(); }
            switch (groupType)
            {
                case 1:
                    list = this.StatisticsInfo_Dish_ByDepartment(dishRecord);
                    break;
                case 2:
                    list = this.StatisticsInfo_Dish_ByDishType(dishRecord);
                    break;
                default:
                    list = this.StatisticsInfo_Dish_ByDish(dishRecord);
                    break;
            }
            return list;
        }
        #endregion

        #region 业绩统计-菜品退菜概览（退菜数量、退菜金额）
        /// <summary>
        /// 统计日结业绩-菜品退菜概览（退菜数量、退菜金额）
        /// </summary>
        /// <returns></returns>
        public List<DaySettlementDishReturnSummaryViewModel> StatisticsInfo_ReturnDish(List<DaySettlementDishRecord> dishRecord)
        {
            // Empty or null input returns an empty list.
            if (dishRecord == null || dishRecord.Count <= 0) { return new List<DaySettlementDishReturnSummaryViewModel>(); }
            // Only lines with ReturnCount above zero count, and they are grouped by DishName
            // alone, so different specs of one dish merge. Example: returns of 2 and 1 on two
            // specs, with amounts 20 and 8, give one row with ReturnNum 3 and ReturnAmount 28.
            List<DaySettlementDishReturnSummaryViewModel> list = dishRecord.Where(w => { return w.ReturnCount > 0; })
                .GroupBy(g => { return g.DishName; })
                .Select(al => new DaySettlementDishReturnSummaryViewModel()
                {
                    DishName = al.Key,
                    ReturnAmount = al.Sum(a => { return a.ReturnAmount; }).ToFixed(2),
                    ReturnNum = al.Sum(a => { return a.ReturnCount; }).ToFixed(2),
                }).ToList();
            return list;
        }

        /// <summary>
        /// 统计日结业绩-菜品退菜概览（退菜数量、退菜金额）
        /// </summary>
        /// <returns></returns>
        public async Task<List<DaySettlementDishReturnSummaryViewModel>> StatisticsInfo_ReturnDish_MY(int daySettlementId)
        {
            int appId = GlobalContext.SupplierId;
            // Projects only the four columns the return aggregator needs, so the other
            // DaySettlementDishRecord fields stay at their defaults.
            List<DaySettlementDishRecord> dishRecord = await dbMy.Queryable<PosDaySettlementDishRecord>()
                .Where(w => w.DaySettlementId == daySettlementId && w.AppId == appId)
                .Select(s => new DaySettlementDishRecord()
                {
                    DishName = s.DishName,
                    SpecName = s.SpecName,
                    ReturnCount = s.ReturnCount,
                    ReturnAmount = s.ReturnAmount,
                })
                .ToListAsync();
            // Delegates to the shared aggregator, which also handles an empty result set.
            return this.StatisticsInfo_ReturnDish(dishRecord);
        }

        /// <summary>
        /// 统计日结业绩-菜品退菜概览（退菜数量、退菜金额）
        /// </summary>
        /// <returns></returns>
        public async Task<List<DaySettlementDishReturnSummaryViewModel>> StatisticsInfo_ReturnDish_UAP(int daySettlementId)
        {
            int RestaurantID = GlobalContext.SupplierId;
            // Same projection read from dbUap, scoped by RestaurantID instead of AppId.
            List<DaySettlementDishRecord> dishRecord = await dbUap.Queryable<PosDaySettlementDishRecord>()
                .Where(w => w.DaySettlementId == daySettlementId && w.RestaurantID == RestaurantID)
                .Select(s => new DaySettlementDishRecord()
                {
                    DishName = s.DishName,
                    SpecName = s.SpecName,
                    ReturnCount = s.ReturnCount,
                    ReturnAmount = s.ReturnAmount,
                })
                .ToListAsync();
            return this.StatisticsInfo_ReturnDish(dishRecord);
        }
        #endregion

        #region 业绩统计-菜品赠菜概览（赠菜数量、赠菜金额）
        /// <summary>
        /// 统计日结业绩-菜品赠菜概览（赠菜数量、赠菜金额）
        /// </summary>
        /// <returns></returns>
        public List<DaySettlementDishGiveSummaryViewModel> StatisticsInfo_GiveDish(List<DaySettlementDishRecord> dishRecord)
        {
            if (dishRecord == null || dishRecord.Count <= 0) { return new List<DaySettlementDishGiveSummaryViewModel>(); }
            // Counterpart of the return summary: rows with GiftCount above zero are grouped by
            // DishName, summing GiftAmount into GiveAmount and GiftCount into GiveNum. Specs of
            // one dish merge into a single row here too.
            List<DaySettlementDishGiveSummaryViewModel> list = dishRecord.Where(w => { return w.GiftCount > 0; })
                .GroupBy(g => { return g.DishName; })
                .Select(al => new DaySettlementDishGiveSummaryViewModel()
                {
                    DishName = al.Key,
                    GiveAmount = al.Sum(a => { return a.GiftAmount; }).ToFixed(2),
                    GiveNum = al.Sum(a => { return a.GiftCount; }).ToFixed(2),
                }).ToList();
            return list;
        }

        /// <summary>
        /// 统计日结业绩-菜品赠菜概览（赠菜数量、赠菜金额）
        /// </summary>
        /// <returns></returns>
        public async Task<List<DaySettlementDishGiveSummaryViewModel>> StatisticsInfo_GiveDish_MY(int daySettlementId)
        {
            int appId = GlobalContext.SupplierId;
            // Loads just the name, spec and gift columns of the settlement from dbMy, scoped by
            // AppId.
            List<DaySettlementDishRecord> dishRecord = await dbMy.Queryable<PosDaySettlementDishRecord>()
                .Where(w => w.DaySettlementId == daySettlementId && w.AppId == appId)
                .Select(s => new DaySettlementDishRecord()
                {
                    DishName = s.DishName,
                    SpecName = s.SpecName,
                    GiftCount = s.GiftCount,
                    GiftAmount = s.GiftAmount,
                })
                .ToListAsync();
            return this.StatisticsInfo_GiveDish(dishRecord);
        }

        /// <summary>
        /// 统计日结业绩-菜品赠菜概览（赠菜数量、赠菜金额）
        /// </summary>
        /// <returns></returns>
        public async Task<List<DaySettlementDishGiveSummaryViewModel>> StatisticsInfo_GiveDish_UAP(int daySettlementId)
        {
            int RestaurantID = GlobalContext.SupplierId;
            // Same load from dbUap, scoped by RestaurantID.
            List<DaySettlementDishRecord> dishRecord = await dbUap.Queryable<PosDaySettlementDishRecord>()
                .Where(w => w.DaySettlementId == daySettlementId && w.RestaurantID == RestaurantID)
                .Select(s => new DaySettlementDishRecord()
                {
                    DishName = s.DishName,
                    SpecName = s.SpecName,
                    GiftCount = s.GiftCount,
                    GiftAmount = s.GiftAmount,
                })
                .ToListAsync();
            return this.StatisticsInfo_GiveDish(dishRecord);
        }
        #endregion

        #region 日结记录统计
        /// <summary>
        /// 根据营业日聚合日结记录
        /// </summary>
        /// <param name="records">日结记录</param>
        /// <returns></returns>
        private List<DaySettlementRecordGroupViewModel> GetGroupRecord(List<DaySettlementRecordViewModel> records)
        {
            // No records means an empty group list.
            if (records == null || records.Count <= 0)
                return new List<DaySettlementRecordGroupViewModel>();
            // Sorts the records with the newest DaySettlementTime first before grouping. GroupBy
            // keeps source order inside each group, so each day's Records list stays newest first.
            // The groups themselves are then ordered by BusinessDate descending.
            List<DaySettlementRecordGroupViewModel> list = records.OrderByDescending(ob => { return ob.DaySettlementTime; })
                .GroupBy(g => { return g.BusinessDate; })
                .OrderByDescending(ob => { return ob.Key; })
                .Select(al => new DaySettlementRecordGroupViewModel()
                {
                    BusinessDate = al.Key,
                    Records = al.ToList()
                }).ToList();
            return list;
        }

        /// <summary>
        /// 解析DaySettlementRecordTypeEnum（数组方式）
        /// </summary>
        /// <param name="datetimeFilterTypeEnum"></param>
        /// <returns></returns>
        private DaySettlementRecordTypeEnum[] ParseDaySettlementRecordTypeEnum(string datetimeFilterTypeEnum)
        {
            // A blank filter string returns null, which StatisticsDaySettlementRecords treats as
            // no filter.
            if (string.IsNullOrWhiteSpace(datetimeFilterTypeEnum)) { return null; }
            // Expects comma-separated integers such as "1,3". Convert.ToInt32 accepts surrounding
            // spaces in each piece but throws FormatException on an empty piece such as "1,,3" or
            // on non-digits.
            string[] datetimeFilterTypes = datetimeFilterTypeEnum.Split(",");
            int[] datetimeFilterTypeInt = datetimeFilterTypes.Select(s => { return Convert.ToInt32(s); }).ToArray();
            DaySettlementRecordTypeEnum[] datetimeFilterTypeValues = PEnum<DaySettlementRecordTypeEnum>.ConvertArrayToEnum(datetimeFilterTypeInt);
            return datetimeFilterTypeValues;
        }

        /// <summary>
        /// 统计日结记录
        /// </summary>
        /// <param name="daySettlements"></param>
        /// <param name="businessStartDate"></param>
        /// <param name="businessEndDate"></param>
        /// <param name="datetimeFilterTypes"></param>
        /// <returns></returns>
        private List<DaySettlementRecordGroupViewModel> StatisticsDaySettlementRecords(List<PosDaySettlementInfo> daySettlements, DateTime businessStartDate, DateTime businessEndDate, DaySettlementRecordTypeEnum[]? datetimeFilterTypes)
        {
            // A null or empty source returns an empty group list before any mapping.
            if(daySettlements == null || daySettlements.Count <= 0)
            {
                return new List<DaySettlementRecordGroupViewModel>();
            }
            // Flattens each settlement row into a view model, with CreatedOn becoming the
            // settlement time. DaySettlementMode 1 maps to the business-day label and any other
            // value to the natural-time label.
            List<DaySettlementRecordViewModel> settlementRecordViewModels = daySettlements.Select(al => new DaySettlementRecordViewModel()
            {
                DaySettlementId = al.Id,
                DaySettlementNo = al.DaySettlementNo,
                OperatorName = al.DaySettlementOperatorName,
                DaySettlementTime = al.CreatedOn,
                BusinessDate = al.BusinessDate,
                BusinessIncome = al.BusinessIncome,
                BusinessPay = al.BusinessPay,
                BeginTime = al.BeginTime,
                EndTime = al.EndTime,
                Remark = al.Remark,
                DaySettlementMode = al.DaySettlementMode == 1 ? "按营业日日结" : "按自然时间日结"
            }).ToList();
            // Period filtering applies only when at least one type is given and the start and end
            // dates are equal. Otherwise every mapped record is grouped, and the two dates play no
            // other part in this method.
            if (datetimeFilterTypes != null && datetimeFilterTypes.Length > 0)
            {
                if (businessStartDate == businessEndDate)
                {
                    // Formatting the date with a fixed midnight time and parsing it back drops the
                    // time of day. If TryParse fails, filterDateStart keeps DateTime's default
                    // value.
                    string filterDateTimeStr = businessStartDate.ToString("yyyy-MM-dd 00:00:00");
                    DateTime.TryParse(filterDateTimeStr, out DateTime filterDateStart);
                    // Collects the exact period-start dates that a record's BusinessDate must
                    // equal. Several filter types combine as a union.
                    List<DateTime> dateTimes = new List<DateTime>();
                    foreach(var exc in datetimeFilterTypes)
                    {
                        switch (exc)
                        {
                            // Day matches only the queried date itself, at midnight.
                            case DaySettlementRecordTypeEnum.Day: dateTimes.Add(filterDateStart); break;
                            // This moves back to the Monday of the queried day's week. The Monday
                            // of the following week is added as a second match.
                            case DaySettlementRecordTypeEnum.Week:
                                {
                                    // DayOfWeek numbers Sunday as 0, so (n + 6) % 7 counts the
                                    // days since Monday: Wednesday (3) steps back 2, Sunday (0)
                                    // steps back 6, and Monday (1) stays.
                                    DateTime weekDateStart = filterDateStart.AddDays(-(((int)filterDateStart.DayOfWeek + 6) % 7));
                                    dateTimes.Add(weekDateStart);
                                    // When filterDateStart comes from businessStartDate's own
                                    // date, weekDateStart is never later than businessStartDate,
                                    // so this test passes.
                                    if (businessStartDate >= weekDateStart)
                                    {
                                        dateTimes.Add(weekDateStart.AddDays(7));
                                    }
                                } break;
                            case DaySettlementRecordTypeEnum.Month:
                                {
                                    // AddDays(1 - Day) steps back to the 1st of the month: day 17
                                    // moves back 16 days, and day 1 stays.
                                    DateTime monthDateStart = filterDateStart.AddDays((1 - filterDateStart.Day));
                                    dateTimes.Add(monthDateStart);
                                    // This test is strict, unlike the other periods. The next
                                    // month's 1st is added only when businessStartDate is later
                                    // than midnight on the 1st, so a query at exactly midnight on
                                    // the 1st matches only that month start.
                                    if (businessStartDate > monthDateStart)
                                    {
                                        dateTimes.Add(monthDateStart.AddMonths(1));
                                    }
                                } break;
                            case DaySettlementRecordTypeEnum.Quarter:
                                {
                                    // After moving to the 1st, subtracting (Month - 1) % 3 months
                                    // reaches the quarter start. Month 8 gives 7 % 3 = 1 and lands
                                    // on the 1st of month 7, while month 10 gives 0 and stays.
                                    DateTime quarterDateStart = filterDateStart.AddDays((1 - filterDateStart.Day)).AddMonths(-((filterDateStart.Month - 1) % 3));
                                    dateTimes.Add(quarterDateStart);
                                    if (businessStartDate >= quarterDateStart)
                                    {
                                        dateTimes.Add(quarterDateStart.AddMonths(3));
                                    }
                                } break;
                            case DaySettlementRecordTypeEnum.HalfYear:
                                {
                                    // Same pattern with a six-month span: month 8 gives 7 % 6 = 1
                                    // and lands on month 7, while month 5 gives 4 and lands on
                                    // month 1.
                                    DateTime halfYearDateStart = filterDateStart.AddDays((1 - filterDateStart.Day)).AddMonths(-((filterDateStart.Month - 1) % 6));
                                    dateTimes.Add(halfYearDateStart);
                                    if (businessStartDate >= halfYearDateStart)
                                    {
                                        dateTimes.Add(halfYearDateStart.AddMonths(6));
                                    }
                                } break;
                            case DaySettlementRecordTypeEnum.Year:
                                {
                                    // Subtracting Month - 1 months from the 1st reaches the 1st of
                                    // month 1; for example, month 8 steps back 7 months.
                                    DateTime yearDateStart = filterDateStart.AddDays((1 - filterDateStart.Day)).AddMonths(-(filterDateStart.Month - 1));
                                    dateTimes.Add(yearDateStart);
                                    if (businessStartDate >= yearDateStart)
                                    {
                                        dateTimes.Add(yearDateStart.AddYears(1));
                                    }
                                } break;
                        }
                    }
                    // Enum values outside the handled cases add nothing, and if no date was
                    // collected the records stay unfiltered. Matching uses DateTime equality, so a
                    // BusinessDate that carries a time of day matches no boundary.
                    if (dateTimes.Count > 0)
                        settlementRecordViewModels = settlementRecordViewModels.Where(w => { return dateTimes.Contains(w.BusinessDate); }).ToList();
                }
            }
            // Whether filtered or not, the list is grouped by business date for display.
            return this.GetGroupRecord(settlementRecordViewModels);
        }
        #endregion

        #region 日结历史交款的人员与换人记录
        /// <summary>
        /// 获取门店当前营业日的起始时间
        /// </summary>
        /// <returns></returns>
        public async Task<DateTime> GetPosBusinessDate()
        {
            // The store comes from the ambient selected-store id and is read from dbMy.
            var storeId = GlobalContext.SelectStoreId;
            var entityBusInfo = await dbMy.Queryable<BasStoreInfo>().FirstAsync(f => f.Id == storeId);
            // A missing store, or one loaded with Id 0, raises BusinessException instead of
            // returning a date.
            if (entityBusInfo == null || entityBusInfo.Id == 0)
            {
                throw new BusinessException("门店信息不存在！");
            }

            // Combines today's local date with the store's MouldDiffTime, which defaults to
            // "00:00" when null, plus zero seconds: "05:30" yields today at 05:30:00. The value is
            // spliced into the format string, so it must be an hours:minutes pair, or
            // DateTime.Parse throws FormatException.
            return DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd " + (entityBusInfo.MouldDiffTime ?? "00:00") + ":00"));
        }

        /// <summary>
        /// 统计日结收款记录（打印）
        /// </summary>
        /// <param name="details">收款汇总</param>
        /// <returns></returns>
        private List<PrintGridModel> StatisticsDaySettlementPayRecord(List<DaySettlementPayRecordSummaryViewModel> details)
        {
            // Each payment summary becomes one grid row holding the account type name, the order
            // count as text and IncomeAmount formatted by DecimalToStr. The rows are returned as
            // the base PrintGridModel type.
            List<PrintGridModel> list = (from a in details
                                         select new HandoverPaymentGridPrintModel
                                         {
                                             PaymentName = a.PaymentAccountTypeName,
                                             PaymentQuantity = a.OrderCount.ToString(),
                                             PaymentAmount = a.IncomeAmount.DecimalToStr()
                                         }).Cast<PrintGridModel>().ToList();
            return list;
        }

        /// <summary>
        /// 统计日结收款的支付方式
        /// </summary>
        /// <param name="details">支付方式明细</param>
        /// <returns></returns>
        private List<DaySettlementPaySceneStatisticsViewModel> StatisticsDaySettlementPayScene(List<DaySettlementPaySceneStatisticsViewModel> details)
        {
            // Merges rows that share a PaymentAccountTypeName, taking the code from the first row
            // of the group. Each of the five scene blocks sums IncomeAmount and OrderCount
            // separately, so BusinessPay incomes of 10 and 5 give 15. A merged row is kept only if
            // at least one of its ten totals is above zero, so rows whose totals are all zero or
            // negative are dropped.
            return details.GroupBy(g => g.PaymentAccountTypeName)
                .Select(al => new DaySettlementPaySceneStatisticsViewModel()
                {
                    PaymentAccountTypeName = al.Key,
                    PaymentAccountTypeCode = al.First().PaymentAccountTypeCode,
                    BusinessPay = new DaySettlementPaySceneStaticsModel() { IncomeAmount = al.Sum(a => a.BusinessPay.IncomeAmount), OrderCount = al.Sum(a => a.BusinessPay.OrderCount) },
                    MemberPay = new DaySettlementPaySceneStaticsModel() { IncomeAmount = al.Sum(a => a.MemberPay.IncomeAmount), OrderCount = al.Sum(a => a.MemberPay.OrderCount) },
                    GiftCardPay = new DaySettlementPaySceneStaticsModel() { IncomeAmount = al.Sum(a => a.GiftCardPay.IncomeAmount), OrderCount = al.Sum(a => a.GiftCardPay.OrderCount) },
                    DepositPay = new DaySettlementPaySceneStaticsModel() { IncomeAmount = al.Sum(a => a.DepositPay.IncomeAmount), OrderCount = al.Sum(a => a.DepositPay.OrderCount) },
                    CreditRepayment = new DaySettlementPaySceneStaticsModel() { IncomeAmount = al.Sum(a => a.CreditRepayment.IncomeAmount), OrderCount = al.Sum(a => a.CreditRepayment.OrderCount) }
                })
                .Where(w => w.BusinessPay.IncomeAmount > 0 || w.BusinessPay.OrderCount > 0 || w.MemberPay.IncomeAmount > 0 || w.MemberPay.OrderCount > 0
                    || w.GiftCardPay.IncomeAmount > 0 || w.GiftCardPay.OrderCount > 0 || w.DepositPay.IncomeAmount > 0 || w.DepositPay.OrderCount > 0
                    || w.CreditRepayment.IncomeAmount > 0 || w.CreditRepayment.OrderCount > 0)
                .ToList();
        }
        #endregion

        #region 跨日还款交款统计
        /// <summary>
        /// 跨日还款交款统计
        /// </summary>
        /// <returns></returns>
        private List<PrintGridModel> StatisticsDaySettlementCrossDayRepayment(List<DaySettlementCrossDayRepaymentRecord> details)
        {
            // One print row per cross-day repayment: the source business date as yyyy-MM-dd,
            // DiffAmount as the amount and OrderNum as the quantity. PaymentName is not assigned
            // here.
            List<PrintGridModel> list = (from a in details
                                         select new HandoverPaymentGridPrintModel
                                         {
                                             PaymentTime = a.SourceBusinessDate.ToString("yyyy-MM-dd"),
                                             PaymentAmount = a.DiffAmount.DecimalToStr(),
                                             PaymentQuantity = a.OrderNum.ToString()
                                         }).Cast<PrintGridModel>().ToList();
            return list;
        }
        #endregion

        #region 统计调整固定储值额
        /// <summary>
        /// 统计调整固定储值额
        /// </summary>
        /// <param name="details">调整记录</param>
        /// <returns></returns>
        private List<PrintGridModel> StatisticsDaySettlementStoredAdjustment(List<DaySettlementMemberBalanceChangeRecord> details)
        {
            // Maps each balance-change record to a print row: the enum description of BusinessType
            // is the type, GiveAmount the free stored amount, SelfAmount the actual stored amount
            // and BillCount the quantity.
            List<PrintGridModel> list = (from a in details
                                         select new StoredAdjustmentPrintModel
                                         {
                                             AdjustmentType = a.BusinessType.GetDescription(),
                                             FreeStoreAmount = a.GiveAmount.DecimalToStr(),
                                             ActualStoreAmount = a.SelfAmount.DecimalToStr(),
                                             AdjustmentQuantity = a.BillCount.ToString()
                                         }).Cast<PrintGridModel>().ToList();
            return list;
        }
        #endregion

        #region 业绩统计
        /// <summary>
        /// 时点营业数据统计
        /// </summary>
        /// <param name="orders">订单数据</param>
        /// <returns></returns>
        private DaySettlementPointTimeBusinessStatisticsViewModel PointTimeBusinessStatistics(List<DaySettlementOrderRecord> orders)
        {
            // Null or empty input returns a report whose sections keep the model's defaults.
            if (orders == null || orders.Count <= 0)
            {
                return new DaySettlementPointTimeBusinessStatisticsViewModel();
            }

            DaySettlementPointTimeBusinessStatisticsViewModel report = new DaySettlementPointTimeBusinessStatisticsViewModel();

            // Orders still in JUST_OPEN status are excluded from every section and from the
            // overall totals below.
            List<DaySettlementOrderRecord> validOrders = orders.Where(w => { return w.OrderStatus != (int)OrderStatusEnum.JUST_OPEN; }).ToList();

            //堂食营业数据统计
            List<DaySettlementOrderRecord> dineIns = validOrders.Where(w => { return w.OrderType == OrderType.HALL_DINNING; }).ToList();

            var dineOriginAmount = dineIns?.Sum(s => s.OriginAmount) ?? 0;
            var dinePromoAmount = dineIns?.Sum(s => s.PromoAmount) ?? 0;
            var dineIncomeAmount = dineIns?.Sum(s => s.IncomeAmount) ?? 0;
            var dineTableCount = dineIns?.Sum(s => s.TableCount) ?? 0;
            var dinePeopleCount = dineIns?.Sum(s => s.PeopleCount) ?? 0;
            // BusinessCount is the origin amount per person, PeopleCapita the income per person
            // and TableCapita the income per table. A zero divisor is replaced by 1, so with 0
            // people and origin 300, BusinessCount is 300. Example: income 600 over 4 people and 2
            // tables gives 150 per person and 300 per table.
            report.DineIn = new DaySettlementDinePointTimeBusinessStatisticsViewModel()
            {
                BusinessCount = dineOriginAmount / (dinePeopleCount == 0 ? 1 : dinePeopleCount),
                TableCount = dineTableCount,
                PeopleCount = dinePeopleCount,
                PeopleCapita = dineIncomeAmount / (dinePeopleCount == 0 ? 1 : dinePeopleCount),
                TableCapita = dineIncomeAmount / (dineTableCount == 0 ? 1 : dineTableCount),
                OriginAmount = dineOriginAmount,
                PromoAmount = dinePromoAmount,
                IncomeAmount = dineIncomeAmount
            };

            //外带营业数据统计
            List<DaySettlementOrderRecord> takeOuts = validOrders.Where(w => { return w.OrderType == OrderType.TAKEOUT; }).ToList();

            var outOriginAmount = takeOuts?.Sum(s => s.OriginAmount) ?? 0;
            var outPromoAmount = takeOuts?.Sum(s => s.PromoAmount) ?? 0;
            var outIncomeAmount = takeOuts?.Sum(s => s.IncomeAmount) ?? 0;
            // For the takeout, takeaway, mall and bill sections, BusinessCount equals the origin
            // amount, with no division per order or per person.
            report.TakeOut = new PointTimeBusinessStatisticsViewModel()
            {
                BusinessCount = outOriginAmount,
                OriginAmount = outOriginAmount,
                PromoAmount = outPromoAmount,
                IncomeAmount = outIncomeAmount
            };

            //外卖送上门营业数据统计
            List<DaySettlementOrderRecord> TakeAways = validOrders.Where(w => w.OrderType == OrderType.CourierLocal || w.OrderType == OrderType.CourierThirdparty).ToList();

            var awayOriginAmount = TakeAways?.Sum(s => s.OriginAmount) ?? 0;
            var awayPromoAmount = TakeAways?.Sum(s => s.PromoAmount) ?? 0;
            var awayIncomeAmount = TakeAways?.Sum(s => s.IncomeAmount) ?? 0;
            // Takeaway totals combine the local and third-party courier order types.
            report.TakeAway = new PointTimeBusinessStatisticsViewModel()
            {
                BusinessCount = awayOriginAmount,
                OriginAmount = awayOriginAmount,
                PromoAmount = awayPromoAmount,
                IncomeAmount = awayIncomeAmount
            };

            //积分商城营业数据统计
            List<DaySettlementOrderRecord> scores = validOrders.Where(w => w.OrderType == OrderType.SHOPPING_MALL_CASH_REGISTER || w.OrderType == OrderType.SHOPPING_MALL_DINNING).ToList();

            var scoreOriginAmount = scores?.Sum(s => s.OriginAmount) ?? 0;
            var scorePromoAmount = scores?.Sum(s => s.PromoAmount) ?? 0;
            var scoreIncomeAmount = scores?.Sum(s => s.IncomeAmount) ?? 0;
            // Mall totals combine the cash-register and dining mall order types.
            report.Score = new PointTimeBusinessStatisticsViewModel()
            {
                BusinessCount = scoreOriginAmount,
                OriginAmount = scoreOriginAmount,
                PromoAmount = scorePromoAmount,
                IncomeAmount = scoreIncomeAmount
            };

            //账单数据统计
            List<DaySettlementOrderRecord> bills = validOrders.Where(w => w.OrderType == OrderType.BILL).ToList();

            var billOriginAmount = bills?.Sum(s => s.OriginAmount) ?? 0;
            var billPromoAmount = bills?.Sum(s => s.PromoAmount) ?? 0;
            var billIncomeAmount = bills?.Sum(s => s.IncomeAmount) ?? 0;
            // Bill totals cover OrderType.BILL. Orders of types outside the five sections, such as
            // Gift, still count in the overall totals below.
            report.Bill = new BillPointTimeBusinessStatisticsViewModel()
            {
                BusinessCount = billOriginAmount,
                OriginAmount = billOriginAmount,
                PromoAmount = billPromoAmount,
                IncomeAmount = billIncomeAmount
            };

            // The overall totals sum every order that is not JUST_OPEN, whatever its type.
            var orderOriginAmount = validOrders?.Sum(s => s.OriginAmount) ?? 0;
            var orderPromoAmount = validOrders?.Sum(s => s.PromoAmount) ?? 0;
            var orderIncomeAmount = validOrders?.Sum(s => s.IncomeAmount) ?? 0;

            // BusinessCount here is the average origin amount per order. A zero or null origin
            // total gives 0; otherwise the origin is divided by the summed OrderCount, so 900 over
            // orders counting 3 gives 300.
            report.PointTimeBusinessStatistics = new PointTimeBusinessStatisticsViewModel()
            {
                BusinessCount = orderOriginAmount == 0 || orderOriginAmount == null ? 0 : orderOriginAmount / (validOrders.Sum(w => w.OrderCount) ?? 1),
                OriginAmount = orderOriginAmount,
                PromoAmount = orderPromoAmount,
                IncomeAmount = orderIncomeAmount
            };

            return report;
        }

        /// <summary>
        /// 异常经营实物统计
        /// </summary>
        /// <param name="orders">订单数据</param>
        /// <returns></returns>
        private BusinessExceptionPromotionTypeGroupViewModel BusinessExceptionGoodsStatistics(List<DaySettlementOrderRecord> orders)
        {
            if (orders == null || orders.Count <= 0)
            {
                return new BusinessExceptionPromotionTypeGroupViewModel();
            }

            //转赠
            List<DaySettlementBusinessPromoTypeGroup> giftGroup = this.GetBusinessGiftPromotionTypeGroup();
            // Only Gift orders feed this report. Each becomes a detail line under the group with
            // TypeId 3 among the predefined gift groups, and each Gift order is skipped when that
            // group is absent.
            List<DaySettlementOrderRecord> gifts = orders.Where(w => w.OrderType == OrderType.Gift).ToList();
            foreach (DaySettlementOrderRecord actNo in gifts)
            {
                var gift = giftGroup.FirstOrDefault(w => w.TypeId == 3);
                if (gift == null) { continue; }

                gift.Details.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                {
                    Summary = actNo.OrderSummary,
                    Count = actNo.OrderCount,
                    OriginAmount = actNo.OriginAmount,
                    IncomeAmount = actNo.IncomeAmount,
                    PromoActNo = String.Empty,
                    PromoCode = String.Empty
                });
            }

            // Recomputes each group's totals from its detail lines, so a group with no details
            // totals zero, and a null Details list counts as empty.
            foreach (var item in giftGroup)
            {
                var innerDetails = item.Details ?? new List<DaySettlementBusinessPromoTypeGroupDetail>();
                item.OriginAmount = innerDetails.Sum(s => s.OriginAmount);
                item.IncomeAmount = innerDetails.Sum(s => s.IncomeAmount);
                item.Count = innerDetails.Sum(s => s.Count);
            }

            // PhysicalConsumptionGroup is a new group with TypeId 6 and the given label; none of
            // its amounts are computed from the orders.
            BusinessExceptionPromotionTypeGroupViewModel report = new BusinessExceptionPromotionTypeGroupViewModel()
            {
                GiftGroup = giftGroup,
                PhysicalConsumptionGroup = new DaySettlementBusinessPromoTypeGroup()
                {
                    TypeId = 6,
                    TypeName = "消费"
                }
            };

            return report;
        }

        /// <summary>
        /// 异常经营账单统计
        /// </summary>
        /// <param name="orders">订单数据</param>
        /// <returns></returns>
        private BusinessExceptionPromotionTypeGroupViewModel BusinessExceptionBillStatistics(List<DaySettlementOrderRecord> orders)
        {
            if (orders == null || orders.Count <= 0)
            {
                return new BusinessExceptionPromotionTypeGroupViewModel();
            }

            //会员免单
            List<DaySettlementBusinessPromoTypeGroup> memberFreeGroup = this.GetBusinessMemberFreePromotionTypeGroup();
            // Member-free bill orders become detail lines under the group with TypeId 7, and they
            // are skipped when no such group exists.
            List<DaySettlementOrderRecord> memberFrees = orders.Where(w => w.OrderType == OrderType.BILLPAYMEMBERFREE).ToList();
            foreach (DaySettlementOrderRecord actNo in memberFrees)
            {
                var memberFree = memberFreeGroup.FirstOrDefault(w => w.TypeId == 7);
                if (memberFree == null) { continue; }

                memberFree.Details.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                {
                    Summary = actNo.OrderSummary,
                    Count = actNo.OrderCount,
                    OriginAmount = actNo.OriginAmount,
                    IncomeAmount = actNo.IncomeAmount,
                    PromoActNo = String.Empty,
                    PromoCode = String.Empty
                });
            }

            // Recomputes the origin, income and count totals of each group from its details, in
            // the same way as the gift report.
            foreach (var item in memberFreeGroup)
            {
                var innerDetails = item.Details ?? new List<DaySettlementBusinessPromoTypeGroupDetail>();
                item.OriginAmount = innerDetails.Sum(s => s.OriginAmount);
                item.IncomeAmount = innerDetails.Sum(s => s.IncomeAmount);
                item.Count = innerDetails.Sum(s => s.Count);
            }

            // Only MemberFreeGroup is filled; the other sections of the model keep their defaults.
            BusinessExceptionPromotionTypeGroupViewModel report = new BusinessExceptionPromotionTypeGroupViewModel()
            {
                MemberFreeGroup = memberFreeGroup
            };

            return report;
        }

        /// <summary>
        /// 按菜品分类统计销售（打印）
        /// </summary>
        /// <param name="dishRecord">菜品记录</param>
        /// <returns></returns>
        private List<DailySettlementDishGridPrintModel> StatisticsDaySettlementDishTypePrint(List<DaySettlementDishRecord> dishRecord)
        {
            // Groups dish lines with a positive DishCount by DishTypeName, then sums quantity,
            // origin amount and income and turns each into a string with DecimalToStr for
            // printing.
            List<DailySettlementDishGridPrintModel> list = dishRecord
                .Where(w => { return w.DishCount > 0; })
                .GroupBy(g => { return g.DishTypeName; })
                .Select(al => new DailySettlementDishGridPrintModel()
                {
                    DishTypeName = al.Key,
                    SaleQuantity = al.Sum(a => { return a.DishCount; }).DecimalToStr(),
                    SaleAmount = al.Sum(a => { return a.OriginAmount; }).DecimalToStr(),
                    SaleRevenue = al.Sum(a => { return a.IncomeAmount; }).DecimalToStr(),
                }).ToList();
            return list;
        }
        #endregion

        #region 日结历史参与分账的支付方式
        /// <summary>
        /// 日结历史参与分账的支付方式
        /// </summary>
        public async Task<DaySettlementShareAccountDto> GetDaySettlementShareAccountList(int daySettlementId)
        {
            // The store and supplier ids come from the ambient context and are sent in the request
            // body.
            var storeId = GlobalContext.SelectStoreId;
            int appId = GlobalContext.SupplierId;
            var result = new DaySettlementShareAccountDto();
            // The base address is read via dbMy from the configuration key AppApi. Without it, the
            // method returns an empty DTO and makes no call.
            var queryUrl = BusinessCommon.APIMerchantAppCommon.GetUrlConfig(dbMy, "AppApi");
            if (string.IsNullOrEmpty(queryUrl))
            {
                return result;
            }
            //给小程序使用的最外层接口地址
            var url = queryUrl + "/cater/AfterSale/DaySettlementShareAccount";
            var dicPara = new Dictionary<string, object>();
            dicPara.Add("appId", appId);
            dicPara.Add("storeId", storeId);
            dicPara.Add("daySettlementId", daySettlementId);

            // Posts appId, storeId and daySettlementId; a null response returns the empty DTO.
            var res = await BusinessCommon.APIMerchantAppCommon.FlurlPostAsync(url, dicPara);

            if (res == null)
            {
                return result;
            }
            // Reads the reply as a JSON object. Status 0 means success, and Data is deserialized
            // into the DTO; any other status returns the empty DTO.
            var errcode = res["Status"].ToObject<int>();
            if (errcode == 0)
            {
                result = res["Data"].ToObject<DaySettlementShareAccountDto>();
            }
            return result;
        }

        #endregion
    }
}
