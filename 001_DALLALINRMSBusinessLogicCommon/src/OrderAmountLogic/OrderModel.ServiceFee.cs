/*
 * Computes an order's service fee from a fee plan and, for time-based plans, builds a readable
 * breakdown of the time charges. CalcServiceFee handles the fixed, per-person, percentage and
 * minimum-spend plans from the order's people count and its top-level dish lines, and returns 0
 * for the time-based type. CalcTimeLengthServiceFee drives time charging. It advances the shared
 * ServiceTimeRecord's status and times, cuts the elapsed span into per-day pieces for each
 * configured time band with their stop periods, and passes each band to one of three pricing
 * methods. Those methods append ServiceTimeChargeFlow descriptions to the record and return
 * amounts that are summed, stored on the record and serialized into the fee data.
 */
#region

using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

#endregion

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

public partial class OrderModel
{
    /// <summary>
    /// 计算服务费
    /// </summary>
    /// <param name="plan">服务费计算规则</param>
    /// <returns></returns>
    public decimal CalcServiceFee(ServiceFeePlanVModel plan)
    {
        // A missing plan means no service fee, and the method returns 0 before it reads any plan
        // field.
        if (plan == null)
        {
            return 0;
        }

        decimal serviceFee = 0;
        // ServiceFeeAmount means something different for each type: a flat amount, an amount per
        // person, a percentage, or a minimum spend.
        switch (plan.ServiceFeePlan.ServiceFeeType)
        {
            //按固定金额
            case ServiceFeePlanType.FixedAmount:
                serviceFee = plan.ServiceFeePlan.ServiceFeeAmount;
                break;
            //按人数
            case ServiceFeePlanType.ByPeopleNum:
                // A plan amount of 5 for an order of 4 people gives 20.
                serviceFee = plan.ServiceFeePlan.ServiceFeeAmount * Order.PeopleNum;
                break;
            //按消费比例
            case ServiceFeePlanType.ByConsumptionRatio: //消费占比
                // Only top-level dishes count towards the percentage base. The two filters below
                // then take out either the free and returned dishes or only the returned ones,
                // depending on ValidDish.
                List<OrderItemData> feeItems = OrderItems.Where(c => c.ItemType == OrderDishItemType.Dish && c.ParentItemId == 0).ToList();
                //折后费用
                if (plan.ServiceFeePlan.ValidDish == 1)
                {
                    // With ValidDish 1, only lines that are neither free nor returned remain, so
                    // gifted dishes add nothing to the base.
                    feeItems = feeItems.Where(c => c.FreeType == FreeDishType.None && c.IsReturn == (int)YesOrNo.No).ToList();
                }
                else if (plan.ServiceFeePlan.ValidDish != 1)
                {
                    // Any other ValidDish value keeps free dishes in the base and drops only
                    // returned ones.
                    feeItems = feeItems.Where(c => c.IsReturn == (int)YesOrNo.No).ToList();
                }

                //计算收取的服务费
                serviceFee = feeItems.Sum(c => c.TotalActualAmount) * plan.ServiceFeePlan.ServiceFeeAmount / 100;
                // The fee is the kept lines' TotalActualAmount total times the plan amount over
                // 100. Lines totalling 300 with an amount of 10 give 30.
                break;
            case ServiceFeePlanType.LowConsumption:
                // The charge is the amount still missing from the minimum spend. If the minimum is
                // 500 and the dishes not returned total 420, the charge is 80. If the dishes reach
                // or pass the minimum, the charge is 0.
                decimal needPayFee = plan.ServiceFeePlan.ServiceFeeAmount - OrderItems.Where(c => c.ItemType == OrderDishItemType.Dish && c.ParentItemId == 0 && c.IsReturn == (int)YesOrNo.No)
                    .Sum(c => c.TotalActualAmount); //按低消计费
                serviceFee = needPayFee > 0 ? needPayFee : 0;
                break;
            //按消费时长
            case ServiceFeePlanType.ByConsumptionTime: //按消费时长
                // The time-based type adds nothing here, because its amount comes from
                // CalcTimeLengthServiceFee, so this path returns 0.
                break;
        }

        // Math.Round on a decimal with no mode rounds half to even, so 12.345 becomes 12.34 and
        // 12.355 becomes 12.36.
        return Math.Round(serviceFee, 2);
    }

    #region 时长收费

