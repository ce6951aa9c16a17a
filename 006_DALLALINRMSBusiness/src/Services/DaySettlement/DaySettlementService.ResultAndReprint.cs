/*
 * Reads back a stored day-settlement result, groups dish records into sales summaries, works out
 * the time window a settlement covers, builds third-party takeout order rows and reprints a
 * settlement. A stored result is Base64 text holding Zstd-compressed UTF-8 JSON, so reading it
 * undoes those layers in reverse. The time window depends on the online config's settlement mode.
 * In business mode it is a fixed day starting at the configured business begin time. Otherwise it
 * runs from the last settlement, or from the first consumption, up to now. Reprinting delegates to
 * PrintService and turns a false result into a RestaurantException.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.Business.Services.Print;
using IOFile = System.IO.File;

namespace DALLALIN.RMS.Business.Services.DaySettlement;

public partial class DaySettlementService : BaseService
{

    /// <summary>
    /// 获取日结结果对象
    /// </summary>
    /// <returns></returns>
    public async Task<DaySettlementResultViewModel> GetDaySettlementResult(long daySettlementId)
    {
        // Any failure is logged and swallowed, including a lookup that yields null, bad Base64, a
        // decompression error or a JSON error.
        try
        {
            var daySettlement = await daySettlementBusiness.GetByIdAsync<PosDaySettlementInfo>(daySettlementId);
            // Decoding runs Base64 to bytes, then Zstd decompression, then a UTF-8 string, then
            // JSON deserialization, which mirrors how the result was stored.
            return JsonConvert.DeserializeObject<DaySettlementResultViewModel>(Encoding.UTF8.GetString(
                CompressUtil.UnCompressByZstd(Convert.FromBase64String(daySettlement.DaySettlementResult))))!;
        }
        catch (Exception ex)
        {
            LogUtil.Error($"获取日结{daySettlementId}结果失败", ex);
        }

        // On failure callers receive an empty view model rather than an exception, so only the log
        // tells a failure apart from an empty result.
        return new DaySettlementResultViewModel();
    }

    /// <summary>
    /// 整理销售数据
    /// </summary>
    /// <param name="orderDishList"></param>
    /// <returns></returns>
    public async Task<DaySettlementSaleDataViewModel> TidyInventoryRecord(
        List<DaySettlementDishRecord> orderDishList)
    {
        // Every summary drops artificial-customer dishes, and the big-type summary also drops
        // equity cards. The dish summary excludes gifts, which are listed separately. For example,
        // two records with the same DishName, one given and one not, put one record in DishSummary
        // and one in DishGiveSummary. Groups are keyed by name text, so different items sharing a
        // name are merged. Nothing is awaited, so the method completes synchronously.
        return new DaySettlementSaleDataViewModel
        {
            DishTypeSummary = orderDishList
                .Where(d => d.DishType != EnumDishType.ArtificialCustomerDish.ToString())
                .GroupBy(d => d.DishTypeName).Select(s => s.DishTypeSummary()).ToList(),
            DishBigTypeSummary = orderDishList
                .Where(d => d.DishType != EnumDishType.ArtificialCustomerDish.ToString()
                                                                && d.DishBigType !=
                                                                EnumDishBigType.EquityCard.ToString())
                .GroupBy(d => d.DishBigTypeName).Select(s => s.DishBigTypeSummary()).ToList(),
            DepartmentSummary = orderDishList
                .Where(d => d.DishType != EnumDishType.ArtificialCustomerDish.ToString())
                .GroupBy(d => d.DepartmentName).Select(s => s.DepartmentSummary()).ToList(),
            DishSummary = orderDishList
                .Where(d => d.DishType != EnumDishType.ArtificialCustomerDish.ToString()
                                                && !d.IsPresent).GroupBy(d => d.DishName)
                .Select(s => s.DishSummary()).ToList(),
            DishSpecSummary = orderDishList
                .Where(d => d.DishType != EnumDishType.ArtificialCustomerDish.ToString()
                                                                && d.SpecIds != null).GroupBy(d => d.SpecIds!)
                .Select(s => s.DishSpecSummary()).ToList(),
            DishReturnSummary = orderDishList.Where(d => d.IsReturnDish
                                                                && d.DishType !=
                                                                EnumDishType.ArtificialCustomerDish.ToString())
                .GroupBy(d => d.DishName).Select(s => s.DishReturnSummary()).ToList(),
            DishGiveSummary = orderDishList.Where(d => d.IsPresent
                                                                && d.DishType !=
                                                                EnumDishType.ArtificialCustomerDish.ToString())
                .GroupBy(d => d.DishName).Select(s => s.DishGiveSummary()).ToList()
        };
    }


    /// <summary>
    /// 获取上一次日结 或转后时间为日结开始时间 ,没有则为该门店第一次交易时间
    /// businessDate>0时，按日结模式的营业开始时间
    /// </summary>
    /// <param name="businessDate">营业日期，仅日结模式为营业时使用,按整天日结模式不填</param>
    /// <returns></returns>
    public async Task<DateTimeRange> GetLastSettlementTime(DateTime businessDate)
    {
        var dateTimeRange = new DateTimeRange();
        var onlineConfig = DataCache.Instance.OnlineConfig;
        var orderBusiness = new OrderBusiness();
        if (onlineConfig.DaySettlementMode == (int)EnumDaySettlementMode.Business)
        {
            //查询营业时间
            var businessBeginTime = new TimeSpan(0, 0, 0);
            // A missing business begin time means the business day starts at midnight.
            if (onlineConfig.BusinessBeginTime != null)
            {
                businessBeginTime = (TimeSpan)onlineConfig.BusinessBeginTime;
            }
            // Only the hours, minutes and seconds of the begin time are applied, so its days and
            // milliseconds are ignored. A business date D with a begin time of 05:30:00 gives a
            // window from D 05:30 to D+1 05:30.
            dateTimeRange.BeginTime = businessDate.Date.AddHours(businessBeginTime.Hours)
                .AddMinutes(businessBeginTime.Minutes).AddSeconds(businessBeginTime.Seconds);

            dateTimeRange.EndTime = businessDate.Date.AddDays(1).AddHours(businessBeginTime.Hours)
                                                    .AddMinutes(businessBeginTime.Minutes).AddSeconds(businessBeginTime.Seconds);
        }
        else
        {
            // Whole-day mode ignores businessDate and measures from the previous settlement
            // instead.
            var beginTime = DateTime.MinValue;
            var d = await GetLastDaySettlementResult();
            if (d != null)
            {
                // The new window starts where the last settlement was created, so consecutive
                // settlements do not overlap or leave a gap.
                beginTime = d.CreatedOn;
            }
            else
            {
                var firstConsumption = await orderBusiness.FirstConsumptionInfo();
                // With no earlier settlement and no consumption, both ends are now, which makes
                // the window effectively empty.
                beginTime = firstConsumption?.CreatedOn ?? RMSDateTime.Now;
            }
            dateTimeRange.BeginTime = beginTime;
            // Now is read again here, so in the fallback case the end can be marginally later than
            // the begin.
            dateTimeRange.EndTime = RMSDateTime.Now;
        }
        return dateTimeRange;
    }

    /// <summary>
    /// 外卖订单记录
    /// </summary>
    /// <param name="dateTimeRange"></param>
    /// <param name="byBusinessDate">true:按业务日期查询 false:按创建时间查询</param>
    /// <returns></returns>
    public async Task<List<DaySettlementThirdTakeoutOrderReocrd>> GetThirdTakeoutOrderRecord(
        DateTimeRange dateTimeRange, bool byBusinessDate = false)
    {
        var thirdTakeoutOrders = new List<DaySettlementThirdTakeoutOrderReocrd>();
        var order = new OrderBusiness();
        // byBusinessDate is passed through unchanged and decides whether the range filters by
        // business date or by creation time.
        var externalOrders = await order.GetThirdTakeoutOrderAsync(dateTimeRange, byBusinessDate);
        foreach (var eo in externalOrders)
        {
            // 获取已处理的订单
            var _ = JsonComHelper.JsonToClass<OrderInfo>(eo.OrderDetail);
            // Each row combines the external order's channel, statuses and remark with fields
            // parsed from its OrderDetail JSON. PaymentAmount sums only positive channel amounts,
            // so channels of 30, 20 and -5 give 50. Table and desk names stay null when there is
            // no self-help meal info.
            thirdTakeoutOrders.Add(
                new DaySettlementThirdTakeoutOrderReocrd
                {
                    OrderId = _.OrderId,
                    TradeNo = _.TradeNo,
                    ServerTradeNo  =_.ServerTradeNo,
                    ThirdTakeoutPlatform = eo.Channel,
                    ReferNo = _.OutTradeNo,
                    CreatedOn = _.CreatedOn,
                    TotalPrice = _.PaymentAmount,
                    CheckOutAmount = _.CheckOutAmount,
                    StoreOrderStatus = eo.StoreOrderStatus,
                    StoreOrderStatusStr = eo.StoreOrderStatusStr,
                    OrderStatus = eo.OrderStatus,
                    OrderStatusStr = eo.OrderStatusStr,
                    PaymentAmount = _.PayChannels.Where(t => t.ChannelAmount > 0)
                        .Select(t => t.ChannelAmount).Sum(),
                    DiscountAmount = _.DiscountAmount,
                    TableName = _.SelfHelpMealInfo?.TableName,
                    DeskName = _.SelfHelpMealInfo?.DeskName,
                    Remark = eo.Remark
                });
        }
        // The result has one row per external order, in the order the query returned them.
        return thirdTakeoutOrders;
    }


    /// <summary>
    /// 补打日结
    /// </summary>
    /// <param name="daySettlement"></param>
    /// <param name="cashierId"></param>
    /// <returns></returns>
    public async Task ReprintDaySettlement(DaySettlementResultViewModel daySettlement,long cashierId)
    {
        var printService = new PrintService();

        // A false result from DaySettlementPrint is raised as an exception whose message asks the
        // user to check the printer IP address and the network connection.
        if (!(await printService.DaySettlementPrint(daySettlement,cashierId)))
        {
            throw new RestaurantException("请检查打印机IP地址是否设置正常且网络连接正常");
        }
    }
}
