/*
 * Computes time-of-day surcharges for a service session and spreads service-fee income over dishes
 * that carry activity or coupon promotions. CalTimeRangeChargeFlows cuts the session into per-day
 * pieces for each surcharge item using CalIntersectionRange, then subtracts paused time. It turns
 * the remaining time into billable units, appends one charge flow per overlapping item to the
 * matched service record, and returns the summed surcharge. Refresh first strips every ServiceFee
 * promotion entry from order items, then splits each eligible service fee across sub-dishes in
 * proportion to their original amounts. It writes the shares back as promotion entries on items
 * and fees and sets the fee's IncomeAmount to 0.
 */
using System.Text;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
/// <summary>
/// 订单模型
/// </summary>
public partial class OrderModel
{
    /// <summary>
    /// Lower bound, in seconds, for a surcharge item's billing unit; it keeps the divisor used for
    /// segments and remainder from being zero or negative when DurationUnit is 0 or smaller.
    /// </summary>
    private static readonly int _minDurationUnit = 60;

    /// <summary>
    /// Returns the surcharge total over spanPlan.AddChargeConfig.Items and adds one
    /// ServiceTimeChargeFlow to matchServiceTime.ServiceTimeChargeFlows for each item that
    /// overlapped the session; items with no overlap add no flow and contribute 0.
    /// </summary>
    private decimal CalTimeRangeChargeFlows(ServiceFeePlanVModel itemFeeRule, ServiceTimeRecord matchServiceTime, 
        ServiceTimeRuleConfig spanPlan, ServiceTimeRecord serviceTime, bool isOverStopTimeReCalc)
    {
        var chargeStart = serviceTime.BeginTime;
        var chargeEnd = serviceTime.EndTime;
        var mainStopTimes = serviceTime.StopTimes ?? new List<DateTimeRange>();
        decimal totalAddChargeAmount = 0;
        // Every configured item gets an entry up front, so the later loop sees items with no
        // overlap as empty lists and skips them; Add throws if Items holds the same key twice.
        var chargeItems = new Dictionary<ServiceTimeAddChargeItemConfig, List<ServiceFeeTimeRange>>();//(加收项目，时间分段)
        //归组加收时间，按加收项目进行时间筛选
        foreach (var item in spanPlan.AddChargeConfig.Items)//加收项目
        {
            chargeItems.Add(item, new List<ServiceFeeTimeRange>());
        }
        // Starting one day before the start date catches windows that cross midnight: for a
        // session starting 01:00 and an item from 22:00 to 06:00, the window placed on the
        // previous day ends at 06:00 on the start day and yields the 01:00–06:00 piece.
        for (DateTime d = chargeStart.Date.AddDays(-1); d <= chargeEnd.Date; d = d.AddDays(1))//按天累计
        {
            foreach (var item in chargeItems)
            {
                // Each surcharge item's BeginTime and EndTime are time-of-day offsets, placed onto
                // every calendar day from the day before the service start to the service end. The same item can
                // therefore add one range per day.
                var itemChargeStart = d.Add(item.Key.BeginTime);
                var itemChargeEnd = d.Add(item.Key.EndTime);

                //加收项目时间段筛选
                var chargeTimes = CalIntersectionRange(itemChargeStart, itemChargeEnd, chargeStart, chargeEnd);
                // A window that only touches the session at one instant still returns a
                // zero-length range, which adds a piece with no duration.
                if (chargeTimes != null)
                {
                    var time = new ServiceFeeTimeRange
                    {
                        BeginTime = chargeTimes.Item1,
                        EndTime = chargeTimes.Item2,
                        StopTime = new List<DateTimeRange>(),
                    };
                    //加收时段暂停，计费和暂停相关
                    foreach (var stopTime in mainStopTimes)
                    {
                        // Pauses are clipped against the whole item window for day d, not against
                        // the already clipped piece in chargeTimes.
                        var itemStopDelay = CalIntersectionRange(itemChargeStart, itemChargeEnd, stopTime.BeginTime, stopTime.EndTime);
                        if (itemStopDelay != null)
                        {
                            time.StopTime.Add(new DateTimeRange
                            {
                                BeginTime = itemStopDelay.Item1,
                                EndTime = itemStopDelay.Item2
                            });
                        }
                    }
                    item.Value.Add(time);
                }
            }
        }

        //加收类目计算
        foreach (var item in chargeItems)
        {
            var itemTimes = item.Value;
            if (itemTimes.Count == 0) { continue; }
            //计算总时常
            var duration = (int)itemTimes.Sum(x => x.Duration);
            var totalStopDuration = 0;
            if(itemTimes.SelectMany(x => x.StopTime).ToList().Count>0)
            {
                totalStopDuration = (int)itemTimes.SelectMany(x => x.StopTime).Sum(x => x.Duration);
            }
           
            var chargeDuration = duration - totalStopDuration;

            var chargeFlow = new ServiceTimeChargeFlow
            {
                TimeRange = new TimeRange
                {
                    BeginTime = item.Key.BeginTime,
                    EndTime = item.Key.EndTime
                },
                Desciptions = new List<string>(),
                IsAddCharge = true,
            };
            matchServiceTime.ServiceTimeChargeFlows.Add(chargeFlow);
            chargeFlow.Desciptions.Add("[加收时段]");
            var desc = new StringBuilder();
            var timeDesc = GetChargeRangeTitle(itemTimes, isOverStopTimeReCalc);
            desc.Append(timeDesc);
            desc.Append($"有效时长{chargeDuration.SecondsToTimeString(true)}");
            // Integer division keeps pauses shorter than 60 seconds out of the description, though
            // they are still subtracted from the billable duration.
            if (totalStopDuration / 60 > 0)
            {
                desc.Append($"，暂停时长{totalStopDuration.SecondsToTimeString(true)}");
            }

            var addChargeDuration = item.Key.DurationUnit;
            if(addChargeDuration< _minDurationUnit)
            {
                addChargeDuration = _minDurationUnit;
            }

            // Worked example: unit 1800, TimeDelay 600, SubChargeFreeTime 300 and billable 4000
            // give 2 full segments and a remainder of 400.
            var segments = chargeDuration / addChargeDuration;
            var remainder = chargeDuration % addChargeDuration;
            // 初始化未加收时长
            var remainingFreeDuration = spanPlan.AddChargeConfig.TimeDelay;
            int validUnit = 0;
            // The first full segment counts only if the unit reaches TimeDelay; each later one is
            // compared with SubChargeFreeTime. In the example both pass (1800 >= 600, then 1800 >=
            // 300), so validUnit is 2.
            for (int i = 0; i < segments; i++)
            {
                if (addChargeDuration >= remainingFreeDuration)
                {
                    validUnit++;
                }
                remainingFreeDuration = spanPlan.SubChargeFreeTime;
            }
            // The leftover counts as one more unit when it reaches the current threshold:
            // TimeDelay if there were no full segments, otherwise SubChargeFreeTime. The example's
            // 400 >= 300 makes validUnit 3.
            if (remainder > 0 && remainder >= remainingFreeDuration)
            {
                validUnit++;
            }

            decimal chargeAmount = 0;
            // The same threshold decides whether anything is charged: 500 seconds with no full
            // segment and TimeDelay 600 charges nothing, while the example charges 3 × PriceUnit.
            if (chargeDuration < remainingFreeDuration) 
            {
                //不满加收时长，不加收费用
                desc.Append($"，不满{remainingFreeDuration.SecondsToTimeString(true)}，不加收费用；");
            }
            else
            {
                chargeAmount = validUnit * item.Key.PriceUnit;
                desc.Append($"，每{addChargeDuration.SecondsToTimeString(true)}加收¥{item.Key.PriceUnit}，合计加收¥{chargeAmount}");
            }

            totalAddChargeAmount += chargeAmount;
            chargeFlow.Desciptions.Add(desc.ToString());
            chargeFlow.Desciptions.Add($"总收费：¥{chargeAmount}");
        }
        return totalAddChargeAmount;
    }
   