    /// <summary>
    /// 时长收费
    /// </summary>
    /// <param name="feeData"></param>
    /// <param name="plan"></param>
    /// <returns></returns>
    private decimal CalcTimeLengthServiceFee(OrderFeeData feeData, ServiceFeePlanVModel plan)
    {
        // record and feeData.ServiceTimeRecord are the same object, so changes to status and times
        // made through either one are seen by every later step and end up in the serialized
        // output.
        ServiceTimeRuleConfig rule = plan.ServiceFeePlan.TimeRuleVm;
        ServiceTimeRecord record = feeData.ServiceTimeRecord;
        // now is read once, so every comparison and the stored EndTime use a single instant.
        DateTime now = DateTime.Now;
        // This decides whether timing starts now. With Manually the record stays None until
        // something else changes its status. OpenTable backdates the start to the order's
        // BeginTime.
        if (feeData.ServiceTimeRecord.Status == ServiceFeeTimeStatus.None)
        {
            switch (rule.EnableRule)
            {
                //手动开始
                case ServiceTimeEnableRule.Manually:
                    break;
                //开台即生效
                case ServiceTimeEnableRule.OpenTable:
                    feeData.ServiceTimeRecord.Status = ServiceFeeTimeStatus.Ruining;
                    feeData.ServiceTimeRecord.BeginTime = Order.BeginTime;
                    break;
                //开台延时生效
                case ServiceTimeEnableRule.TimeDelay:
                {
                    DateTime beginTime = Order.BeginTime;
                    // TimeDelay is added as seconds. With a delay of 600 and a table opened at
                    // 12:00, timing starts on the first call at or after 12:10, and BeginTime is
                    // set to that call's time rather than to 12:10.
                    if (beginTime.AddSeconds(rule.TimeDelay) <= now)
                    {
                        feeData.ServiceTimeRecord.Status = ServiceFeeTimeStatus.Ruining;
                        feeData.ServiceTimeRecord.BeginTime = now;
                    }

                    break;
                }
            }
        }

        // If the record is still None after applying the enable rule, no timing has started.
        // The previously stored amount is returned unchanged, and no flows or TimeFeeExtra are
        // rebuilt.
        if (feeData.ServiceTimeRecord.Status == ServiceFeeTimeStatus.None)
        {
            return feeData.ServiceTimeRecord.Amount;
        }

        //暂停超过上限
        if (feeData.ServiceTimeRecord.Status == ServiceFeeTimeStatus.Stop)
        {
            // Only a stop with a positive StopDuration can end by itself here.
            if (feeData.ServiceTimeRecord.StopDuration > 0)
            {
                DateTime? lastEndTime = feeData.ServiceTimeRecord.StopTimes.Last()?.EndTime;
                // Once the last stop's EndTime has passed, CountDown is called with Ruining. The
                // check below then uses the resulting status to decide whether EndTime moves to
                // now.
                if (lastEndTime.HasValue && lastEndTime <= now)
                {
                    CountDown(ServiceFeeTimeStatus.Ruining, feeData, 0);
                }
            }
        }

        //时长费计算结束时间取当前时间
        if (feeData.ServiceTimeRecord.Status == ServiceFeeTimeStatus.Ruining)
        {
            // Only running timing extends the end. A record in any other status keeps the EndTime
            // already stored on it, so its fee does not grow.
            record.EndTime = now;
        }

        List<DateTimeRange> stopTimes = new List<DateTimeRange>();
        DateTime recordBeginTime = record.BeginTime;
        DateTime endTime = record.EndTime;
        // A null stop list is treated as empty.
        stopTimes = record.StopTimes ?? new List<DateTimeRange>();
        //拆分计费时间段
        Dictionary<ServiceTimeItemConfig, List<ServiceFeeTimeRange>> itemTimeRangeList = new Dictionary<ServiceTimeItemConfig, List<ServiceFeeTimeRange>>();
        foreach (ServiceTimeItemConfig item in rule.Items)
        {
            // Each band gets its own list, keyed by its config object. The same config listed
            // twice in Items makes Dictionary.Add throw.
            itemTimeRangeList.Add(item, new List<ServiceFeeTimeRange>());
        }

        // Starts from the day before the start, so a band crossing midnight also covers an
        // early-morning start.
        DateTime beginDate = recordBeginTime.Date.AddDays(-1);
        //循环将时间段按每日拆分，直至结束时间当日
        while (beginDate <= endTime.Date)
        {
            foreach (KeyValuePair<ServiceTimeItemConfig, List<ServiceFeeTimeRange>> kv in itemTimeRangeList)
            {
                // The band window for a day is that date plus the band's BeginTime and EndTime
                // offsets. Only its overlap with the record's begin–end span is kept, and a null
                // intersection means the band misses the span on that day.
                DateTime beginTime = beginDate.Add(kv.Key.BeginTime);
                DateTime bandEndTime = beginDate.Add(kv.Key.EndTime);
                Tuple<DateTime, DateTime> timeRangeItem = CalIntersectionRange(beginTime, bandEndTime, recordBeginTime, endTime);
                if (timeRangeItem != null)
                {
                    ServiceFeeTimeRange timeRange = new ServiceFeeTimeRange
                    {
                        BeginTime = timeRangeItem.Item1,
                        EndTime = timeRangeItem.Item2,
                        StopTime = new List<DateTimeRange>()
                    };
                    foreach (DateTimeRange stopTime in stopTimes)
                    {
                        // Stop periods are clipped to the band window, not to the kept overlap. A
                        // stop that misses the window is left out.
                        Tuple<DateTime, DateTime> stopRangeItem = CalIntersectionRange(beginTime, bandEndTime, stopTime.BeginTime, stopTime.EndTime);
                        if (stopRangeItem != null)
                        {
                            timeRange.StopTime.Add(new DateTimeRange { BeginTime = stopRangeItem.Item1, EndTime = stopRangeItem.Item2 });
                        }
                    }

                    kv.Value.Add(timeRange);
                }
            }

            beginDate = beginDate.AddDays(1);
        }

        decimal totalTimeFee = 0; //计费总合计
        bool isFirstArea = true;
        // A session from 22:00 to 01:30 the next day makes isOverdue true, which switches every
        // range title to the next-day form.
        bool isOverdue = endTime.Date > recordBeginTime.Date;
        //添加时长计费
        record.ServiceTimeChargeFlows = new List<ServiceTimeChargeFlow>();
        // Bands are priced in rule.Items order. The first band that has any range uses
        // FirstChargeFreeTime and later ones use SubChargeFreeTime, because isFirstArea is cleared
        // after each priced band. Bands with no ranges are skipped and leave the flag unchanged.
        foreach (KeyValuePair<ServiceTimeItemConfig, List<ServiceFeeTimeRange>> kv in itemTimeRangeList)
        {
            if (kv.Value == null || kv.Value.Count <= 0)
            {
                continue;
            }

            int totalLength = (int)kv.Value.Sum(c => c.Duration);

            List<DateTimeRange> stopRange = kv.Value.SelectMany(c => c.StopTime).ToList();
            int totalStopLength = 0;
            if (stopRange.Count > 0)
            {
                totalStopLength = (int)kv.Value.SelectMany(c => c.StopTime).Sum(c => c.Duration);
            }

            //生效时长：开台时长-总暂停时长
            int validChargeTime = totalLength - totalStopLength;
            // A ChargeType outside these three adds nothing for the band but still clears
            // isFirstArea.
            switch (kv.Key.ChargeType)
            {
                case ServiceTimeChargeType.FixedPrice: //计时收费
                    totalTimeFee += CalcFixedPriceFee(plan, record, kv.Key, kv.Value, isFirstArea, isOverdue);
                    break;
                case ServiceTimeChargeType.TieredPrice: //计次收费
                    totalTimeFee += CalcTieredPriceFee(plan, record, kv.Key, kv.Value, isFirstArea, isOverdue);
                    break;
                case ServiceTimeChargeType.OnePrice: //一口价
                    totalTimeFee += CalcOnePriceFee(plan, record, kv.Key, kv.Value, isFirstArea, isOverdue);
                    break;
            }

            isFirstArea = false;
        }

        //是否加收
        if (rule.AddChargeConfig.IsAddCharge == (int)YesOrNo.Yes)
        {
            // The surcharge from CalTimeRangeChargeFlows is added only when the rule enables it,
            // after all bands have been priced.
            totalTimeFee += CalTimeRangeChargeFlows(plan, record, rule, feeData.ServiceTimeRecord, isOverdue);
        }

        // The total is stored as Amount, which is returned unchanged on calls where the status
        // stays None. The whole record, flows included, is serialized into TimeFeeExtra.
        record.Amount = totalTimeFee;
        feeData.TimeFeeExtra = SystemJsonConvert.Serialize(record);
        return totalTimeFee;
    }

