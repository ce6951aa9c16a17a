/*
 * Builds the shift-handover ticket (交班单) from one handover's totals and the business-day data,
 * then queues it for printing. AddHandoverOrderAsync merges local and online pay records into the
 * instance field payRecords and sets several other instance fields before it calls the row-builder
 * helpers. These fields cover pay scenes, business-type lookups, operator-less records and
 * consumption-record filters. Each ticket section becomes a list of HandoverPaymentGridPrintModel
 * rows, where a BusinessName or ModelName row acts as a heading and PaymentName rows carry the
 * values. Most empty sections get a single placeholder row. The finished HandoverPrintModel goes
 * to a PrintService, which is then asked to save its records through the caller's ISqlSugarClient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SqlSugar;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Handover;

namespace DALLALIN.RMS.Business.Services.Handover
{
    public partial class HandoverService : BaseService
    {
        /// <summary>
        /// Only the two PrintService calls at the end are awaited; all earlier work is synchronous
        /// list building. handoverInfo supplies the times, remark and cash totals, result supplies
        /// all pay and consumption data, and db is passed through unchanged to the print service.
        /// </summary>
        public async Task AddHandoverOrderAsync(HandoverInfo handoverInfo, BusinessDateDataViewModel result, ISqlSugarClient db)
        {
            // A new PrintService is created per call, and this same instance receives both the
            // print task and the later BatchSaveRecord call.
            PrintService _printService = new PrintService();//打印
            // Only the first business-day entry is read, and every later use of businessDayPayData
            // comes from it. The list must hold at least one entry or the indexer throws.
            BusinessDateDataViewModel businessDayPayData = result.BusinessDayPayDatas[0];
            //本地收款
            //线上
            var online = result.OnlineDataRecords;
            // 按优先级顺序，将所有线上付款类型（例如，会员卡、礼品卡、储值等）合并到一个列表中。
            var onlinePayRecords = new List<HandoverPayRecordViewModel>();
            // The order of these AddRange calls sets the order of online records: equity card,
            // gift card, credit repayment, deposit, recharge, coupon package, then all other
            // kinds.
            onlinePayRecords.AddRange(online.EquitiesCardPays);
            onlinePayRecords.AddRange(online.GiftCardPays);
            onlinePayRecords.AddRange(online.CreditRepaymentPays);
            onlinePayRecords.AddRange(online.DepositPays);
            onlinePayRecords.AddRange(online.RechargePays);
            onlinePayRecords.AddRange(online.CouponPackagePays);
            // 添加其他类型
            onlinePayRecords.AddRange(online.OtherPays);
            // This is assigned to an instance field rather than a local, with capacity sized for
            // local plus online records, and local records come first. It is set here, before any
            // of the row-builder calls below.
            payRecords = new List<HandoverPayRecordViewModel>(result.LocalPayDatas.Count + onlinePayRecords.Count);
            payRecords.AddRange(result.LocalPayDatas);
            payRecords.AddRange(onlinePayRecords);
            // A null scene list is replaced with an empty one so the Count test cannot throw. An
            // empty list yields only the '~~无收款记录' placeholder row.
            paySceneList = businessDayPayData.PayData.PaySceneStatistics ?? new List<HandoverPaySceneStatisticsViewModel>();
            var operatorReceived = new List<HandoverPaymentGridPrintModel>();
            if (paySceneList.Count == 0)
            operatorReceived.Add(new HandoverPaymentGridPrintModel { BusinessName = "~~无收款记录" });
            else
            {
                // PayType 1 to 5 are matched to the five headings in this fixed call order, so the
                // groups are appended as business, member, gift card, deposit and credit repayment
                // receipts.
                operatorReceived.AddRange(BuildPaySceneRows("营业收款", a => a.PayType == 1));
                operatorReceived.AddRange(BuildPaySceneRows("会员收款", a => a.PayType == 2));
                operatorReceived.AddRange(BuildPaySceneRows("礼品卡收款", a => a.PayType == 3));
                operatorReceived.AddRange(BuildPaySceneRows("订金收款", a => a.PayType == 4));
                operatorReceived.AddRange(BuildPaySceneRows("挂账还款收款", a => a.PayType == 5));
            }

            var notIncludedPayment = new List<HandoverPaymentGridPrintModel>();
            // Each summary becomes one group. Only pay kinds with a non-zero IncomeAmount,
            // negative amounts included, get a row showing the amount followed by the order count
            // in parentheses.
            foreach (var summary in businessDayPayData.PayData.ExcludePayRecordSummarys ?? new List<HandoverExcludePayRecordSummarys>())
            {
                // This remembers where the summary's rows start, so its heading can be inserted in
                // front of them after the four checks.
                var summaryStart = notIncludedPayment.Count;
                if (summary.DepositPay.IncomeAmount != decimal.Zero)
                {
                    notIncludedPayment.Add(new HandoverPaymentGridPrintModel { PaymentName = "订金抵扣(笔数)", PaymentAmountAndQuantity = $"{summary.DepositPay.IncomeAmount.DecimalToStr()}({summary.DepositPay.OrderCount})" });
                }
                if (summary.MemberPay.IncomeAmount != decimal.Zero)
                {
                    notIncludedPayment.Add(new HandoverPaymentGridPrintModel { PaymentName = "会员支付(笔数)", PaymentAmountAndQuantity = $"{summary.MemberPay.IncomeAmount.DecimalToStr()}({summary.MemberPay.OrderCount})" });
                }
                if (summary.GiftCardPay.IncomeAmount != decimal.Zero)
                {
                    notIncludedPayment.Add(new HandoverPaymentGridPrintModel { PaymentName = "礼品卡支付(笔数)", PaymentAmountAndQuantity = $"{summary.GiftCardPay.IncomeAmount.DecimalToStr()}({summary.GiftCardPay.OrderCount})" });
                }
                if (summary.CreditPay.IncomeAmount != decimal.Zero)
                {
                    notIncludedPayment.Add(new HandoverPaymentGridPrintModel { PaymentName = "挂账(笔数)", PaymentAmountAndQuantity = $"{summary.CreditPay.IncomeAmount.DecimalToStr()}({summary.CreditPay.OrderCount})" });
                }

                // If the summary added rows, its BusinessType heading is inserted before them. For
                // example, non-zero deposit and credit amounts give the heading, then a deposit
                // row, then a credit row. If it added none, only the placeholder is appended and
                // the BusinessType is not printed.
                if (notIncludedPayment.Count != summaryStart)
                    notIncludedPayment.Insert(summaryStart, new HandoverPaymentGridPrintModel { BusinessName = summary.BusinessType });
                else
                    notIncludedPayment.Add(new HandoverPaymentGridPrintModel { BusinessName = "~~无收款记录" });
            }
            // These four instance fields are filled before the receipt and refund predicates below
            // are passed to the row builders.
            memCardBusinessType = GetMemCardBusinessType();
            giftCardBusinessType = GetGiftCardBusinessType();
            creditRepaymentBusiness = CreditRepaymentBusinessType();
            depositBusinessType = DepositBusinessType();


            var shiftDetails = new List<HandoverPaymentGridPrintModel>();
            var operatingRevenue = new List<HandoverPaymentGridPrintModel>();
            var refund = new List<HandoverPaymentGridPrintModel>();
            // shiftDetails is laid out as a receipts title, its rows or a placeholder, then a
            // refunds title, its rows or a placeholder. The ModelName rows serve as the two
            // sub-section titles.
            shiftDetails.Add(new HandoverPaymentGridPrintModel { ModelName = "收款金额(元)" });
            // Business receipts are selected inline by SourceApp == 1 alone, while the other four
            // groups use named predicate methods.
            operatingRevenue.AddRange(BuildPayRecordRows("营业收款", a => a.SourceApp == 1));
            operatingRevenue.AddRange(BuildPayRecordRows("会员收款", IsMemCardReceipt));
            operatingRevenue.AddRange(BuildPayRecordRows("礼品卡收款", IsGiftCardReceipt));
            operatingRevenue.AddRange(BuildPayRecordRows("订金收款", IsDepositReceipt));
            operatingRevenue.AddRange(BuildPayRecordRows("挂账还款收款", IsCreditRepaymentReceipt));
            if (operatingRevenue.Count > 0)
            {
                shiftDetails.AddRange(operatingRevenue);
            }
            else
            {
                shiftDetails.Add(new HandoverPaymentGridPrintModel { BusinessName = "~~无收款记录" });
            }
            shiftDetails.Add(new HandoverPaymentGridPrintModel { ModelName = "退款金额(元)" });
            // The business refund filter adds PaymentAmount < 0 to the SourceApp == 1 test. The
            // other four groups use refund-specific predicate methods.
            refund.AddRange(BuildPayRecordRows("营业收款", a => a.SourceApp == 1 && a.PaymentAmount < decimal.Zero));
            refund.AddRange(BuildPayRecordRows("会员收款", IsMemCardRefund));
            refund.AddRange(BuildPayRecordRows("礼品卡收款", IsGiftCardRefund));
            refund.AddRange(BuildPayRecordRows("订金收款", IsDepositRefund));
            refund.AddRange(BuildPayRecordRows("挂账还款收款", IsCreditRepaymentRefund));
            if (refund.Count > 0)
            {
                shiftDetails.AddRange(refund);
            }
            else
                shiftDetails.Add(new HandoverPaymentGridPrintModel { BusinessName = "~~无退款记录" });




            var authorizedDetails = new List<HandoverPaymentGridPrintModel>();
            // Authorized payments are grouped by AuthorizeTypeName and then by Remark. For
            // example, three records of one type with remarks X, X and Y give a '<type>(笔数)'
            // heading, a row X with quantity 2 and a row Y with quantity 1. No placeholder is
            // added when there are none, so this list can stay empty.
            var authorizedPayRecords = payRecords.Where(b => b.IsAuthorizePay).ToList();
            if (authorizedPayRecords.Count() > 0)
            {
                var authorizedGroups = authorizedPayRecords.GroupBy(a => a.AuthorizeTypeName);
                foreach (var authorizedGroup in authorizedGroups)
                {
                    authorizedDetails.Add(new HandoverPaymentGridPrintModel { BusinessName = $"{authorizedGroup.Key}(笔数)" });
                    var authorizedFoods = authorizedGroup.GroupBy(a => a.Remark);
                    authorizedDetails.AddRange(authorizedFoods.Select(f => new HandoverPaymentGridPrintModel { PaymentName = f.Key, PaymentQuantity = f.Count().ToString() }));
                }
            }


            var nonCashierCollection = new List<HandoverPaymentGridPrintModel>();
            // Records whose OperatorId equals CustomSnowFlake.OFFLINE_FOOD_ORDER_OPERATORID are
            // kept in an instance field and split into groups. An empty set gives a single '~~无数据'
            // row.
            noOperatorPayRecord = payRecords.Where(a => a.OperatorId == CustomSnowFlake.OFFLINE_FOOD_ORDER_OPERATORID).ToList();
            if (noOperatorPayRecord.Count == 0)
                nonCashierCollection.Add(new HandoverPaymentGridPrintModel { BusinessName = "~~无数据" });
            else
            {
                // The first two groups both require PayType 1 and differ only by PayTypeDefinedId:
                // 201 or 202 for the first group and 206 for the second.
                var takeOutTypes = new List<long> { 202L, 201L };
                nonCashierCollection.AddRange(BuildNoOperatorPayRows("平台外卖", b => b.PayType == 1 && takeOutTypes.Contains(b.PayTypeDefinedId)));
                nonCashierCollection.AddRange(BuildNoOperatorPayRows("扫码点餐", b => b.PayType == 1 && b.PayTypeDefinedId == 206));
                nonCashierCollection.AddRange(BuildNoOperatorPayRows("会员收款", IsNoOperatorMemCardPay));
                nonCashierCollection.AddRange(BuildNoOperatorPayRows("礼品卡收款", IsNoOperatorGiftCardPay));
                nonCashierCollection.AddRange(BuildNoOperatorPayRows("订金收款", IsNoOperatorDepositPay));
                nonCashierCollection.AddRange(BuildNoOperatorPayRows("挂账还款收款", IsNoOperatorCreditRepaymentPay));
            }

            //营业信息
            decimal diningTableTotal = Convert.ToDecimal(result.ConsumptionRecords.Where(r => r.IsTakeOut == false).Sum(k => k.DealAmount));
            // Every figure here uses only non-takeout records. diningTableTotal sums DealAmount
            // and deliveryTotal sums DealAmount plus PromoAmount. noTakeoutOrderCount sums
            // OrderCount through an Int32 conversion.
            decimal deliveryTotal = Convert.ToDecimal(result.ConsumptionRecords.Where(r => r.IsTakeOut == false).Sum(k => k.DealAmount + k.PromoAmount));
            decimal noTakeoutOrderCount = Convert.ToInt32(result.ConsumptionRecords.Where(r => r.IsTakeOut == false).Sum(k => k.OrderCount));
            // This is the number of matching records, not a summed field. In the averages that
            // follow, the 单均 pair divide by this count and the 人均 pair divide by the summed
            // OrderCount, and each returns zero when its divisor is zero. For example, a total of
            // 600 over 4 records and 12 orders gives 150 and 50.
            decimal noTakeoutHdPersonCount = Convert.ToDecimal(result.ConsumptionRecords.Where(r => r.IsTakeOut == false).Count());
            //折后单均
            decimal singleDiscountAveragePrice = noTakeoutHdPersonCount == decimal.Zero ? decimal.Zero : diningTableTotal / noTakeoutHdPersonCount;
            //折前单均
            decimal singleAveragePrice = noTakeoutHdPersonCount == decimal.Zero ? decimal.Zero : deliveryTotal / noTakeoutHdPersonCount;

            //折后人均
            decimal capitaDiscountAveragePrice = noTakeoutOrderCount == decimal.Zero ? decimal.Zero : diningTableTotal / noTakeoutOrderCount;
            //折前人均
            decimal capitaAveragePrice = noTakeoutOrderCount == decimal.Zero ? decimal.Zero : deliveryTotal / noTakeoutOrderCount;
            //开台数量=已开台+剩余未开台
            var date = (handoverInfo.CloseHandoverTime.Date - handoverInfo.OpenHandoverTime.Date).Days + 1;
            // date counts the calendar days the handover touches, inclusive: opening at 22:00 and
            // closing at 02:00 the next day gives 2. The table count comes from the DataCache
            // singleton, and a count of zero is replaced with one so the rate divisions below
            // never divide by zero.
            decimal tableNumber = DataCache.Instance.Tables.Count;
            tableNumber = tableNumber == decimal.Zero ? decimal.One : tableNumber;
            //已开台就餐订单数量
            var tableOpenNumber = Convert.ToInt32(result.ConsumptionRecords.Where(r => r.IsTakeOut == false).Sum(k => k.SeatCount));
            // The summed SeatCount is divided by table-days and then scaled by
            // ConstHelper.Hundred. For example, 30 seats, 10 tables and 2 days give 30 / 20 = 1.5
            // before scaling. The Int32 numerator is promoted to decimal, so no integer division
            // happens.
            var tableOpenRate = tableNumber == decimal.Zero ? decimal.Zero : tableOpenNumber / (tableNumber * date) * ConstHelper.Hundred;
            // Zero or negative rates print as zero, and positive rates are rounded to two places
            // with ToFixed.
            tableOpenRate = tableOpenRate <= decimal.Zero ? decimal.Zero : tableOpenRate.ToFixed(2);

            //翻台率=（就餐订单数量-开台数量）/开台数量
            decimal heavyRate = tableNumber == decimal.Zero ? decimal.Zero : (noTakeoutHdPersonCount - tableNumber * date) / (tableNumber * date) * ConstHelper.Hundred;
            // The turnover rate compares the non-takeout record count with table-days. For
            // example, 25 records, 10 tables and 1 day give (25 - 10) / 10 = 1.5 before scaling,
            // while 10 or fewer records clamp to zero.
            heavyRate = heavyRate <= decimal.Zero ? decimal.Zero : heavyRate.ToFixed(2);

            // DeliveryRevenue and OutboundRevenue both sum PromoAmount, over non-takeout and
            // takeout records respectively, and not DealAmount.
            var operatingOverview = new OperatingIndicatorsPrintModel
            {
                AfterDiscountCapita = capitaDiscountAveragePrice.ToFixedStr(2),
                AfterDiscountSingleAverage = singleDiscountAveragePrice.ToFixedStr(2),
                OpeningRate = $"{tableOpenRate.ToFixedStr(2)}%",
                DineRevenue = diningTableTotal.ToFixedStr(2),
                PreDiscountCapita = capitaAveragePrice.ToFixedStr(2),
                PreDiscountSingleAverage = singleAveragePrice.ToFixedStr(2),
                TableTurnoverRate = $"{heavyRate.ToFixedStr(2)}%",
                DeliveryRevenue = result.ConsumptionRecords.Where(r => r.IsTakeOut == false).Sum(k => k.PromoAmount).ToFixedStr(2),
                OutboundRevenue = result.ConsumptionRecords.Where(r => r.IsTakeOut == true).Sum(k => k.PromoAmount).ToFixedStr(2)
            };

            var discountDetails = new List<HandoverPaymentGridPrintModel>();
            // Each promo type gives a heading row followed by one row per detail, taken from all
            // of its groups in group order. An empty type list gives a single placeholder row.
            if (businessDayPayData.BusinessData.BusinessPromo.PromoTypeList.Count == 0)
            {
                discountDetails.Add(new HandoverPaymentGridPrintModel { BusinessName = "~~无优惠数据" });
            }
            else
            {
                foreach (var promoTypeList in businessDayPayData.BusinessData.BusinessPromo.PromoTypeList)
                {
                    discountDetails.Add(new HandoverPaymentGridPrintModel { BusinessName = promoTypeList.PromoTypeName });
                    // A null GroupList is replaced in place on the source model before SelectMany
                    // flattens each group's DetailsList, so the input data is modified.
                    promoTypeList.GroupList ??= new List<HandoverBusinessPromoTypeGroup>();
                    foreach (var promoGroup in promoTypeList.GroupList.SelectMany(a => a.DetailsList))
                    {
                        discountDetails.Add(new HandoverPaymentGridPrintModel { PaymentName = promoGroup.PromoName, PaymentAmount = promoGroup.PromoAmount.DecimalToStr() });
                    }
                }
            }

            var bizException = new List<HandoverPaymentGridPrintModel>();
            // Null-conditional access and ?? make a missing BusinessData or exception list behave
            // like an empty one, which leads to the '~~无敏感数据' branch.
            var businessExceptions = businessDayPayData?.BusinessData?.BusinessExceptions ?? new List<HandoverBusinessException>();
            // The placeholder is used only when no exception type has any details. Inside the
            // loop, types with null or empty Details are skipped and get no heading.
            if (!businessExceptions.Exists(e => e.Details?.Count > 0))
            {
                bizException.Add(new HandoverPaymentGridPrintModel { BusinessName = "~~无敏感数据" });
            }
            else
            {
                foreach (var businessException in businessExceptions)
                {
                    if (businessException.Details?.Count > 0)
                    {
                        bizException.Add(new HandoverPaymentGridPrintModel { BusinessName = businessException.TypeName });
                        // A column-label row is printed under each exception heading, before that
                        // heading's detail rows.
                        bizException.Add(new HandoverPaymentGridPrintModel { PaymentName = "操作类型", PaymentQuantity = "操作数量", PaymentAmount = "金额" });
                        foreach (var detail in businessException.Details)
                        {
                            bizException.Add(new HandoverPaymentGridPrintModel
                            {
                                PaymentName = detail.ExceptionTypeName,
                                PaymentQuantity = detail.Count.DecimalToStr(),
                                PaymentAmount = detail.Amount.DecimalToStr()
                            });
                        }
                    }
                }
            }

            var revenueComposition = new List<HandoverPaymentGridPrintModel>();
            // Non-empty statistics get a column-label row first, then one row per order source
            // whose name comes from GetDescription on OrderSource.
            if (businessDayPayData.BusinessData.OrderSourceStatistics.Count == 0)
            {
                revenueComposition.Add(new HandoverPaymentGridPrintModel { PaymentName = ("~~无营业数据") });
            }
            else
            {
                revenueComposition.Add(new HandoverPaymentGridPrintModel { PaymentName = "订单来源", PaymentQuantity = "订单笔数", DinnerNumber = "就餐人数", PaymentAmount = "营业收入" });
                foreach (var businessOrder in businessDayPayData.BusinessData.OrderSourceStatistics)
                {
                    revenueComposition.Add(new HandoverPaymentGridPrintModel
                    {
                        PaymentName = businessOrder.OrderSource.GetDescription(),
                        PaymentQuantity = businessOrder.OrderCount.ToString(),
                        DinnerNumber = businessOrder.PeopleCount.ToString(),
                        PaymentAmount = businessOrder.IncomeAmount.DecimalToStr()
                    });
                }
            }

            var operatingDetails = new List<HandoverPaymentGridPrintModel>();
            var records = result.ConsumptionRecords;
            // These Where calls are deferred LINQ queries stored in instance fields, so they run
            // over records each time they are enumerated. Takeout records with DeliveryStatus 0 or
            // 10 go to delivery and selfTake; takeout records with any other status appear only in
            // package.
            dineIn = records.Where(r => r.IsTakeOut == false);
            package = records.Where(r => r.IsTakeOut == true);
            delivery = records.Where(r => r.IsTakeOut == true && r.DeliveryStatus == 0);
            selfTake = records.Where(r => r.IsTakeOut == true && r.DeliveryStatus == 10);

            // An empty record list gives the single '无营业数据' row. Otherwise three amount groups are
            // built from the selector methods.
            if (records.Count == 0)
            {
                operatingDetails.Add(new HandoverPaymentGridPrintModel
                {
                    BusinessName = "无营业数据"
                });
            }
            else
            {
                operatingDetails.AddRange(BuildConsumptionAmountRows("营业额", SelectTurnover));
                operatingDetails.AddRange(BuildConsumptionAmountRows("优惠金额", SelectDiscountAmount));
                operatingDetails.AddRange(BuildConsumptionAmountRows("营业收入", SelectRevenue));
            }

            var operatingIndicatorsDetails = new List<HandoverPaymentGridPrintModel>();
            if (records.Count == 0)
            {
                operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
                {
                    BusinessName = "无营业数据"
                });
            }
            else
            {
                // The four indicator groups come from selector methods. The opening and turnover
                // rates are not rebuilt per category; they reuse tableOpenRate and heavyRate under
                // one '堂食订单' row each.
                operatingIndicatorsDetails.AddRange(BuildConsumptionIndicatorRows("订单笔数", SelectOrderCount));
                operatingIndicatorsDetails.AddRange(BuildConsumptionIndicatorRows("就餐人数", SelectPeopleCount));
                operatingIndicatorsDetails.AddRange(BuildConsumptionIndicatorRows("折后单均", SelectAfterDiscountSingleAverage));
                operatingIndicatorsDetails.AddRange(BuildConsumptionIndicatorRows("折前单均", SelectPreDiscountSingleAverage));
                operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
                {
                    BusinessName = "开台率"
                });
                operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
                {
                    PaymentName = "堂食订单",
                    PaymentAmount = $"{tableOpenRate.ToFixedStr(2)}%"
                });
                operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
                {
                    BusinessName = "翻台率"
                });
                operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
                {
                    PaymentName = "堂食订单",
                    PaymentAmount = $"{heavyRate.ToFixedStr(2)}%"
                });
            }

            // HandoverType 1 prints as a per-person handover and any other value as a per-shift
            // handover. BusinessDate joins the distinct OrderSignDate values of local pay records
            // only, separated by commas. The closing operator is the current ServiceContext user,
            // and the cash totals are copied from handoverInfo unchanged.
            var printModel = new HandoverPrintModel
            {
                TicketName = "交班单",
                BaseInfo = new HandoverBasePrintModel
                {
                    CloseHandoverTime = handoverInfo.CloseHandoverTime.ToDateHHmmssString(),
                    CloseHandoverOperatorName = ServiceContext.Current.User.UserName,
                    HandoverType = ((int)handoverInfo.HandoverType == 1) ? "按人交班" : "按班次交班",
                    HandoverTime = $"{handoverInfo.OpenHandoverTime.ToDateHHmmssString()} - {handoverInfo.CloseHandoverTime.ToDateHHmmssString()}",
                    BusinessDate = result.LocalPayDatas.Select(a => a.OrderSignDate).Distinct().ToList().JoinString(","),
                    Remark = handoverInfo.Remark
                },
                ReceivedTotal = new HandoverReceivedTotalPrintModel
                {
                    TotalHandoverFee = handoverInfo.TotalHandoverFee.DecimalToStr(),
                    TotalOperatorFee = handoverInfo.TotalOperatorFee.DecimalToStr(),
                    TotalNotOperatorFee = handoverInfo.TotalNotOperatorFee.DecimalToStr()
                },
                PayableCash = new HandoverPayableCashPrintModel
                {
                    RealTurnInCashFee = handoverInfo.RealTurnInCashFee.DecimalToStr(),
                    ReserveFee = handoverInfo.ReserveFee.DecimalToStr(),
                    TotalTurnInCashFee = handoverInfo.TotalTurnInCashFee.DecimalToStr()
                },
                OperatorReceived = operatorReceived,
                NotIncludedPayment = notIncludedPayment,
                ShiftDetails = shiftDetails,
                AuthorizedDetails = authorizedDetails,
                NonCashierCollection = nonCashierCollection,
                OperatingOverview = new OperatingOverviewPrintModel
                {
                    DiscountAmount = businessDayPayData.BusinessData.Summary.PromoAmount.DecimalToStr(),
                    OperatingRevenue = businessDayPayData.BusinessData.Summary.IncomeAmount.DecimalToStr(),
                    Turnover = businessDayPayData.BusinessData.Summary.OriginAmount.DecimalToStr()
                },
                OperatingIndicators = operatingOverview,
                DiscountDetails = discountDetails,
                RevenueComposition = revenueComposition,
                SensitiveOperationStatistics = bizException,
                OperatingDetails = operatingDetails,
                OperatingIndicatorsDetails = operatingIndicatorsDetails
            };

            // The ticket is queued first as a Handover ticket, then BatchSaveRecord saves the
            // service's pending records through the same db client. An exception from either call
            // propagates to the caller.
            await _printService.AddTicketPrintTask(printModel, PrintTicketType.Handover, false, "", db);
            await _printService.BatchSaveRecord(db);
        }
    }
}