    /// <summary>
    /// Returns the overlap of two ranges, or null when they are disjoint. An end earlier than its
    /// start is read as crossing midnight and moved one day forward, so 22:00–06:00 runs until
    /// 06:00 the next morning. Comparisons are strict, so ranges that only touch return a
    /// zero-length tuple instead of null.
    /// </summary>
    private Tuple<DateTime, DateTime>? CalIntersectionRange(DateTime start1, DateTime end1, DateTime start2, DateTime end2)
    {
        // 补全跨天的时间段
        if (end1 < start1)
            end1 = end1.Add(TimeSpan.FromDays(1));

        if (end2 < start2)
            end2 = end2.Add(TimeSpan.FromDays(1));

        // 检查是否有交集
        if (end1 < start2 || start1 > end2)
            return null; // 无交集

        // 计算交集的时间段
        DateTime intersectionStart = start1 > start2 ? start1 : start2;
        DateTime intersectionEnd = end1 < end2 ? end1 : end2;

        return new Tuple<DateTime, DateTime>(intersectionStart, intersectionEnd);
    }

    /// 订单附加收费
    internal void RemoveOrderAdditionalFee(long feeId)
    {
        // Removes every fee whose Id matches, duplicates included; an unknown id leaves OrderFees
        // unchanged.
        OrderFees.RemoveAll(f => f.Id == feeId);
    }
    /// 刷新订单金额信息
    internal void Refresh()
    {
        // Resetting the income fields and removing ServiceFee promotion entries first keeps the
        // shares added below from piling on top of those from an earlier call.
        foreach (var item in OrderItems)
        {
            item.SubitemServiceIncomeAmount = 0;
            item.ServiceIncomeAmount = 0;
            var promos = item.PromoExtraVm;
            //清空应用于订单项的折扣/优惠/服务段促销
            promos.RemoveAll(x => x.Type == (int)PromoReplaceType.ServiceFee);
            item.RefreshPromoExtra(promos);
        }
        //单品菜可参与的服务费促销分摊
        foreach (var fee in OrderFees)
        {
            // Only service fees whose plan allows dish sale income and that still carry a positive
            // IncomeAmount are split.
            if (fee.FeeType == Enums.OrderFeeType.ServiceFee
                && fee.FeeRuleVm.ServiceFeePlan.AllowDishSaleIncome == 1
                && OrderItems != null && OrderItems.Count > 0
                && fee.IncomeAmount > 0)
            {
                //可参与促销分摊的单品菜明细（已应用折扣和优惠）
                var mainItems = OrderItems.Where(x => x.ItemType == Enums.OrderDishItemType.Dish
                    && x.ParentItemId == 0).Where(x => x.PromoExtraVm.Any(v => v.Type is (int)PromoReplaceType.Activity or (int)PromoReplaceType.Coupon)).ToList();   
                // Shares go to the Dish-type entries that GetItemAllSubItems gathers for each
                // top-level dish with an Activity or Coupon promotion.
                var items = new List<OrderItemData>();
                foreach(var mainItem in mainItems)
                {
                    var accessoryItems = new List<OrderItemData>();
                    GetItemAllSubItems(accessoryItems, mainItem, false, false);
                    items.AddRange(accessoryItems.Where(x=>x.ItemType == Enums.OrderDishItemType.Dish));
                }

                var allItemPaidAmount = items.Sum(i => i.ItemOriginAmount);
                if (allItemPaidAmount == 0)
                {
                    // Returning here ends Refresh entirely, so fees after this one in OrderFees
                    // are not processed in this call.
                    return;
                }
                var allItemIncomeAmount = fee.IncomeAmount;
                var itemPromos = new List<ItemPromoVModel>();
                foreach (var item in items)
                {
                    if (item.ItemOriginAmount == 0)
                    {
                        continue;
                    }
                    if (allItemIncomeAmount <= 0M)
                    {
                        break;
                    }
                    // Each share is proportional to the item's ItemOriginAmount and passed through
                    // ToFixed(2); near-zero shares are skipped. With two-place values, 10 over
                    // three equal items gives 3.33 each and leaves 0.01 in allItemIncomeAmount.
                    decimal s = item.ItemOriginAmount / allItemPaidAmount;
                    decimal promoAmount = fee.IncomeAmount * s;
                    decimal a = promoAmount.ToFixed(2);
                    if (a < 0.0000001M)
                    {
                        continue;
                    }
                    itemPromos.Add(new ItemPromoVModel
                    {
                        Id = item.Id,
                        ItemId = item.ItemId,
                        ItemType = item.ItemType,
                        Num = item.ItemNum,
                        ParentId = item.ParentItemId,
                        PromoAmount = a,
                        PromoValue = a,
                        Name = item.ItemName,
                        ItemProperty = item.DishProperty,
                    });
                    item.ServiceIncomeAmount += a;
                    allItemIncomeAmount -= a;
                }

                // The leftover goes to the last Dish entry, whose record is looked up in
                // itemPromos by ItemId, so in the example that record becomes 3.34; if no record
                // matches, the leftover stays unassigned.
                if (allItemIncomeAmount != 0)
                {
                    var lastItem = items.LastOrDefault(i => i.ItemType == Enums.OrderDishItemType.Dish);
                    if (lastItem != null)
                    {
                        var itemPromo = itemPromos.FirstOrDefault(x => x.ItemId == lastItem.ItemId);
                        if (itemPromo != null)
                        {
                            itemPromo.PromoAmount += allItemIncomeAmount;
                            lastItem.ServiceIncomeAmount += allItemIncomeAmount;
                            allItemIncomeAmount = 0;
                        }
                    }
                }

                //计算主菜明细的折扣值
                foreach (var mainItem in OrderItems.Where(x => x.ItemType == Enums.OrderDishItemType.Dish 
                    && x.ParentItemId == 0
                    && !itemPromos.Any(a=>a.Id == x.Id)))
                {
                    // Top-level dishes without a share of their own get a summary record with
                    // ParentId 0, whose PromoAmount totals the shares of their sub-items; the
                    // dish's ServiceIncomeAmount grows by that total.
                    var totalItems = new List<OrderItemData>();
                    GetItemAllSubItems(totalItems, mainItem, false, false);

                    var findItems = itemPromos.Where(p=> totalItems.Exists(t => t.Id == p.Id));//查找主菜和配菜匹配的折扣记录
                    var itemPromoAmount = new ItemPromoVModel
                    {
                        Id = mainItem.Id,
                        ItemId = mainItem.ItemId,
                        ItemType = mainItem.ItemType,
                        Num = mainItem.ItemNum,
                        ParentId = mainItem.ParentItemId,
                        PromoAmount = findItems.Sum(v => v.PromoAmount),//从配菜金额汇总
                        Name = mainItem.ItemName,
                        PromoValue = fee.IncomeAmount,
                        ItemProperty = mainItem.DishProperty,
                    };
                    itemPromoAmount.PromoValue = fee.IncomeAmount;
                    mainItem.ServiceIncomeAmount += itemPromoAmount.PromoAmount;
                    itemPromos.Add(itemPromoAmount);
                }
                // Records with a parent are grouped by ParentId and attached to the parent order
                // item as ServiceFee promotion entries, one per child record, with TargetId set to
                // the fee.
                var groupItemPromos = itemPromos.Where(p=>p.ParentId > 0).GroupBy(x => x.ParentId).ToDictionary(a => a.Key, a => a.ToList());

                //转换为明细待付款内部对象
                foreach (var orderItem in OrderItems)
                {
                    if (groupItemPromos.TryGetValue(orderItem.Id, out var findItems))
                    {
                        var promos = orderItem.PromoExtraVm;
                        promos.AddRange(findItems.Select(x => new ItemPromoExtraVModel { Name = fee.FeeTypeName, Amount = x.PromoAmount, Type = (int)PromoReplaceType.ServiceFee, TargetId = fee.Id }));
                        orderItem.RefreshPromoExtra(promos);
                    }
                }

                // Records with ParentId 0 are grouped by ItemId and matched against OrderFees by
                // fee Id, so a record reaches a fee only when its ItemId equals that fee's Id.
                var groupFeePromos = itemPromos.Where(p => p.ParentId == 0).GroupBy(x => x.ItemId).ToDictionary(a => a.Key, a => a.ToList());

                //转换为附加费的待付款内部对象
                foreach (var feeItem in OrderFees)
                {
                    if (groupFeePromos.TryGetValue(feeItem.Id, out var findItems))
                    {
                        var promos = feeItem.PromoExtraVm;
                        promos.AddRange(findItems.Select(x => new ItemPromoExtraVModel { Name = fee.FeeTypeName, Amount = x.PromoAmount, Type = (int)PromoReplaceType.ServiceFee, TargetId = fee.Id }));
                        feeItem.RefreshPromoExtra(promos);
                    }
                }

                // Zeroing IncomeAmount marks the fee as distributed; the eligibility check above
                // skips it on later calls while the value stays 0.
                fee.IncomeAmount = 0;
            }
        }
    }
}