    /// <summary>
    /// 获取分时段描述标题
    /// </summary>
    /// <param name="timeRanges"></param>
    /// <returns></returns>
    private string GetChargeRangeTitle(List<ServiceFeeTimeRange> timeRanges, bool isOver)
    {
        string title = "";
        List<string> titles = new List<string>();
        // With isOver, each range reads as start~次日end, so 22:00 to 01:30 gives 22:00~次日01:30.
        if (isOver)
        {
            titles = timeRanges.Select(c => $"{c.BeginTime:HH:mm}~次日{c.EndTime:HH:mm}").ToList();
        }
        else
        {
            titles = timeRanges.Select(c => $"{c.BeginTime:HH:mm}~{c.EndTime:HH:mm}").ToList();
        }

        // Several ranges are joined with a full-width comma inside brackets, as in
        // [09:00~12:00，14:00~18:00]. A single range stands alone, and an empty list gives an empty
        // title.
        if (titles.Count > 1)
        {
            title = "[" + string.Join("，", titles) + "]";
        }
        else
        {
            title = string.Join("，", titles) ?? "";
        }

        // Every title ends in a full-width colon, so callers append the duration text directly
        // after it.
        title += "：";
        return title;
    }

    /// <summary>
    /// 计算固定按时收费金额
    /// </summary>
    /// <param name="plan"></param>
    /// <param name="record">时长计费流程</param>
    /// <param name="itemConfig">当前计费规则</param>
    /// <param name="range">当前规则内的计费时间段</param>
    /// <param name="isFirstArea">是否第一段计费</param>
    /// <param name="isOverdue">结束时间是否逾期</param>
    /// <returns></returns>
    private decimal CalcFixedPriceFee(ServiceFeePlanVModel plan, ServiceTimeRecord record, ServiceTimeItemConfig itemConfig, List<ServiceFeeTimeRange> range, bool isFirstArea, bool isOverdue)
    {
        ServiceTimeRuleConfig rule = plan.ServiceFeePlan.TimeRuleVm;
        int freeTime = 0;
        ServiceTimeFixedPriceConfig fixedPrice = itemConfig.TimeFixedConfig;
        decimal totalFee = 0;
        int totalLength = (int)range.Sum(c => c.Duration);
        List<DateTimeRange> stopRange = range.SelectMany(c => c.StopTime).ToList();
        int totalStopLength = 0;
        if (stopRange.Count > 0)
        {
            totalStopLength = (int)range.SelectMany(c => c.StopTime).Sum(c => c.Duration);
        }

        //生效时长：开台时长-总暂停时长
        int validChargeTime = totalLength - totalStopLength;
        ServiceTimeChargeFlow flow = new ServiceTimeChargeFlow
        {
            TimeRange = new TimeRange { BeginTime = itemConfig.BeginTime, EndTime = itemConfig.EndTime },
            Desciptions = new List<string>()
        };
        // The flow is added to the record before its text is built, and the descriptions added at
        // the end appear in the record's flow list.
        record.ServiceTimeChargeFlows.Add(flow);
        StringBuilder desc = new StringBuilder();
        string rangeTitle = GetChargeRangeTitle(range, isOverdue);
        desc.Append(rangeTitle);
        desc.Append($"有效时长{validChargeTime.SecondsToTimeString(true)}");
        // Stops of 60 or less are left out of the text but still reduce the valid time.
        if (totalStopLength > 60)
        {
            desc.Append($"，暂停时长{totalStopLength.SecondsToTimeString(true)}");
        }

        int durationUnit = fixedPrice.DurationUnit; //计费时长
        // A configured unit at or below _minDurationUnit is replaced by _minDurationUnit before
        // the divisions below.
        if (durationUnit <= _minDurationUnit)
        {
            durationUnit = _minDurationUnit;
        }

        // Valid time splits into whole units and a remainder. For example, 9000 with a unit of
        // 3600 gives 2 whole units with 1800 left over.
        int hours = validChargeTime / durationUnit;
        int freeHours = validChargeTime % durationUnit;
        freeTime = isFirstArea ? rule.FirstChargeFreeTime : rule.SubChargeFreeTime;
        isFirstArea = false; //后续计费为0分钟免费
        int chargeTime = 0;
        // A whole unit counts when the unit is at least the current free time. The first check
        // uses the band's free time and later checks use SubChargeFreeTime. Continuing the example
        // with free times of 600 then 300, both units count and the 1800 remainder, being at least
        // 300, counts too, so 3 units are charged.
        for (int i = 0; i < hours; i++)
        {
            if (durationUnit >= freeTime)
            {
                chargeTime++;
            }

            freeTime = rule.SubChargeFreeTime; //后续计费为0分钟免费
        }

        //剩余不满计费时长部分
        if (freeHours > 0)
        {
            if (freeHours >= freeTime)
            {
                chargeTime++;
            }
        }

        // When there is at least one whole unit, freeTime already holds SubChargeFreeTime here.
        // Only with no whole unit does the band's first free time apply, so a short first band
        // under it is free.
        if (validChargeTime < freeTime)
        {
            desc.Append($"，不满{freeTime.SecondsToTimeString(true)}，不收费；");
        }
        else
        {
            // The fee is the counted units times PriceUnit, which is 3 × PriceUnit in the example.
            decimal chargeFee = chargeTime * fixedPrice.PriceUnit;
            totalFee += chargeFee;
            desc.Append($"，每{durationUnit.SecondsToTimeString(true)}收费¥{fixedPrice.PriceUnit}，合计收费¥{chargeFee}");
        }

        flow.Desciptions.Add(desc.ToString());
        flow.Desciptions.Add($"总收费：¥{totalFee}");
        return totalFee;
    }

