/*
 * Builds the daily settlement ticket from a DaySettlementResultViewModel and queues it for
 * printing. PrintReport reads the pay, business, member, credit and dish data of the result and
 * turns each section into rows of print-model strings. It assigns every section to one
 * DailySettlementPrintModel and then hands that model to PrintService. Most list sections follow
 * one pattern: a header row of label strings when data exists, or a single placeholder row when it
 * does not. Some null lists are replaced by empty ones on the input model itself, so the caller's
 * object is changed as a side effect.
 */
using DALLALIN.RMS.Business.Infrastructure;
using SqlSugar;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Handover;

namespace DALLALIN.RMS.Business.Services.DaySettlement;
public partial class DaySettlementService : BaseService
{
    /// <summary>
    /// Every section is built into a local variable first and attached to printModel near the end,
    /// so the sections can be built in any order. The pay, business, member and credit sub-objects
    /// are dereferenced without null checks, so they must be set by the caller. Only some of the
    /// lists inside them get a fallback when they are null.
    /// </summary>
    private async Task PrintReport(DaySettlementResultViewModel daySettlement)
    {
        var printModel = new DailySettlementPrintModel();
        #region 组装数据

        // The ticket title is the current shop's name from ServiceContext, not a value carried by
        // the settlement result.
        printModel.TicketName = ServiceContext.Current.Shop.ShopName;
        // The total-collection block copies the six TotalPay amounts as formatted strings. The
        // same TotalPay amounts are read again later for the other-business overview.
        printModel.TotalCollection = new TotalCollectionPrintModel
        {
            BusinessCollection = daySettlement.PayData.TotalPay.BusinessAmount.DecimalToStr(),
            CreditRepaymentCollection = daySettlement.PayData.TotalPay.CreditRepaymentAmount.DecimalToStr(),
            DepositCollection = daySettlement.PayData.TotalPay.DepositAmount.DecimalToStr(),
            GiftCardCollection = daySettlement.PayData.TotalPay.GiftCardAmount.DecimalToStr(),
            MemberRechargeCollection = daySettlement.PayData.TotalPay.MemberAmount.DecimalToStr(),
            TotalCollection = daySettlement.PayData.TotalPay.TotalAmount.DecimalToStr(),
        };

        #region 收款金额
        List<HandoverPaymentGridPrintModel> totalReceipts = new List<HandoverPaymentGridPrintModel>();
        // Writing an empty list back onto the input lets the Count check below and the later code
        // treat a missing list the same as an empty one.
        daySettlement.PayData.PayRecordSummarys ??= new();
        if (daySettlement.PayData.PayRecordSummarys.Count == 0)
        {
            // When there are no pay records, the grid gets a single placeholder row and no header
            // row.
            totalReceipts.Add(new HandoverPaymentGridPrintModel { PaymentName = "~~无数据" });
        }
        else
        {
            // The header row reuses the data row model, with label text in the three columns. The
            // printed grid therefore always starts with this row whenever there is data.
            totalReceipts.Add(new HandoverPaymentGridPrintModel { PaymentName = "收款方式", PaymentQuantity = "收款笔数", PaymentAmount = "收款金额" });
            totalReceipts.AddRange(daySettlement.PayData.PayRecordSummarys.Select(x => new HandoverPaymentGridPrintModel
            {
                PaymentName = x.PayModeName,
                PaymentQuantity = x.PayCount.ToString(),
                PaymentAmount = x.TotalAmount.DecimalToStr(),
            }));
        }
        #endregion

        #region 不计入总收款
        // If ExcludePayRecordSummarys is null or empty, this list stays empty and no placeholder
        // is added. That differs from the other sections.
        List<HandoverPaymentGridPrintModel> N_totalReceipts = new List<HandoverPaymentGridPrintModel>();
        if (daySettlement.PayData.ExcludePayRecordSummarys?.Count > 0)
        {
            foreach (var item in daySettlement.PayData.ExcludePayRecordSummarys)
            {
                // The list length before this item's rows is remembered. The rows can then be
                // counted, and a business-name heading can be inserted in front of them
                // afterwards.
                var startIndex = N_totalReceipts.Count;
                // Each of the four payment kinds gets a row only when its income is non-zero.
                // Negative amounts still print. The amount column holds the amount followed by the
                // order count in parentheses.
                if (item.DepositPay.IncomeAmount != 0)
                {
                    N_totalReceipts.Add(new HandoverPaymentGridPrintModel
                    {
                        PaymentName = "订金抵扣(笔数)",
                        PaymentAmount = $"{item.DepositPay.IncomeAmount.DecimalToStr()}({item.DepositPay.OrderCount})"
                    });
                }
                if (item.MemberPay.IncomeAmount != 0)
                {
                    N_totalReceipts.Add(new HandoverPaymentGridPrintModel
                    {
                        PaymentName = "会员支付(笔数)",
                        PaymentAmount = $"{item.MemberPay.IncomeAmount.DecimalToStr()}({item.MemberPay.OrderCount})"
                    });
                }
                if (item.GiftCardPay.IncomeAmount != 0)
                {
                    N_totalReceipts.Add(new HandoverPaymentGridPrintModel
                    {
                        PaymentName = "礼品卡支付(笔数)",
                        PaymentAmount = $"{item.GiftCardPay.IncomeAmount.DecimalToStr()}({item.GiftCardPay.OrderCount})"
                    });
                }
                if (item.CreditPay.IncomeAmount != 0)
                {
                    N_totalReceipts.Add(new HandoverPaymentGridPrintModel
                    {
                        PaymentName = "挂账(笔数)",
                        PaymentAmount = $"{item.CreditPay.IncomeAmount.DecimalToStr()}({item.CreditPay.OrderCount})"
                    });
                }
                // This checks only the rows added for this item, and puts this item's business
                // name directly above them.
                if (N_totalReceipts.Count != startIndex)
                {
                    N_totalReceipts.Insert(startIndex, new HandoverPaymentGridPrintModel { BusinessName = item.BusinessType });
                }
                else if (N_totalReceipts.Count == 0)
                {
                    N_totalReceipts.Add(new HandoverPaymentGridPrintModel { BusinessName = "~~无数据" });
                }
            }
        }
        #endregion

        #region 各经营场景汇总
        List<HandoverPaymentGridPrintModel> businessSummary = new List<HandoverPaymentGridPrintModel>();

        // As with the pay records above, a null statistics list is replaced on the input model so
        // that the emptiness check is uniform.
        daySettlement.PayData.PaySceneStatistics ??= new();
        var paySceneStatistics = daySettlement.PayData.PaySceneStatistics;
        if (paySceneStatistics.Count == 0)
        {
            businessSummary.Add(new HandoverPaymentGridPrintModel { BusinessName = "~无数据" });
        }
        else
        {
            // The five scene groups print in this call order, not in the order of their PayScene
            // values. Moving a call changes where its block appears on the ticket.
            businessSummary.AddRange(Build(
                "营业收款",
                x => x.PayScene == 11));

            businessSummary.AddRange(Build(
                "会员收款",
                x => x.PayScene == 21));

            businessSummary.AddRange(Build(
                "礼品卡收款",
                x => x.PayScene == 23));

            businessSummary.AddRange(Build(
                "订金收款",
                x => x.PayScene == 22));

            businessSummary.AddRange(Build(
                "挂账还款收款",
                x => x.PayScene == 24));
        }
        #endregion

        #region 跨天冲正
        List<HandoverPaymentGridPrintModel> crossHeavenReversal = new List<HandoverPaymentGridPrintModel>();

        // A null cross-day list is normalised on the input model before its Count is read.
        daySettlement.PayData.CrossDayRepaymentViewModels ??= new();
        var crossDayRepayments = daySettlement.PayData.CrossDayRepaymentViewModels;
        if (crossDayRepayments.Count == 0)
        {
            crossHeavenReversal.Add(new HandoverPaymentGridPrintModel
            {
                BusinessName = "~~无数据",
            });
        }
        else
        {
            // The collection expression puts the header row first and then spreads one row per
            // cross-day record. Dates are printed as yyyy-MM-dd, and each row shows the original
            // business date, the order count and the difference amount.
            crossHeavenReversal.AddRange([
                new HandoverPaymentGridPrintModel{
                    PaymentTime="原单营业日",
                    PaymentQuantity="订单笔数",
                    PaymentAmount="差额"
                },
                ..crossDayRepayments.Select(x => new HandoverPaymentGridPrintModel
                {
                    PaymentTime = x.MemberBusinessDate.ToString("yyyy-MM-dd"),
                    PaymentQuantity = x.OrderCount.ToString(),
                    PaymentAmount = x.DiffAmount.DecimalToStr()
                })
                ]
            );
        }
        #endregion

        #region 储值调账
        List<StoredAdjustmentPrintModel> storedAdjustment = new List<StoredAdjustmentPrintModel>();
        // Unlike the lists above, the fallback here is only local. A null MemberBalanceChange on
        // the input model is left null.
        var memberBalanceChanges = daySettlement.PayData.MemberBalanceChange ?? new();
        if (memberBalanceChanges.Count == 0)
        {
            storedAdjustment.Add(new StoredAdjustmentPrintModel
            {
                AdjustmentType = "~~无数据"
            });
        }
        else
        {
            // Each adjustment row shows the type name, the order count and two amounts. The
            // header's column order (actual stored, then free stored) matches the fields set on
            // the data rows below.
            storedAdjustment.AddRange([
                new StoredAdjustmentPrintModel{
                    AdjustmentType="调账类型",
                    AdjustmentQuantity="调账笔数",
                    ActualStoreAmount="实储金额",
                    FreeStoreAmount="赠储金额"
                },
                ..memberBalanceChanges.Select(x => new StoredAdjustmentPrintModel
                {
                    AdjustmentType = x.Name,
                    AdjustmentQuantity = x.OrderCount.ToString(),
                    FreeStoreAmount = x.GiveAmount.DecimalToStr(),
                    ActualStoreAmount = x.SelfAmount.DecimalToStr()
                })
                ]
            );
        }
        #endregion

        #region 营业数据
        #region 收入情况
        // Ensures DataRecord exists on the input model so that OrderRecords and, later,
        // DishRecords can be read without a null check on DataRecord.
        daySettlement.DataRecord ??= new();

        // Where plus ToList produces a new list, so later filters work on a copy. A null
        // OrderRecords falls back to an empty list, which makes every order-based section below
        // print its placeholder.
        var orderRecords = daySettlement.DataRecord.OrderRecords?.Where(_ => true)?.ToList() ?? new();

        var dineIn = orderRecords.Where(x => x.BusinessType == (int)OrderBusinessType.DineIn);
        var package = orderRecords.Where(x => x.BusinessType == (int)OrderBusinessType.Package);
        var delivery = orderRecords.Where(x => x.BusinessType == (int)OrderBusinessType.Delivery);
        var selfTake = orderRecords.Where(x => x.BusinessType == (int)OrderBusinessType.TakeOut);


        List<HandoverPaymentGridPrintModel> operatingDetails = new List<HandoverPaymentGridPrintModel>();

        // The same order-record emptiness test gates this section and the indicator details
        // further down, so both show placeholders together.
        if (orderRecords.Count == 0)
        {
            operatingDetails.Add(new HandoverPaymentGridPrintModel
            {
                BusinessName = "~~无数据"
            });
        }
        else
        {
            // Each Build call appends one block labelled by the first argument. The lambda picks
            // which order amount the block is built from.
            operatingDetails.AddRange(Build(
                "营业额",
                x => x.OriginAmount
            ));

            operatingDetails.AddRange(Build(
                "优惠金额",
                x => x.PromoAmount
            ));

            operatingDetails.AddRange(Build(
                "营业收入",
                x => x.IncomeAmount
            ));
        }
        #endregion

        #region 营业指标
        // The dine-in metrics below are all taken from this one filtered sequence. Each Sum or
        // Count enumerates it again over the copied list.
        var dineOrders = orderRecords.Where(x => x.BusinessType == (int)OrderBusinessType.DineIn);
        decimal dineOrderTotalAmount = dineOrders.Sum(x => x.OriginAmount);
        decimal dineOrderTotalIncomeAmount = dineOrders.Sum(x => x.IncomeAmount);
        decimal dineOrderTotalPeopleCount = dineOrders.Sum(x => x.PeopleCount);
        decimal dineOrderTotalCount = dineOrders.Count();

        // Per-order averages divide by the dine-in order count and fall back to 0 when there are
        // no dine-in orders, so no division by zero occurs. Example: 1,200 original amount over 8
        // orders gives 150.
        decimal dineOrderSingleAverage = dineOrderTotalCount == 0 ? 0 : dineOrderTotalAmount / dineOrderTotalCount;
        decimal dineOrderSingleAverageIncome = dineOrderTotalCount == 0 ? 0 : dineOrderTotalIncomeAmount / dineOrderTotalCount;


        // Per-person averages divide by the summed PeopleCount and also fall back to 0 when it is
        // zero. Example: 1,200 over 30 people gives 40.
        decimal dineOrderCapita = dineOrderTotalPeopleCount == 0 ? 0 : dineOrderTotalAmount / dineOrderTotalPeopleCount;
        decimal dineOrderCapitaIncome = dineOrderTotalPeopleCount == 0 ? 0 : dineOrderTotalIncomeAmount / dineOrderTotalPeopleCount;

        // The day span is inclusive and uses dates only. Begin and end on the same date give 1,
        // and the 1st to the 3rd gives 3.
        var days = (daySettlement.EndTime.Date - daySettlement.BeginTime.Date).Days + 1;

        var tables = (decimal)DataCache.Instance.Tables.Count;
        // When the table cache is empty, the table count is forced to 1, so every divisor below is
        // at least days.
        tables = tables == 0 ? 1 : tables;

        var dineOrderPeopleCount = dineOrders.Sum(x => x.PeopleCount);
        // The opening rate is dine-in people per table-day, as a percentage. Example: 30 people,
        // 10 tables and 2 days give 30 / 20 * 100 = 150. Zero or negative results print as 0, and
        // other values are rounded to two places.
        decimal openingrate = tables == 0 ? 0 : (dineOrderPeopleCount / (tables * days)) * 100;
        openingrate = openingrate <= 0 ? 0 : openingrate.ToFixed(2);

        // The turnover rate counts only orders beyond one per table-day. Example: 25 dine-in
        // orders, 10 tables and 1 day give (25 - 10) / 10 * 100 = 150. With 8 orders the result is
        // negative and is clamped to 0.
        decimal turnoverrate = tables == 0 ? 0 : ((dineOrderTotalCount - tables * days) / (tables * days)) * 100;
        turnoverrate = turnoverrate <= 0 ? 0 : turnoverrate.ToFixed(2);

        OperatingIndicatorsPrintModel operatingIndicators = new OperatingIndicatorsPrintModel
        {
            DineRevenue = dineOrderTotalAmount.ToFixedStr(2),
            DeliveryRevenue = orderRecords.Where(x => x.BusinessType == (int)OrderBusinessType.TakeOut).Sum(x => x.OriginAmount).ToFixedStr(2),
            OutboundRevenue = orderRecords.Where(x => x.BusinessType == (int)OrderBusinessType.Delivery).Sum(x => x.OriginAmount).ToFixedStr(2),
            PreDiscountSingleAverage = dineOrderSingleAverage.ToFixedStr(2),
            PreDiscountCapita = dineOrderCapita.ToFixedStr(2),
            AfterDiscountSingleAverage = dineOrderSingleAverageIncome.ToFixedStr(2),
            AfterDiscountCapita = dineOrderCapitaIncome.ToFixedStr(2),
            OpeningRate = $"{openingrate.ToFixedStr(2)}%",
            TableTurnoverRate = $"{turnoverrate.ToFixedStr(2)}%",
        };
        #endregion

        #region 优惠明细
        List<HandoverPaymentGridPrintModel> discountDetails = new List<HandoverPaymentGridPrintModel>();
        // PromoTypeList is read directly, so BusinessData.BusinessPromo and its list must not be
        // null here.
        if (daySettlement.BusinessData.BusinessPromo.PromoTypeList.Count == 0)
        {
            discountDetails.Add(new HandoverPaymentGridPrintModel
            {
                BusinessName = "~~无数据"
            });
        }
        else
        {
            foreach (var item in daySettlement.BusinessData.BusinessPromo.PromoTypeList)
            {
                discountDetails.Add(new HandoverPaymentGridPrintModel
                {
                    BusinessName = item.PromoTypeName,
                });
                // A null GroupList is replaced on the input item. The SelectMany then flattens the
                // detail rows of every group into one run under the promo type's heading row.
                item.GroupList ??= new();
                foreach (var groupItem in item.GroupList.SelectMany(g => g.DetailList))
                {
                    discountDetails.Add(new HandoverPaymentGridPrintModel
                    {
                        PaymentName = groupItem.PromoName,
                        PaymentAmount = groupItem.PromoAmount.DecimalToStr(),
                    });
                }
            }
        }
        #endregion

        #region 营业指标明细

        List<HandoverPaymentGridPrintModel> operatingIndicatorsDetails = new List<HandoverPaymentGridPrintModel>();

        if (orderRecords.Count == 0)
        {
            operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
            {
                BusinessName = "~~无数据"
            });
        }
        else
        {
            // The blocks use BuildA rather than Build. Each label is paired with the order field
            // its lambda selects. The rate blocks that follow are built inline from the values
            // computed above.
            operatingIndicatorsDetails.AddRange(BuildA(
                "订单笔数",
                x => x.OriginAmount
            ));

            operatingIndicatorsDetails.AddRange(BuildA(
                "就餐人数",
                x => x.PeopleCount
            ));

            operatingIndicatorsDetails.AddRange(BuildA(
                "折后单均",
                x => x.IncomeAmount
            ));

            operatingIndicatorsDetails.AddRange(BuildA(
                "折前单均",
                x => x.OriginAmount
            ));

            operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
            {
                BusinessName = "开台率"
            });
            // The rate goes in the quantity column and is formatted with the same two-decimal
            // helper as the indicator model, with a percent sign added.
            operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
            {
                PaymentName = "堂食订单",
                PaymentQuantity = $"{DecimalExtend.ToFixedStr(openingrate, 2)}%"
            });
            operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
            {
                BusinessName = "翻台率"
            });
            operatingIndicatorsDetails.Add(new HandoverPaymentGridPrintModel
            {
                PaymentName = "堂食订单",
                PaymentQuantity = $"{DecimalExtend.ToFixedStr(turnoverrate, 2)}%"
            });
        }
        #endregion

        #region 收款组成
        List<HandoverPaymentGridPrintModel> revenueComposition = new List<HandoverPaymentGridPrintModel>();

        // OrderSourceStatistics is read without a null fallback. Each data row shows the source
        // enum's description, the order count, the people count and the income.
        if (daySettlement.BusinessData.OrderSourceStatistics.Count == 0)
        {
            revenueComposition.Add(new HandoverPaymentGridPrintModel
            {
                PaymentName = "~~无数据"
            });
        }
        else
        {
            revenueComposition.Add(new HandoverPaymentGridPrintModel
            {
                PaymentName = "订单来源",
                PaymentQuantity = "订单笔数",
                DinnerNumber = "就餐人数",
                PaymentAmount = "营业收入"
            });
            foreach (var item in daySettlement.BusinessData.OrderSourceStatistics)
            {
                revenueComposition.Add(new HandoverPaymentGridPrintModel
                {
                    PaymentName = item.OrderSource.GetDescription(),
                    PaymentQuantity = item.OrderCount.ToString(),
                    DinnerNumber = item.PeopleCount.ToString(),
                    PaymentAmount = item.IncomeAmount.DecimalToStr()
                });
            }
        }
        #endregion

        #region 敏感操作统计
        List<HandoverPaymentGridPrintModel> sensitiveOperationStatistics = new List<HandoverPaymentGridPrintModel>();

        List<DaySettlementBusinessException> businessExceptions =
                daySettlement?.BusinessData?.BusinessExceptions ?? [];
        // The placeholder is printed when no exception type has any detail rows, including when
        // the list is empty or null. Types with empty or null details are also skipped inside the
        // loop below.
        if (!businessExceptions.Exists(x => x.Details?.Count > 0))
        {
            sensitiveOperationStatistics.Add(new HandoverPaymentGridPrintModel
            {
                BusinessName = "~~无敏感数据"
            });
        }
        else
        {
            foreach (var item in businessExceptions)
            {
                if (item.Details?.Count > 0)
                {
                    // Each type with details gets its own heading row and header row before its
                    // detail rows, so the header repeats once per type.
                    sensitiveOperationStatistics.Add(new HandoverPaymentGridPrintModel
                    {
                        BusinessName = item.TypeName
                    });

                    sensitiveOperationStatistics.Add(new HandoverPaymentGridPrintModel
                    {
                        PaymentName = "操作类型",
                        PaymentQuantity = "操作数量",
                        PaymentAmount = "金额"
                    });

                    foreach (var detail in item.Details)
                    {
                        sensitiveOperationStatistics.Add(new HandoverPaymentGridPrintModel
                        {
                            PaymentName = detail.ExceptionTypeName,
                            PaymentQuantity = detail.Count.DecimalToStr(),
                            PaymentAmount = detail.Amount.DecimalToStr()
                        });
                    }
                }
            }
        }
        #endregion

        // The overview's three values come from BusinessData.Summary, not from the order records.
        // They can therefore show data even when the order sections print placeholders.
        var operatingOverview = new OperatingOverviewPrintModel
        {
            Turnover = daySettlement.BusinessData.Summary.OriginAmount.DecimalToStr(),
            OperatingRevenue = daySettlement.BusinessData.Summary.IncomeAmount.DecimalToStr(),
            DiscountAmount = daySettlement.BusinessData.Summary.PromoAmount.DecimalToStr()
        };
        #endregion

        #region 其他业务收款概览
        OtherBusinessRevenueOverviewPrintModel otherBusinessRevenueOverview = new OtherBusinessRevenueOverviewPrintModel
        {
            MemberRechargeAmount = daySettlement.PayData.TotalPay.MemberAmount.DecimalToStr(),
            GiftCardAmount = daySettlement.PayData.TotalPay.GiftCardAmount.DecimalToStr(),
            DepositAmount = daySettlement.PayData.TotalPay.DepositAmount.DecimalToStr(),
            CreditRepaymentAmount = daySettlement.PayData.TotalPay.CreditRepaymentAmount.DecimalToStr()
        };

        // Recharge figures come from MemberData and repayment figures from
        // CreditData.CreditSummaryData. Both objects are dereferenced without null checks.
        OtherBusinessRevenueDetailPrintModel otherRevenue = new OtherBusinessRevenueDetailPrintModel
        {
            ActualStoreAmount = daySettlement.MemberData.MemberRecharge.SelfAmount.DecimalToStr(),
            FreeStoreAmount = daySettlement.MemberData.MemberRecharge.GiveAmount.DecimalToStr(),
            MemeberRechargePaymentDiscountAmount = daySettlement.MemberData.MemberRecharge.PromoAmount.DecimalToStr(),
            CreditRepaymentAmount = daySettlement.CreditData.CreditSummaryData.CreditRepaymentAmount.DecimalToStr(),
            CreditPaymentDiscountAmount = daySettlement.CreditData.CreditSummaryData.PayPromoAmount.DecimalToStr(),
            CreditDiscountAmount = daySettlement.CreditData.CreditSummaryData.DiscountAmount.DecimalToStr()
        };
        #endregion

        // With no dish records, the sums below are zero and every dish table falls back to its
        // placeholder row.
        var dishs = daySettlement.DataRecord.DishRecords ?? [];
        // SalesAmount and SalesRevenue repeat the Summary values used in the operating overview.
        // The food, discount and service-fee sums cover every dish record, including returned and
        // gifted ones.
        SalesOverviewPrintModel salesOverview = new SalesOverviewPrintModel
        {
            SalesAmount = daySettlement.BusinessData.Summary.OriginAmount.DecimalToStr(),
            FoodRevenue = dishs.Sum(x => x.OriginAmount).DecimalToStr(),
            DiscountAmount = dishs.Sum(x => x.PromoAmount).DecimalToStr(),
            ServiceFeeRevenue = dishs.Sum(x => x.ServiceFeeAmount).DecimalToStr(),
            SalesRevenue = daySettlement.BusinessData.Summary.IncomeAmount.DecimalToStr()
        };

        #region 销售统计
        List<DailySettlementDishGridPrintModel> secondTypeStatistics = new List<DailySettlementDishGridPrintModel>();
        // Returned and gifted dishes are excluded, and the rest are grouped by CategoryName. Each
        // group sums its quantity, original amount and income. The header is inserted at index 0
        // only after the grouping has produced at least one row.
        secondTypeStatistics.AddRange(dishs.Where(x => !x.IsReturn && !x.IsGive)
            .GroupBy(x => x.CategoryName)
            .Select(x => new DailySettlementDishGridPrintModel
            {
                DishTypeName = x.Key,
                SaleQuantity = x.Sum(x2 => x2.SaleNum).ToString(),
                SaleAmount = x.Sum(x2 => x2.OriginAmount).DecimalToStr(),
                SaleRevenue = x.Sum(x2 => x2.IncomeAmount).DecimalToStr()
            }).ToList());
        if (secondTypeStatistics.Count > 0)
        {
            secondTypeStatistics.Insert(0, new DailySettlementDishGridPrintModel
            {
                DishTypeName = "分类名称",
                SaleQuantity = "销售数量",
                SaleAmount = "销售金额",
                SaleRevenue = "销售收入"
            });
        }
        else
        {
            secondTypeStatistics.Add(new DailySettlementDishGridPrintModel
            {
                DishTypeName = "~~无数据",
            });
        }

        List<DailySettlementDishGridPrintModel> firstTypeStatistics = new List<DailySettlementDishGridPrintModel>();
        // This table is built the same way as the one above, but grouped by CategoryName2.
        firstTypeStatistics.AddRange(dishs.Where(x => !x.IsReturn && !x.IsGive)
            .GroupBy(x => x.CategoryName2)
            .Select(x => new DailySettlementDishGridPrintModel
            {
                DishTypeName = x.Key,
                SaleQuantity = x.Sum(x2 => x2.SaleNum).ToString(),
                SaleAmount = x.Sum(x2 => x2.OriginAmount).DecimalToStr(),
                SaleRevenue = x.Sum(x2 => x2.IncomeAmount).DecimalToStr()
            }).ToList());
        if (firstTypeStatistics.Count > 0)
        {
            firstTypeStatistics.Insert(0, new DailySettlementDishGridPrintModel
            {
                DishTypeName = "分类名称",
                SaleQuantity = "销售数量",
                SaleAmount = "销售金额",
                SaleRevenue = "销售收入"
            });
        }
        else
        {
            firstTypeStatistics.Add(new DailySettlementDishGridPrintModel
            {
                DishTypeName = "~~无数据",
            });
        }

        List<DailySettlementDishGridPrintModel> dishNameStatistics = new List<DailySettlementDishGridPrintModel>();

        // The per-dish table groups by DishName, so different dishes that share a name are merged
        // into one row.
        dishNameStatistics.AddRange(dishs.Where(x => !x.IsReturn && !x.IsGive)
            .GroupBy(x => x.DishName)
            .Select(x => new DailySettlementDishGridPrintModel
            {
                DishName = x.Key,
                SaleQuantity = x.Sum(x2 => x2.SaleNum).ToString(),
                SaleAmount = x.Sum(x2 => x2.OriginAmount).DecimalToStr(),
                SaleRevenue = x.Sum(x2 => x2.IncomeAmount).DecimalToStr()
            }).ToList());
        if (dishNameStatistics.Count > 0)
        {
            dishNameStatistics.Insert(0, new DailySettlementDishGridPrintModel
            {
                DishName = "菜品名称",
                SaleQuantity = "销售数量",
                SaleAmount = "销售金额",
                SaleRevenue = "销售收入"
            });
        }
        else
        {
            dishNameStatistics.Add(new DailySettlementDishGridPrintModel
            {
                DishName = "~~无数据",
            });
        }

        List<DailySettlementDishGridPrintModel> departmentStatistics = new List<DailySettlementDishGridPrintModel>();

        departmentStatistics.AddRange(dishs.Where(x => !x.IsReturn && !x.IsGive)
            .GroupBy(x => x.DepartmentName)
            .Select(x => new DailySettlementDishGridPrintModel
            {
                DepartmentName = x.Key,
                SaleQuantity = x.Sum(x2 => x2.SaleNum).ToString(),
                SaleAmount = x.Sum(x2 => x2.OriginAmount).DecimalToStr(),
                SaleRevenue = x.Sum(x2 => x2.IncomeAmount).DecimalToStr()
            }).ToList());
        if (departmentStatistics.Count > 0)
        {
            departmentStatistics.Insert(0, new DailySettlementDishGridPrintModel
            {
                DepartmentName = "部门名称",
                SaleQuantity = "销售数量",
                SaleAmount = "销售金额",
                SaleRevenue = "销售收入"
            });
        }
        else
        {
            departmentStatistics.Add(new DailySettlementDishGridPrintModel
            {
                DepartmentName = "~~无数据",
            });
        }

        List<DailySettlementDishGridPrintModel> unitStatistics = new List<DailySettlementDishGridPrintModel>();

        // Groups by UnitSpecName and writes the key into the SpecName column.
        unitStatistics.AddRange(dishs.Where(x => !x.IsReturn && !x.IsGive)
            .GroupBy(x => x.UnitSpecName)
            .Select(x => new DailySettlementDishGridPrintModel
            {
                SpecName = x.Key,
                SaleQuantity = x.Sum(x2 => x2.SaleNum).ToString(),
                SaleAmount = x.Sum(x2 => x2.OriginAmount).DecimalToStr(),
                SaleRevenue = x.Sum(x2 => x2.IncomeAmount).DecimalToStr()
            }).ToList());
        if (unitStatistics.Count > 0)
        {
            unitStatistics.Insert(0, new DailySettlementDishGridPrintModel
            {
                SpecName = "规格名称",
                SaleQuantity = "销售数量",
                SaleAmount = "销售金额",
                SaleRevenue = "销售收入"
            });
        }
        else
        {
            unitStatistics.Add(new DailySettlementDishGridPrintModel
            {
                SpecName = "~~无数据",
            });
        }
        // 退菜统计
        List<DailySettlementDishGridPrintModel> dishReturnStatistics = new List<DailySettlementDishGridPrintModel>();

        // The return table filters only on IsReturn, so a record flagged as both returned and
        // gifted appears here and in the gift table. Income is not summed for these rows.
        dishReturnStatistics.AddRange(dishs.Where(x => x.IsReturn)
            .GroupBy(x => x.DishName)
            .Select(x => new DailySettlementDishGridPrintModel
            {
                DishName = x.Key,
                SaleQuantity = x.Sum(x2 => x2.SaleNum).ToString(),
                SaleAmount = x.Sum(x2 => x2.OriginAmount).DecimalToStr()
            }).ToList());
        if (dishReturnStatistics.Count > 0)
        {
            dishReturnStatistics.Insert(0, new DailySettlementDishGridPrintModel
            {
                DishName = "菜品名称",
                SaleQuantity = "退菜数量",
                SaleAmount = "退菜金额",
            });
        }
        else
        {
            dishReturnStatistics.Add(new DailySettlementDishGridPrintModel
            {
                DishName = "~~无退菜",
            });
        }
        // 赠菜统计
        List<DailySettlementDishGridPrintModel> dishGiftStatistics = new List<DailySettlementDishGridPrintModel>();

        // The gift table filters only on IsGive. It carries quantity and original amount, with the
        // same header-or-placeholder rule as the return table.
        dishGiftStatistics.AddRange(dishs.Where(x => x.IsGive)
            .GroupBy(x => x.DishName)
            .Select(x => new DailySettlementDishGridPrintModel
            {
                DishName = x.Key,
                SaleQuantity = x.Sum(x2 => x2.SaleNum).ToString(),
                SaleAmount = x.Sum(x2 => x2.OriginAmount).DecimalToStr()
            }).ToList());
        if (dishGiftStatistics.Count > 0)
        {
            dishGiftStatistics.Insert(0, new DailySettlementDishGridPrintModel
            {
                DishName = "菜品名称",
                SaleQuantity = "赠菜数量",
                SaleAmount = "赠菜金额",
            });
        }
        else
        {
            dishGiftStatistics.Add(new DailySettlementDishGridPrintModel
            {
                DishName = "~~无赠菜",
            });
        }
        #endregion
        // The mode label is the business-date text only when the mode equals
        // DaySettlementMode.BusinessDate. Any other value prints the natural-day text.
        printModel.BaseInfo = new DailySettlementBasePrintModel
        {
            BusinessDate = daySettlement.BusinessDate.ToString("yyyy-MM-dd"),
            DailySettlementTime = daySettlement.DaySettlementTime.ToDateHHmmssString(),
            DaySettlementMode = daySettlement.DaySettlementMode == (int)DaySettlementMode.BusinessDate ? "按营业日期" : "按自然日",
            StatPeriod = daySettlement.BeginTime.ToDateHHmmssString() + " - " + daySettlement.EndTime.ToDateHHmmssString(),
            OperatorName = daySettlement.OperatorName,
        };
        // These assignments are the only point where the built sections reach printModel. A
        // section that is built but not assigned here is not printed.
        printModel.TotalReceipts = totalReceipts;
        printModel.NotInTotalReceipts = N_totalReceipts;
        printModel.PaymentDetails = businessSummary;
        printModel.CrossHeavenReversal = crossHeavenReversal;
        printModel.StoredAdjustment = storedAdjustment;
        printModel.OperatingOverview = operatingOverview;
        printModel.OperatingDetails = operatingDetails;
        printModel.OperatingIndicators = operatingIndicators;
        printModel.DiscountDetails = discountDetails;
        printModel.OperatingIndicatorsDetails = operatingIndicatorsDetails;
        printModel.RevenueComposition = revenueComposition;
        printModel.SensitiveOperationStatistics = sensitiveOperationStatistics;
        printModel.OtherBusinessRevenueOverview = otherBusinessRevenueOverview;
        printModel.SalesOverview = salesOverview;
        printModel.SecondTypeStatistics = secondTypeStatistics;
        printModel.FirstTypeStatistics = firstTypeStatistics;
        printModel.DishNameStatistics = dishNameStatistics;
        printModel.DepartmentStatistics = departmentStatistics;
        printModel.UnitStatistics = unitStatistics;
        printModel.DishReturnStatistics = dishReturnStatistics;
        printModel.DishGiftStatistics = dishGiftStatistics;
        #endregion

        #region 打印
        // The ticket is first queued as a DailySettlement print task, and BatchSaveRecord is
        // called only after that queueing has completed.
        var printService = new PrintService();
        await printService.AddTicketPrintTask(
            printModel,
            PrintTicketType.DailySettlement
        );
        await printService.BatchSaveRecord();
        #endregion
    }
}
