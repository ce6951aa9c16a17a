/*
 * Computes the time-based charges for a dining order's timers against the configured time-charge
 * offers and keeps the priced lines. The constructor does all the work. It loads the offers and
 * sorts the timers by start time. It stops early when the table type waives time charges or has no
 * plan. Otherwise BeginCalcutlate picks each timer's offer, splitting a timer by calendar day when
 * its offer id is a list of seven weekday offers, and passes each span to CalculateFixOfferAmt.
 * That method appends first-time, service-fee and per-mode lines to ChargeAmountItems, then
 * applies any manual discount and the offer's cap; RealAmount and MergeChargeAmountItems are both
 * recomputed from that list on every read.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 计时收费服务
    /// </summary>
    public class TimingChargeService
    {
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal ConsumptionAmount { get; set; }

        /// <summary>
        /// 桌台类型
        /// </summary>
        public DiningTableTypeInfo TableType { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public List<TimeChargeOfferDTO> Offers { get; set; }

        /// <summary>
        /// 计时
        /// </summary>
        public List<DiningOrderTimerInfo> OrderTimers { get; set; }

        /// <summary>
        /// 合并收费项目
        /// </summary>
        public List<ITimingChargeItem> MergeChargeAmountItems
        {
            // Rebuilt from ChargeAmountItems on every read. Only consecutive entries can join, and
            // their order comes from the sorted timers and the order in which CalculateFixOfferAmt
            // appends lines.
            get
            {
                List<ITimingChargeItem> merges = new List<ITimingChargeItem>();
                ITimingChargeItem item = null;
                // Each line starts as a shallow copy of its first item.
                var copy = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                foreach (var row in ChargeAmountItems)
                {
                    // Neighbouring items with the same offer detail, where one ends exactly as the
                    // next begins, are joined into one line with their amounts added. Items with
                    // no detail are never joined. Each line is a copy, so the items in
                    // ChargeAmountItems are left as they are.
                    if (item != null)
                    {
                        if (row.OfferDetail != null && item.OfferDetail != null && row.OfferDetail.TimeChargeOfferDetailsId == item.OfferDetail.TimeChargeOfferDetailsId && item.EndTime == row.BeginTime)
                        {
                            item.EndTime = row.EndTime;
                            item.AmountOfAfterDiscounted += row.AmountOfAfterDiscounted;
                            item.AmountOfBeforeDiscount += row.AmountOfBeforeDiscount;
                            item.DiscountAmount += row.DiscountAmount;
                            item.RealAmount += row.RealAmount;
                        }
                        else
                        {
                            // A break in detail or time closes the current line; the last open
                            // line is added after the loop.
                            merges.Add(item);
                            item = (ITimingChargeItem)copy.Invoke(row, null);
                        }
                    }
                    else
                    {
                        item = (ITimingChargeItem)copy.Invoke(row, null);
                    }
                }
                if (item != null)
                {
                    merges.Add(item);
                }
                return merges;
            }
        }

        /// <summary>
        /// 金额项目
        /// </summary>
        public List<ITimingChargeItem> ChargeAmountItems { get; private set; } = new List<ITimingChargeItem>();

        /// <summary>
        /// 时间计费
        /// </summary>
        /// <param name="consumptionAmount"></param>
        /// <param name="tableType"></param>
        /// <param name="orderTimers"></param>
        public TimingChargeService(decimal consumptionAmount, DiningTableTypeInfo tableType, List<DiningOrderTimerInfo> orderTimers)
        {
            // All calculation happens in this constructor, so new inputs need a new instance. When
            // EnableIgnoreTime is 1 and ConsumptionAmount reaches IgnoreTimeAmount (e.g. 250
            // against 200), construction stops with no lines, RealAmount 0 and TotalMinutes 0.
            ConsumptionAmount = consumptionAmount;
            TableType = tableType;
            // Offers are fetched once per instance. CalculateFixOfferAmt looks them up by id and
            // may set TimeMinuteUnit on these same objects.
            Offers = TimeChargeOfferBiz.Instance.FindTimeChargeOfferDTOs();
            // Sorting by start puts earlier timers' lines first in ChargeAmountItems. Merging
            // relies on this order, and it also makes the one-time first charge land on the
            // earliest eligible span.
            OrderTimers = orderTimers.OrderBy(o => o.BeginTime).ToList();
            //消费金额超过指定金额
            if (TableType.EnableIgnoreTime == 1 && ConsumptionAmount >= TableType.IgnoreTimeAmount) return;
            //不计费
            if (OrderTimers == null || OrderTimers.All(t => string.IsNullOrWhiteSpace(t.TimeChargeOfferId)))
            {
                // Reached when no timer names an offer of its own. A table type with
                // TimeChargeType 0 then means no time charge; with any other type, the timers fall
                // back to the table type's offer in BeginCalcutlate.
                if (TableType.TimeChargeType == 0)
                {
                    return;
                }
            }
            //计时数据
            if (OrderTimers == null || OrderTimers.Count == 0) return;
            // TotalMinutes is only set on this path. It sums the raw timer durations, whatever
            // part of them ends up charged.
            TotalMinutes = GetTotalMinutes();
            BeginCalcutlate();
        }

        /// <summary>
        /// 开始计算
        /// </summary>
        private void BeginCalcutlate()
        {
            // Each timer is priced on its own. The offer id used is the timer's own, or the table
            // type's when the timer's is blank. An id containing a comma is read as seven offer
            // ids, Monday first, and takes the per-day branch; any other id is a single offer.
            foreach (var orderTimer in OrderTimers)
            {
                //根据星期适用的优惠方案，当星期分开的时间跨天都获取当天的星期优惠方案，因为计时可能包含跨天
                // A timer with no offer of its own follows the table type's offer, as below.
                if ((string.IsNullOrWhiteSpace(orderTimer.TimeChargeOfferId) ? TableType.TimeChargeOfferId ?? "" : orderTimer.TimeChargeOfferId).Contains(","))
                {
                    //分割数据
                    List<DiningOrderTimerInfo> sperateData = new List<DiningOrderTimerInfo>();
                    // Seconds are dropped so the day pieces start and end on whole minutes.
                    DateTime end = DateTime.Parse(orderTimer.EndTime.ToString("yyyy-MM-dd HH:mm"));
                    DateTime begin = DateTime.Parse(orderTimer.BeginTime.ToString("yyyy-MM-dd HH:mm"));
                    // Splits the timer at each midnight. Example: Monday 22:00 to Tuesday 01:30
                    // gives Monday 22:00–23:59:59 and Tuesday 00:00–01:30, with the second piece
                    // starting one second after the first ends.
                    while (begin < end)
                    {
                        DateTime endTime = new DateTime(begin.Year, begin.Month, begin.Day, 23, 59, 59);
                        if (end <= endTime)
                        {
                            DiningOrderTimerInfo item = orderTimer.DeepCloneByEmit<DiningOrderTimerInfo>();
                            item.BeginTime = begin;
                            item.EndTime = end;
                            sperateData.Add(item);
                            begin = end;
                        }
                        else
                        {
                            DiningOrderTimerInfo item = orderTimer.DeepCloneByEmit<DiningOrderTimerInfo>();
                            item.BeginTime = begin;
                            item.EndTime = endTime;
                            sperateData.Add(item);
                            begin = endTime.AddSeconds(1);
                        }
                    }
                    //合并计时数据
                    var dic = sperateData.GroupBy(g => g.DiningOrderTimerId).ToDictionary(k => k.Key, v => v.ToList());
                    var sepList = new List<DiningOrderTimerInfo>();
                    foreach (var oTimerId in dic.Keys)
                    {
                        var orderTimers = dic[oTimerId];
                        // lastOffer holds the day offer of the previous kept piece. It starts at 0
                        // for each group, so the first piece with a known offer always opens a new
                        // span.
                        long lastOffer = 0;
                        foreach (var dto in orderTimers)
                        {
                            string timeChargeOfferId = string.IsNullOrWhiteSpace(dto.TimeChargeOfferId) ?
                                TableType.TimeChargeOfferId
                                : dto.TimeChargeOfferId;
                            string[] ct = string.IsNullOrWhiteSpace(timeChargeOfferId) ?
                                new string[0]
                                : timeChargeOfferId.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            // Any count other than seven leaves BeginCalcutlate at once, so this
                            // timer and every later timer in OrderTimers add no lines.
                            if (ct == null || ct.Length != 7)
                                return;
                            // The resolved list is stored on the piece, so the pricing loop below
                            // can split it again without consulting the table type.
                            dto.TimeChargeOfferId = timeChargeOfferId.Trim();
                            //当天使用的优惠方案ID
                            int weekIndex = ToDayOfWeekIndex(dto.BeginTime.DayOfWeek);
                            int dayOfferId = TryConvertUtil.ToInt(ct[weekIndex]);
                            // A piece whose day offer is not among the loaded offers is dropped,
                            // and lastOffer is left unchanged.
                            var existOffer = Offers.Find(m => m.Offer.TimeChargeOfferId == dayOfferId) != null;
                            if (existOffer)
                            {
                                // Consecutive days on the same offer are joined by stretching the
                                // previous span's EndTime. Monday 22:00–23:59:59 and Tuesday
                                // 00:00–01:30 on one offer become a single span from Monday 22:00
                                // to Tuesday 01:30, so the minimum time and first charge apply
                                // once across midnight.
                                if (dayOfferId != lastOffer)
                                {
                                    sepList.Add(dto);
                                }
                                else
                                {
                                    var last = sepList.Last();
                                    if (last.DiningOrderTimerId == dto.DiningOrderTimerId)
                                    {
                                        last.EndTime = dto.EndTime;
                                    }
                                    else
                                    {
                                        sepList.Add(dto);
                                    }
                                }
                                lastOffer = dayOfferId;
                            }
                        }
                    }
                    // Each span is priced with the offer of the weekday it starts on, which every
                    // day joined into it shares.
                    foreach (var sepTimer in sepList)
                    {
                        int weekIndex = ToDayOfWeekIndex(sepTimer.BeginTime.DayOfWeek);
                        // The span still carries the whole seven-entry list, so it is split again
                        // here.
                        int dayOfferId = TryConvertUtil.ToInt(sepTimer.TimeChargeOfferId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[weekIndex]);
                        var day_Offer = Offers.Find(m => m.Offer.TimeChargeOfferId == dayOfferId);
                        CalculateFixOfferAmt(day_Offer, sepTimer);
                    }
                    // Skips the single-offer path for this timer.
                    continue;
                }
                //优惠方案ID
                int offerId = TryConvertUtil.ToInt(orderTimer.TimeChargeOfferId ?? "", 0);
                // A timer without an id takes the first entry of the table type's id list.
                if (offerId == 0 && !string.IsNullOrEmpty(TableType.TimeChargeOfferId))
                {
                    //兼容之前计时计费明晰未赋值orderTimer.TimeChargerOfferId
                    offerId = TryConvertUtil.ToInt(TableType.TimeChargeOfferId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0], 0);
                }
                if(offerId == 0)
                {
                    // The timer and table type are logged as JSON, and pricing still goes on with
                    // id 0.
                    LogUtil.Debug($"计时收费计算，offerId为0,相关参数：orderTimer:{orderTimer.ToJSON2()},tableType:{TableType.ToJSON2()}");
                }
                var offer = Offers.Find(o => o.Offer.TimeChargeOfferId == offerId);
                // When no offer matches, CalculateFixOfferAmt returns without adding lines.
                CalculateFixOfferAmt(offer, orderTimer);
            }
        }

        /// <summary>
        /// 固定优惠收费计算
        /// </summary>
        /// <param name="offer"></param>
        /// <param name="orderTime"></param>
        private void CalculateFixOfferAmt(TimeChargeOfferDTO offer, DiningOrderTimerInfo orderTime)
        {
            // Prices one span against one offer. Times are cut to whole minutes, and spans of
            // LimitMinTime minutes or less are free. Lines are built in this order: the first-time
            // charge, the service fee per date, then the mode lines chosen by TimeChargeType (1
            // per unit, 2 tiered, 3 base plus surplus). A manual discount is then applied to all
            // of them and the offer's cap is spread over them in that order. beginTime moves past
            // the first-time minutes, so the mode sections only price what is left.
            if (offer == null) return;
            // subItems collects this call's lines; items receives them just before the cap is
            // applied.
            List<ITimingChargeItem> items = new List<ITimingChargeItem>();
            List<ITimingChargeItem> subItems = new List<ITimingChargeItem>();

            DateTime beginTime = DateTime.Parse(orderTime.BeginTime.ToString("yyyy-MM-dd HH:mm"));
            DateTime endTime = DateTime.Parse(orderTime.EndTime.ToString("yyyy-MM-dd HH:mm"));
            var minutes = (int)(endTime - beginTime).TotalMinutes;

            // Example: with LimitMinTime 5, a span of exactly 5 minutes yields nothing, not even a
            // service fee.
            if (minutes <= offer.Offer.LimitMinTime) return;

            #region 首次计费
            if (offer.Offer.EnableFirstTime == 1)
            {
                bool enableFirstTimeAmt = true;
                // ChargeAmountItems already holds lines from earlier spans of this instance. So at
                // most one first-time line is made per instance, on the first span that produces
                // one.
                bool exists = this.ChargeAmountItems.Exists(t => t.FeeType == TimingChargeFeeType.FirstTimeCharge);
                if (!exists)
                {
                    minutes = (int)(endTime - beginTime).TotalMinutes;
                    // Example: with FirstTimeMinute 60, a 90-minute span gets a 60-minute first
                    // line and leaves 30 minutes. A 40-minute span is covered whole by the first
                    // line at the full FirstTimeAmount, leaving nothing for the sections below.
                    if (minutes >= offer.Offer.FirstTimeMinute)
                    {
                        minutes = offer.Offer.FirstTimeMinute;
                        // For per-unit offers flagged FirstTimeNotChargeAlone, a span that reaches
                        // FirstTimeMinute gets no first line and minutes 0, so per-unit pricing
                        // covers it from the start. Shorter spans still get the first line.
                        if (offer.Offer.TimeChargeType == 1 && offer.Offer.FirstTimeNotChargeAlone == 1) //如果非阶梯计费时
                        {
                            enableFirstTimeAmt = false;
                            minutes = 0;
                        }
                    }
                    if (enableFirstTimeAmt)
                    {
                        subItems.Add(new TimingChargeTimeSpanItem()
                        {
                            FeeType = TimingChargeFeeType.FirstTimeCharge,
                            AmountOfAfterDiscounted = offer.Offer.FirstTimeAmount,
                            AmountOfBeforeDiscount = offer.Offer.FirstTimeAmount,
                            AmountOfUnit = offer.Offer.FirstTimeAmount,
                            BeginTime = beginTime,
                            EndTime = beginTime.AddMinutes(minutes),
                            Discount = 100,
                            DiscountAmount = 0,
                            Offer = offer.Offer,
                            OfferDetail = null,
                            OrderTimerId = orderTime.DiningOrderTimerId,
                            RealAmount = offer.Offer.FirstTimeAmount
                        });
                        // Later sections start from here.
                        beginTime = beginTime.AddMinutes(minutes);
                    }
                }
            }
            #endregion

            #region 服务费计费
            if (offer.Offer.EnableServiceCharge == 1)
            {
                // The service-fee scan starts after any first-time minutes.
                DateTime calcServiceFeeTime = beginTime;
                // Only the time of day of StartTime and EndTime is used below.
                TimingChargeServiceFeeConfig chargeSetting = JsonConvert.DeserializeObject<TimingChargeServiceFeeConfig>(offer.Offer.ServiceChargeSetting);
                //如果时间全天
                if (FormatDateTime(chargeSetting.StartTime) == FormatDateTime(chargeSetting.EndTime))
                {
                    // Equal times mean the whole day. Example: 08:00/08:00 becomes an end of
                    // 07:59, which the wrap-around test below reads as 08:00 through 07:59, i.e.
                    // every minute.
                    chargeSetting.EndTime = chargeSetting.EndTime.AddDays(1).AddMinutes(-1);
                }
                if (offer.Offer.TimeMinuteUnit <= 0)
                {
                    // This writes to the shared offer object, so the per-unit and
                    // base-plus-surplus sections and later calls of this instance also see 30.
                    offer.Offer.TimeMinuteUnit = 30;
                }
                // Holds one entry per calendar date the span touches, with the first stretch of
                // that date inside the fee window.
                Dictionary<string, ServiceFeeDayInfo> dates = new Dictionary<string, ServiceFeeDayInfo>();
                // Walks the span minute by minute, endTime included, so a long span costs one
                // iteration per minute.
                for (; calcServiceFeeTime <= endTime; calcServiceFeeTime = calcServiceFeeTime.AddMinutes(1))
                {

                    string key = calcServiceFeeTime.ToString("yyyy-MM-dd");
                    if (!dates.ContainsKey(key))
                        dates.Add(key, new ServiceFeeDayInfo());
                    ServiceFeeDayInfo info = dates[key];
                    //当天的收费时间段
                    DateTime todayStartTime = TryConvertUtil.ToDateTime(key + " " + chargeSetting.StartTime.ToString("HH:mm:ss"), DateTime.MinValue);
                    DateTime todayEndTime = TryConvertUtil.ToDateTime(key + " " + chargeSetting.EndTime.ToString("HH:mm:ss"), DateTime.MinValue);
                    // The final minute only closes an open stretch, ending it at endTime.
                    if (calcServiceFeeTime == endTime)
                    {
                        if (info.BeginTime != null && info.EndTime == null)
                        {
                            info.EndTime = calcServiceFeeTime;
                        }
                        continue;
                    }
                    else if ((todayStartTime <= todayEndTime && (calcServiceFeeTime >= todayStartTime && calcServiceFeeTime <= todayEndTime))
                        || (todayStartTime >= todayEndTime && (calcServiceFeeTime <= todayEndTime || calcServiceFeeTime >= todayStartTime)))
                    {
                        // The first test covers a window inside one day; the second covers one
                        // that wraps past midnight, such as 22:00–06:00. BeginTime is set once per
                        // date, so once a stretch is closed that date records no second stretch.
                        if (info.BeginTime == null)
                        {
                            info.BeginTime = calcServiceFeeTime;
                        }
                    }
                    else
                    {
                        // Leaving the window closes the stretch at the previous minute.
                        if (info.BeginTime != null && info.EndTime == null)
                        {
                            info.EndTime = calcServiceFeeTime.AddMinutes(-1);
                        }
                    }
                }
                foreach (var date in dates)
                {
                    if (date.Value.BeginTime != null)
                    {
                        //如果结束时间为null则说明设置的时间段超出了当天
                        if (date.Value.BeginTime != null && date.Value.EndTime == null)
                        {
                            // A stretch still open here ran past midnight of its date, so it is
                            // closed at 23:59:59 of that date.
                            date.Value.EndTime = TryConvertUtil.ToDateTime(date.Value.BeginTime.Value.ToString("yyyy-MM-dd") + " 23:59:59", DateTime.MinValue);
                        }
                        var p_minute = (date.Value.EndTime - date.Value.BeginTime).Value.TotalMinutes;
                        p_minute = p_minute - chargeSetting.FreeTime;
                        int unit = 0;
                        if (offer.Offer.TimeMinuteUnit > 0)
                        {
                            // Part units round up. Example: stretch 19:00–21:10 with FreeTime 10,
                            // TimeMinuteUnit 30, Univalent 5 and Discount 80 gives 130−10 = 120
                            // minutes, 4 units, 20.00 before and 16.00 after discount, and
                            // DiscountAmount 4.00.
                            unit = (int)Math.Ceiling(p_minute / offer.Offer.TimeMinuteUnit);
                        }
                        decimal amt = unit * chargeSetting.Univalent;
                        decimal amountOfAfterDiscounted = amt * chargeSetting.Discount / 100m;
                        // A date whose free time covers its stretch, or whose Discount is 0, adds
                        // no line.
                        if (amountOfAfterDiscounted > 0)
                        {
                            subItems.Add(new TimingChargeTimeSpanItem()
                            {
                                FeeType = TimingChargeFeeType.ServiceFee,
                                AmountOfAfterDiscounted = amountOfAfterDiscounted,
                                AmountOfBeforeDiscount = amt,
                                AmountOfUnit = chargeSetting.Univalent,
                                BeginTime = date.Value.BeginTime.Value,
                                EndTime = date.Value.EndTime.Value,
                                Discount = (int)chargeSetting.Discount,
                                DiscountAmount = amt - amountOfAfterDiscounted,
                                Offer = offer.Offer,
                                OfferDetail = null,
                                OrderTimerId = orderTime.DiningOrderTimerId,
                                RealAmount = amountOfAfterDiscounted
                            });
                        }
                    }
                }
            }
            #endregion

            #region 阶梯计费
            // Per-unit mode. Each TimeMinuteUnit of the remaining span is priced by the detail
            // whose time-of-day window contains the unit's start, at detail.Amount times
            // detail.Discount percent, rounded by ToFixed(2).
            if (offer.Offer.TimeChargeType == 1)
            {
                while (beginTime < endTime)
                {
                    //阶梯计费
                    minutes = offer.Offer.TimeMinuteUnit;
                    // FormatDateTime puts both sides on the same date, so only hours and minutes
                    // are compared, with both window ends included.
                    TimeChargeOfferDetailsInfo detail = offer.Details.Find(o => FormatDateTime(o.BeginTime) <= FormatDateTime(beginTime)
                    && FormatDateTime(o.EndTime) >= FormatDateTime(beginTime));
                    // When no detail covers the unit's start, the rest of the span goes unpriced.
                    if (detail == null)
                        break;//理论上不可能
                    int remainMinutes = (int)(endTime - beginTime).TotalMinutes;
                    // Example: unit 30, detail amount 10 at Discount 90, 70 minutes left and
                    // LimitMinTime 5 give lines of 9.00 for 30, 30 and the last 10 minutes. A last
                    // piece of 5 minutes or less would be free.
                    if (remainMinutes >= minutes)
                    {
                        subItems.Add(new TimingChargeTimeSpanItem()
                        {
                            FeeType = TimingChargeFeeType.Offer,
                            AmountOfAfterDiscounted = (detail.Amount * ((decimal)detail.Discount / 100)).ToFixed(2),
                            AmountOfBeforeDiscount = detail.Amount,
                            AmountOfUnit = detail.Amount,
                            BeginTime = beginTime,
                            EndTime = beginTime.AddMinutes(minutes),
                            Discount = detail.Discount,
                            DiscountAmount = 0,
                            Offer = offer.Offer,
                            OfferDetail = detail,
                            OrderTimerId = orderTime.DiningOrderTimerId
                        }.LetAction(l =>
                        {
                            l.DiscountAmount = l.AmountOfBeforeDiscount - l.AmountOfAfterDiscounted;
                            l.RealAmount = l.AmountOfAfterDiscounted;
                        }));
                        beginTime = beginTime.AddMinutes(minutes);
                    }
                    else
                    {
                        minutes = remainMinutes;
                        // A short final piece is charged the full unit price when it is longer
                        // than LimitMinTime.
                        if (minutes > offer.Offer.LimitMinTime)
                        {
                            subItems.Add(new TimingChargeTimeSpanItem()
                            {
                                FeeType = TimingChargeFeeType.Offer,
                                AmountOfAfterDiscounted = (detail.Amount * ((decimal)detail.Discount / 100)).ToFixed(2),
                                AmountOfBeforeDiscount = detail.Amount,
                                AmountOfUnit = detail.Amount,
                                BeginTime = beginTime,
                                EndTime = beginTime.AddMinutes(minutes),
                                Discount = detail.Discount,
                                DiscountAmount = 0,
                                Offer = offer.Offer,
                                OfferDetail = detail,
                                OrderTimerId = orderTime.DiningOrderTimerId,
                            }.LetAction(l =>
                            {
                                l.DiscountAmount = l.AmountOfBeforeDiscount - l.AmountOfAfterDiscounted;
                                l.RealAmount = l.AmountOfAfterDiscounted;
                            }));
                        }
                        // Moving to endTime ends the loop in either case.
                        beginTime = beginTime.AddMinutes(minutes);
                    }
                }
            }
            #endregion
            #region 梯级计费
            else if (offer.Offer.TimeChargeType == 2)
            {
                // Tiered mode. Each round takes the longest tier that fits into the remaining
                // minutes, charges it as many whole times as fit, and carries the remainder; a
                // remainder of LimitMinTime or less is free.
                minutes = (int)(endTime - beginTime).TotalMinutes;
                while (minutes > 0 && minutes > offer.Offer.LimitMinTime)
                {
                    // When no tier is short enough, the shortest tier is used for the rest.
                    TimeChargeOfferDetailsInfo detail = offer.Details.OrderByDescending(o => o.TimeMinutes).Where(o => o.TimeMinutes <= minutes).FirstOrDefault();
                    if (detail == null)
                        detail = offer.Details.OrderBy(m => m.TimeMinutes).FirstOrDefault();
                    if (detail == null) break;//理论上不可能
                    // Example: tiers of 60 min at 20 and 30 min at 12, 100 minutes, LimitMinTime
                    // 5. First 60 once for 20.00 (40 left), then 30 once for 12.00 (10 left). Then
                    // the fallback 30 gives iD 0, which becomes one charge of 12.00 for the last
                    // 10 minutes, 44.00 in all.
                    int iD = (int)Math.Floor(minutes / (double)detail.TimeMinutes);
                    int oM = minutes % detail.TimeMinutes;
                    int ctM = iD * detail.TimeMinutes;
                    // iD is 0 only when the fallback tier is longer than what remains. The
                    // remainder is then charged once and fully used up.
                    if (iD == 0)
                    {
                        iD = 1;
                        oM = 0;
                        ctM = minutes;
                    }
                    // Tier lines carry no offer discount; only the manual discount below can lower
                    // them.
                    subItems.Add(new TimingChargeLadderItem()
                    {
                        FeeType = TimingChargeFeeType.Offer,
                        AmountOfAfterDiscounted = detail.Amount * iD,
                        AmountOfBeforeDiscount = detail.Amount * iD,
                        AmountOfUnit = detail.Amount,
                        BeginTime = beginTime,
                        EndTime = beginTime.AddMinutes(ctM),
                        Discount = 100,
                        DiscountAmount = 0,
                        Offer = offer.Offer,
                        OfferDetail = detail,
                        OrderTimerId = orderTime.DiningOrderTimerId,
                    }.LetAction(l =>
                    {
                        l.DiscountAmount = l.AmountOfBeforeDiscount - l.AmountOfAfterDiscounted;
                        l.RealAmount = l.AmountOfAfterDiscounted;
                    }));
                    // The next round covers the remaining oM minutes at the end of the span.
                    beginTime = endTime.AddMinutes(-oM);
                    minutes = (int)(endTime - beginTime).TotalMinutes;
                }
            }
            #endregion

            #region 分段计费
            else if (offer.Offer.TimeChargeType == 3)
            {
                // Base-plus-surplus mode, configured by the PackageSetting JSON. With no setting,
                // nothing is charged in this mode.
                TimingChargePackageConfig packConfig = JsonConvert.DeserializeObject<TimingChargePackageConfig>(offer.Offer.PackageSetting);
                if (packConfig != null)
                {
                    //判断必须要大于法定时间
                    double econdssMintue = (endTime - beginTime).TotalMinutes;
                    // The minimum is checked against what is left after any first-time charge.
                    if (econdssMintue > offer.Offer.LimitMinTime)
                    {
                        //截取基础收费
                        decimal amt = packConfig.BasicCharge;
                        //计算开始到结束时间
                        DateTime tempBeginTime = beginTime.AddHours(packConfig.BasicBurningTime);
                        // With auto stop on, the base period may end early at the configured time
                        // of day. Example: start 20:00, BasicBurningTime 10, AutoStopBasicTime
                        // 02:00, end 08:00 next day. 02:00 on the start date precedes the start,
                        // so it moves to the next day, which is before 06:00. The base then covers
                        // 20:00–02:00 and the surplus 02:00–08:00.
                        if (packConfig.IsEnableAutoShopBasic == 1)
                        {
                            //自动停止收费基础时间是结束时间(没有结束时间时，是当前时间)前一天的时间或者当天时间
                            //基础统计暂定结束时间为这一天，或下一天
                            DateTime autoStopTime = TryConvertUtil.ToDateTime(beginTime.ToString("yyyy-MM-dd") + " " + packConfig.AutoStopBasicTime + ":00");
                            if (autoStopTime < endTime)
                            {
                                if (autoStopTime < beginTime)
                                {
                                    autoStopTime = autoStopTime.AddDays(1);
                                }
                                if (autoStopTime < tempBeginTime)
                                {
                                    if (autoStopTime > beginTime)
                                    {
                                        tempBeginTime = autoStopTime;
                                    }
                                    else if (autoStopTime.AddDays(1) < endTime)
                                    {
                                        tempBeginTime = autoStopTime.AddDays(1);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //假设10小时收费7888，那么和当天结束计时时间比，以当前结束计时时间为计费时间
                            if (endTime < tempBeginTime)
                            {
                                // Without auto stop, the base period is cut at endTime. Example:
                                // 10 hours for 7888 and an 8-hour stay give one 7888 line for the
                                // 8 hours and no surplus.
                                tempBeginTime = endTime;
                            }
                        }
                        // The base charge applies in full, however much of its period is used.
                        subItems.Add(new TimingChargeTimeSpanItem()
                        {
                            FeeType = TimingChargeFeeType.Offer,
                            AmountOfAfterDiscounted = amt,
                            AmountOfBeforeDiscount = amt,
                            AmountOfUnit = packConfig.BasicCharge,
                            BeginTime = beginTime,
                            EndTime = tempBeginTime,
                            Discount = 100,
                            DiscountAmount = 0,
                            Offer = offer.Offer,
                            OfferDetail = null,
                            OrderTimerId = orderTime.DiningOrderTimerId,
                            RealAmount = amt
                        });
                        beginTime = tempBeginTime;
                        //截取每时间单价
                        econdssMintue = (endTime - beginTime).TotalMinutes;
                        // FreeTime is subtracted once from the whole surplus. Example:
                        // BasicBurningTime 10, an 11-hour stay, FreeTime 15, TimeMinuteUnit 30 and
                        // Univalent 100 leave 60 minutes, 45 after free time, 2 units, and a
                        // surplus of 200.00.
                        if (econdssMintue > 0 && econdssMintue > packConfig.FreeTime)
                        {
                            econdssMintue -= packConfig.FreeTime;
                            int unit = 0;
                            if (offer.Offer.TimeMinuteUnit > 0)
                            {
                                unit = (int)Math.Ceiling(econdssMintue / offer.Offer.TimeMinuteUnit);
                            }
                            decimal surplusCharge = unit * packConfig.Univalent;
                            if (surplusCharge > 0)
                            {
                                subItems.Add(new TimingChargeTimeSpanItem()
                                {
                                    FeeType = TimingChargeFeeType.Offer,
                                    AmountOfAfterDiscounted = surplusCharge,
                                    AmountOfBeforeDiscount = surplusCharge,
                                    AmountOfUnit = packConfig.Univalent,
                                    BeginTime = beginTime,
                                    EndTime = endTime,
                                    Discount = 100,
                                    DiscountAmount = 0,
                                    Offer = offer.Offer,
                                    OfferDetail = null,
                                    OrderTimerId = orderTime.DiningOrderTimerId,
                                    RealAmount = surplusCharge
                                });
                            }
                        }
                    }
                }
            }
            #endregion
            #region 计算手动折扣
            // A value below 100 other than 0 replaces every discount set above, priced from
            // AmountOfBeforeDiscount. Example: 85 on a 20.00 line gives 17.00 and DiscountAmount
            // 3.00.
            if (orderTime.ManualDiscount < 100 && orderTime.ManualDiscount != 0)
            {
                foreach (var item in subItems)
                {
                    item.Discount = orderTime.ManualDiscount;
                    item.AmountOfAfterDiscounted = (orderTime.ManualDiscount / 100m * item.AmountOfBeforeDiscount).ToFixed(2);
                    item.DiscountAmount = item.AmountOfBeforeDiscount - item.AmountOfAfterDiscounted;
                    item.RealAmount = item.AmountOfAfterDiscounted;
                }
            }
            #endregion
            items.AddRange(subItems);
            //此优惠方案封顶
            if (offer.Offer.LimitMaxAmount > 0)
            {
                // The cap covers this span only, not the whole order, and is spent line by line in
                // order. The line where it runs out gets the rest as RealAmount with LimitAmtType
                // 2, and later lines get RealAmount 0 with type 3. Example: cap 25 on lines of 9,
                // 9 and 9 gives 9, 9, then 7.
                decimal amount = offer.Offer.LimitMaxAmount;
                foreach (var item in items)
                {
                    // A line exactly equal to the remaining budget is also marked 2, though its
                    // RealAmount does not change.
                    if (amount <= item.AmountOfAfterDiscounted)
                    {
                        item.RealAmount = amount;
                        item.LimitAmtType = 2;
                        if (amount == 0)
                        {
                            item.LimitAmtType = 3;
                        }
                    }
                    amount -= item.AmountOfAfterDiscounted;
                    if (amount <= 0m) amount = 0;
                }
            }
            // Lines are appended only here, after the cap, so the first-time check in later calls
            // sees them.
            ChargeAmountItems.AddRange(items);
        }

        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private static DateTime FormatDateTime(DateTime time)
        {
            // Keeps hours and minutes and parses them back, which gives a DateTime on the current
            // date, so two results compare as times of day.
            return Convert.ToDateTime(time.ToString("HH:mm"));
        }

        /// <summary>
        /// 总计时时长
        /// </summary>
        public int TotalMinutes { get; private set; }

        /// <summary>
        /// 实际收费金额
        /// </summary>
        public decimal RealAmount
        {
            get
            {
                // Sums RealAmount, so caps are included; it is 0 when construction stopped early.
                return ChargeAmountItems.Sum(m => m.RealAmount);
            }
        }

        /// <summary>
        /// 总计时间
        /// </summary>
        /// <returns></returns>
        private int GetTotalMinutes()
        {
            if (OrderTimers == null)
            {
                return 0;
            }
            int totalMinutes = 0;
            OrderTimers.ForEach(timer =>
            {
                // Whole minutes per timer with part minutes dropped, e.g. 59 min 50 s adds 59.
                totalMinutes += (int)(timer.EndTime - timer.BeginTime).TotalMinutes;
            });
            return totalMinutes;
        }

        /// <summary>
        /// 转换数据库存储的星期开始时间
        /// </summary>
        /// <param name="week"></param>
        /// <returns></returns>
        public static int ToDayOfWeekIndex(DayOfWeek week)
        {
            // Maps a weekday to its position in the seven-entry offer list, which starts on
            // Monday: Monday 0 through Saturday 5, Sunday 6.
            if (week == DayOfWeek.Sunday)
                return 6;
            return (int)week - 1;
        }

        /// <summary>
        /// 收费项
        /// </summary>
        public enum TimingChargeFeeType
        {
            /// <summary>
            /// 首次计费
            /// </summary>
            FirstTimeCharge = 1,
            /// <summary>
            /// 服务费
            /// </summary>
            ServiceFee = 2,
            /// <summary>
            /// 优惠计时收费
            /// </summary>
            Offer = 3
        }

        #region 时间段计费子项
        /// <summary>
        /// A charge line as built for first-time, service-fee, per-unit and base-plus-surplus
        /// pricing. LimitAmtType starts at 1 and the cap sets 2 or 3.
        /// </summary>
        public class TimingChargeTimeSpanItem : ITimingChargeItem
        {
            /// <summary>
            /// 限额类型
            /// </summary>
            public int LimitAmtType { get; set; } = 1;

            #region ITimingChargeItem Member


            public long OrderTimerId { get; set; }

            public TimingChargeFeeType FeeType { get; set; }

            public DateTime BeginTime { get; set; }

            public DateTime EndTime { get; set; }

            public int Minutes
            {
                get
                {
                    // Whole minutes, part minutes dropped.
                    return (int)(this.EndTime - this.BeginTime).TotalMinutes;
                }
            }

            public int Discount { get; set; }

            public decimal AmountOfUnit { get; set; }

            /// <summary>
            /// 服务费
            /// </summary>
            public decimal ServiceFee { get; set; } = 0m;

            public decimal AmountOfAfterDiscounted { get; set; }

            public decimal AmountOfBeforeDiscount { get; set; }

            public decimal DiscountAmount { get; set; }

            public decimal RealAmount { get; set; }

            public TimeChargeOfferInfo Offer { get; set; }

            public TimeChargeOfferDetailsInfo OfferDetail { get; set; }
            #endregion
        }
        #endregion

        #region 阶梯计费子项
        /// <summary>
        /// A tiered-pricing line: AmountOfUnit is the tier price and AmountOfBeforeDiscount is that
        /// price times the number of tiers charged.
        /// </summary>
        public class TimingChargeLadderItem : ITimingChargeItem
        {
            /// <summary>
            /// 限额类型
            /// </summary>
            public int LimitAmtType { get; set; } = 1;

            #region ITimingChargeItem Member


            public long OrderTimerId { get; set; }

            public TimingChargeFeeType FeeType { get; set; }

            public DateTime BeginTime { get; set; }

            public DateTime EndTime { get; set; }

            public int Minutes
            {
                get
                {
                    return (int)(this.EndTime - this.BeginTime).TotalMinutes;
                }
            }

            public int Discount { get; set; }

            public decimal AmountOfUnit { get; set; }

            public decimal AmountOfAfterDiscounted { get; set; }

            /// <summary>
            /// 服务费
            /// </summary>
            public decimal ServiceFee { get; set; } = 0m;

            public decimal AmountOfBeforeDiscount { get; set; }

            public decimal DiscountAmount { get; set; }

            public decimal RealAmount { get; set; }

            public TimeChargeOfferInfo Offer { get; set; }

            public TimeChargeOfferDetailsInfo OfferDetail { get; set; }
            #endregion
        }
        #endregion

        #region 分段计费子项
        /// <summary>
        /// Has the same members and defaults as the other line types.
        /// </summary>
        public class TimingChargePackageItem : ITimingChargeItem
        {
            /// <summary>
            /// 限额类型
            /// </summary>
            public int LimitAmtType { get; set; } = 1;

            #region ITimingChargeItem Member


            public long OrderTimerId { get; set; }

            public TimingChargeFeeType FeeType { get; set; }

            public DateTime BeginTime { get; set; }

            public DateTime EndTime { get; set; }

            public int Minutes
            {
                get
                {
                    return (int)(this.EndTime - this.BeginTime).TotalMinutes;
                }
            }

            public int Discount { get; set; }

            public decimal AmountOfUnit { get; set; }

            public decimal AmountOfAfterDiscounted { get; set; }

            /// <summary>
            /// 服务费
            /// </summary>
            public decimal ServiceFee { get; set; } = 0m;

            public decimal AmountOfBeforeDiscount { get; set; }

            public decimal DiscountAmount { get; set; }

            public decimal RealAmount { get; set; }

            public TimeChargeOfferInfo Offer { get; set; }

            public TimeChargeOfferDetailsInfo OfferDetail { get; set; }
            #endregion
        }

        #endregion

        /// <summary>
        /// 服务费配置
        /// </summary>
        public class TimingChargeServiceFeeConfig
        {
            /// <summary>
            /// Only the time of day is read; equal start and end mean the whole day.
            /// </summary>
            public DateTime StartTime { get; set; }

            public DateTime EndTime { get; set; }

            /// <summary>
            /// Percent of the fee that is kept, e.g. 80 keeps 80 percent.
            /// </summary>
            public decimal Discount { get; set; }

            /// <summary>
            /// Price per TimeMinuteUnit minutes of a stretch.
            /// </summary>
            public decimal Univalent { get; set; }

            /// <summary>
            /// Minutes subtracted from each date's stretch before units are counted.
            /// </summary>
            public int FreeTime { get; set; }
        }

        /// <summary>
        /// 包厢包段计费
        /// </summary>
        public class TimingChargePackageConfig
        {
            /// <summary>
            /// 基础计费时间
            /// </summary>
            public int BasicBurningTime { get; set; }

            /// <summary>
            /// 基础收费
            /// </summary>
            public decimal BasicCharge { get; set; }

            /// <summary>
            /// 每时间段单价
            /// </summary>
            public decimal Univalent { get; set; }

            /// <summary>
            /// 每时间段免费时长
            /// </summary>
            public int FreeTime { get; set; }

            /// <summary>
            /// 是否启用自动结束基本消费
            /// </summary>
            public int IsEnableAutoShopBasic { get; set; }

            /// <summary>
            /// 结束基本消费时间
            /// </summary>
            public string AutoStopBasicTime { get; set; }
        }

        /// <summary>
        /// 服务费数据
        /// </summary>
        public class ServiceFeeDayInfo
        {
            /// <summary>
            /// Start of the first stretch inside the fee window on a date; null when the span never
            /// enters the window that date.
            /// </summary>
            public DateTime? BeginTime { get; set; }

            /// <summary>
            /// Null while the stretch is open; set when the window is left, at the span end, or to
            /// 23:59:59 afterwards.
            /// </summary>
            public DateTime? EndTime { get; set; }
        }
        /// <summary>
        /// 金额计算项目
        /// </summary>
        public interface ITimingChargeItem
        {
            /// <summary>
            /// Members that CalculateFixOfferAmt fills and the merge adds up. RealAmount holds the
            /// amount after the cap, and the service's RealAmount totals it.
            /// </summary>
            long OrderTimerId { get; set; }

            DateTime BeginTime { get; set; }

            DateTime EndTime { get; set; }

            TimingChargeFeeType FeeType { get; set; }

            int Minutes { get; }

            int Discount { get; set; }

            decimal AmountOfUnit { get; set; }

            decimal AmountOfAfterDiscounted { get; set; }

            decimal AmountOfBeforeDiscount { get; set; }

            decimal DiscountAmount { get; set; }

            decimal ServiceFee { get; set; }

            decimal RealAmount { get; set; }

            TimeChargeOfferInfo Offer { get; set; }

            /// <summary>
            /// 限额方式
            /// </summary>
            int LimitAmtType { get; set; }

            TimeChargeOfferDetailsInfo OfferDetail { get; set; }
        }
    }
}