    /// <summary>
    /// 计算固定按次计费金额
    /// </summary>
    /// <param name="plan"></param>
    /// <param name="record">时长计费流程</param>
    /// <param name="itemConfig">当前计费规则</param>
    /// <param name="range">当前规则内的计费时间段</param>
    /// <param name="isFirstArea">是否第一段计费</param>
    /// <param name="isOverdue">结束时间是否逾期</param>
    /// <returns></returns>
    private decimal CalcTieredPriceFee(ServiceFeePlanVModel plan, ServiceTimeRecord record, ServiceTimeItemConfig itemConfig, List<ServiceFeeTimeRange> range,
        bool isFirstArea, bool isOverdue)
    {
        ServiceTimeTieredPriceConfig tieredPrice = itemConfig.TieredPriceConfig;
        DateTime date = range[0].BeginTime.Date;

        ServiceTimeRuleConfig rule = plan.ServiceFeePlan.TimeRuleVm;

        List<List<ServiceFeeTimeRange>> dayRanges = new List<List<ServiceFeeTimeRange>>();
        //计次计费
        if (tieredPrice.CircularRule == (int)ServiceTimeCycleType.CurrentRangeCycle)
        {
            dayRanges.Add(range);
        }
        else
        {
            foreach (ServiceFeeTimeRange rang in range)
            {
                List<ServiceFeeTimeRange> dayRange = new List<ServiceFeeTimeRange>();
                DateTime beginTime = rang.BeginTime;
                DateTime endTime = rang.EndTime;
                for (DateTime start = rang.BeginTime.Date; start <= rang.EndTime.Date; start = start.AddDays(1))
                {
                    ServiceFeeTimeRange rangeItem = new ServiceFeeTimeRange();
                    //跨天
                    if (rang.EndTime.Date > start)
                    {
                        rangeItem.BeginTime = beginTime;
                        // A piece that runs past midnight ends at the last tick of its day, and
                        // the next piece starts at the following midnight. So 23:00 to 02:00
                        // becomes 23:00 to 23:59:59.9999999 plus 00:00 to 02:00.
                        rangeItem.EndTime = start.AddDays(1).AddTicks(-1);
                        dayRange.Add(rangeItem);
                        beginTime = start.AddDays(1);
                    }
                    else
                    {
                        rangeItem.BeginTime = beginTime;
                        rangeItem.EndTime = endTime;
                        dayRange.Add(rangeItem);
                    }

                    //添加区间暂停时段
                    foreach (DateTimeRange stopTimeRange in rang.StopTime)
                    {
                        // The range's stop periods are clipped to each piece, so a stop is counted
                        // in the piece it falls in.
                        Tuple<DateTime, DateTime> rangeTime = CalIntersectionRange(rangeItem.BeginTime, rangeItem.EndTime, stopTimeRange.BeginTime, stopTimeRange.EndTime);
                        if (rangeTime != null)
                        {
                            rangeItem.StopTime.Add(new DateTimeRange { BeginTime = rangeTime.Item1, EndTime = rangeTime.Item2 });
                        }
                    }
                }

                dayRanges.Add(dayRange);
            }
        }

        ServiceTimeChargeFlow flow = null;
        decimal totalDayRangeFee = 0;
        foreach (List<ServiceFeeTimeRange> timeRange in dayRanges)
        {
            decimal totalFee = 0;
            int totalLength = (int)timeRange.Sum(c => c.Duration);
            List<DateTimeRange> stopRange = timeRange.SelectMany(c => c.StopTime).ToList();
            int totalStopLength = 0;
            if (stopRange.Count > 0)
            {
                totalStopLength = (int)timeRange.SelectMany(c => c.StopTime).Sum(c => c.Duration);
            }

            //生效时长：开台时长-总暂停时长
            int validChargeTime = totalLength - totalStopLength;
            // All groups of the band share one flow, and each group adds one description line to
            // it.
            if (flow == null)
            {
                flow = new ServiceTimeChargeFlow
                {
                    TimeRange = new TimeRange { BeginTime = itemConfig.BeginTime, EndTime = itemConfig.EndTime },
                    Desciptions = new List<string>()
                };
                record.ServiceTimeChargeFlows.Add(flow);
            }

            // restTime is the valid time beyond the sum of all tier lengths. It is taken before
            // the tier loop reduces validChargeTime.
            int restTime = validChargeTime - tieredPrice.Items.Sum(c => c.DurationUnit);
            StringBuilder desc = new StringBuilder();
            string rangeTitle = GetChargeRangeTitle(timeRange, isOverdue);
            desc.Append(rangeTitle);
            desc.Append($"有效时长{validChargeTime.SecondsToTimeString(true)}");
            if (totalStopLength > 60)
            {
                desc.Append($"，暂停时长{totalStopLength.SecondsToTimeString(true)}");
            }

            int freeTime = 0;
            // Tiers are charged in order, each at its full PriceUnit even when only partly used.
            // With tiers of 3600 at 50 and 3600 at 30 and 9000 valid, both are charged for 80 in
            // all, and 1800 is left as restTime.
            for (int i = 0; i < tieredPrice.Items.Count; i++)
            {
                ServiceTimeBaseChargeConfig item = tieredPrice.Items[i];
                decimal itemFee = 0;
                desc.Append(i == 0 ? "，开始" : "随后");
                // Only the first tier of the first group uses FirstChargeFreeTime, since
                // isFirstArea is cleared after that tier. The check compares against the time
                // still left, which shrinks by each tier's length.
                freeTime = isFirstArea ? rule.FirstChargeFreeTime : rule.SubChargeFreeTime;

                if (validChargeTime < freeTime)
                {
                    desc.Append($"计费{validChargeTime.SecondsToTimeString(true)}，不满{freeTime.SecondsToTimeString(true)}，不收费；");
                }
                else
                {
                    itemFee = item.PriceUnit;
                    int itemLength = item.DurationUnit;
                    if (validChargeTime < itemLength)
                    {
                        itemLength = validChargeTime;
                    }

                    desc.Append($"计费{itemLength.SecondsToTimeString(true)}，共¥{itemFee}；");
                    totalFee += itemFee;
                }

                isFirstArea = false;
                validChargeTime -= item.DurationUnit;
                // The loop stops once the tiers have used up the valid time, so the tiers after
                // that cost nothing.
                if (validChargeTime <= 0)
                {
                    break;
                }
            }

            // Time past all tiers is charged only when ExceedIsCharge is Yes, and always against
            // SubChargeFreeTime. With an exceed unit of 1200 and 1800 left, 1 whole unit counts,
            // and the 600 remainder, being at least a free time of 300, adds another, giving 2 ×
            // priceUnit.
            if (restTime > 0 && tieredPrice.ExceedIsCharge == (int)YesOrNo.Yes)
            {
                freeTime = rule.SubChargeFreeTime;
                if (restTime < freeTime)
                {
                    desc.Append($"最后计费{restTime.SecondsToTimeString(true)}，不满{freeTime.SecondsToTimeString(true)}，不收费；");
                }
                else
                {
                    int durationUnit = tieredPrice.ExceedChargeConfig.TimeFixedConfig.DurationUnit;
                    if (durationUnit < _minDurationUnit)
                    {
                        durationUnit = _minDurationUnit;
                    }

                    decimal priceUnit = tieredPrice.ExceedChargeConfig.TimeFixedConfig.PriceUnit; //计费单价
                    int totalChargeTimes = restTime / durationUnit; //计费总次数
                    if (restTime % durationUnit >= freeTime)
                    {
                        totalChargeTimes++;
                    }

                    decimal chargeFee = totalChargeTimes * priceUnit;
                    totalFee += chargeFee;
                    desc.Append($"最后计费{restTime.SecondsToTimeString(true)}，每{durationUnit.SecondsToTimeString(true)}收费¥{priceUnit}，共¥{chargeFee}；");
                }
            }
            else if (restTime > 60)
            {
                desc.Append($"剩余{restTime.SecondsToTimeString(true)}，不收费；");
            }

            //输出每段费用
            desc.Append($"合计收费¥{totalFee}");

            // Group fees add up to the band total returned to the caller.
            totalDayRangeFee += totalFee;
            flow.Desciptions.Add(desc.ToString());
        }

        flow.Desciptions.Add($"总收费：¥{totalDayRangeFee}");

        return totalDayRangeFee;
    }

    /// <summary>
    /// 计算固定一口价金额
    /// </summary>
    /// <param name="plan"></param>
    /// <param name="record">时长计费流程</param>
    /// <param name="itemConfig">当前计费规则</param>
    /// <param name="range">当前规则内的计费时间段</param>
    /// <param name="isFirstArea">是否第一段计费</param>
    /// <param name="isOverdue">结束时间是否逾期</param>
    /// <returns></returns>
    private decimal CalcOnePriceFee(ServiceFeePlanVModel plan, ServiceTimeRecord record, ServiceTimeItemConfig itemConfig, List<ServiceFeeTimeRange> range,
        bool isFirstArea, bool isOverdue)
    {
        ServiceTimeRuleConfig rule = plan.ServiceFeePlan.TimeRuleVm;
        decimal totalFee = 0;

        int freeTime = 0;
        ServiceTimeChargeFlow flow = null;
        flow = new ServiceTimeChargeFlow
        {
            TimeRange = new TimeRange
            {
                BeginTime = itemConfig.BeginTime,
                EndTime = itemConfig.EndTime
            }, Desciptions = new List<string>()
        };
        // The single flow gets one line per range plus a closing total line.
        record.ServiceTimeChargeFlows.Add(flow);
        // Each range is priced on its own, so a band met on two days is charged its fixed amount
        // twice.
        foreach (ServiceFeeTimeRange item in range)
        {
            StringBuilder desc = new StringBuilder();
            // Length here is in seconds, taken from the range's own begin and end.
            int totalLength = (int)(item.EndTime - item.BeginTime).TotalSeconds;
            int totalStopLength = 0;
            if (item.StopTime?.Count > 0)
            {
                totalStopLength = (int)item.StopTime.Sum(c => c.Duration);
            }

            //生效时长：开台时长-总暂停时长
            int validChargeTime = totalLength - totalStopLength;

            // Only the first range of the first priced band gets FirstChargeFreeTime.
            freeTime = isFirstArea ? rule.FirstChargeFreeTime : rule.SubChargeFreeTime;
            decimal itemFee = 0;
            string rangeTitle = GetChargeRangeTitle(new List<ServiceFeeTimeRange> { item }, isOverdue);
            desc.Append(rangeTitle);
            // Stops of 60 or more are mentioned in the text. Shorter ones are not shown but still
            // reduce the valid time.
            if (totalStopLength / 60 > 0)
            {
                desc.Append($"暂停时长 {totalStopLength.SecondsToTimeString(true)}，");
            }

            // Valid time must exceed the free time to be charged, so equal time is free. With a
            // free time of 600, a range with 600 valid costs nothing and one with 601 costs the
            // full Amount.
            if (freeTime >= validChargeTime)
            {
                desc.Append($"不满{freeTime.SecondsToTimeString(true)}，不收费；");
            }
            else
            {
                itemFee = itemConfig.TimeOnePriceConfig.Amount;
                totalFee += itemFee;
                desc.Append($"一口价¥{itemFee}");
            }

            flow.Desciptions.Add(desc.ToString());

            isFirstArea = false;
        }

        flow.Desciptions.Add($"总收费：¥{totalFee}");
        return totalFee;
    }

    #endregion
}
