/*
 * Builds and sends the day-settlement printout, and reads back saved settlement records. Print
 * loads the current settlement totals from StatisticalManager and picks a print DTO depending on
 * whether the network printer answers. It then fills that DTO with a sales summary grid and
 * several label/value row lists made by the three static Build* helpers, and passes it to
 * OrderPrintManage. The helpers only read the settlement result passed by ref.
 * GetDaySettlementRecord and ReDaySettlement are thin wrappers over a SqlSugar query and
 * StatisticalManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Services;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using SqlSugar;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Handover;

namespace DALLALIN.RMS.Business.Services.DaySettlement
{
    /// <summary>
    /// 日结统计
    /// </summary>
    public partial class DaySettlementService : BaseService
    {
        /// <summary>
        /// 获取日结统计记录
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public async Task<List<DaySettlementRecordViewModel>> GetDaySettlementRecord(DateTime beginDate, DateTime endDate)
        {
            // Both date bounds are inclusive and rows flagged IsHasDel are skipped. The projection
            // runs inside the SQL query, where SqlFunc.IsNullOrEmpty turns a null or empty remark
            // into an empty string, so callers never get null there. The row's UserName is
            // returned as CreatedName.
            return await DbContext.Db.Queryable<DALLALIN.RMS.BusinessLogicCommon.ModelDB.EOrder.DaySettlementRecordDB>()
                .Where((p) => p.Created >= beginDate && p.IsHasDel == false && p.Created <= endDate).Select((p) => new DaySettlementRecordViewModel
                {
                    OrderDateEND = p.OrderDateEND,
                    OrderDateBEGIN = p.OrderDateBEGIN,
                    BeginTime = p.BeginTime,
                    EndTime = p.EndTime,

                    NetTotal = p.NetTotal,
                    OrderTotal = p.OrderTotal,
                    ActualTotal = p.ActualTotal,
                    ActualAverage = p.ActualAverage,
                    Created = p.Created,
                    SettlementNumber = p.SettlementNumber,
                    CreatedName = p.UserName,
                    Remark = SqlFunc.IsNullOrEmpty(p.Remark) == true ? "" : p.Remark
                }).ToListAsync();
        }

        /// <summary>
        /// 日结重新打印
        /// </summary>
        /// <returns></returns>
        public async Task ReDaySettlement(DateTime orderTime,bool isNetOk,SqlSugarClient db = null)
        {
            // Uses the caller's client when one is given, so the reprint runs on that client;
            // otherwise it falls back to the shared DbContext.Db.
            await new StatisticalManager(db ?? DbContext.Db).ReDaySettlement(orderTime,isNetOk);
        }

        /// <summary>
        /// 日结打印
        /// </summary>
        /// <returns></returns>
        public async Task Print(DaySettlementResultViewModel daySettlement)
        {
            // Every printed figure comes from this freshly loaded result, not from the
            // daySettlement argument. The argument only supplies the print DTO when the network
            // printer is reachable.
            DaySettlementResultViewModel daySettlementR = await new StatisticalManager(DbContext.Db).GetDaySettlement();
            // Nothing is printed and no error is raised when there is no settlement, no detail
            // rows or no order record. Later code dereferences orderRecord and dataList without
            // checking them again.
            if (daySettlementR == null || daySettlementR.dataList == null || daySettlementR.dataList.Count == 0 || daySettlementR.orderRecord == null)
            {
                return;
            }

            bool isNetOk = false;
            // The outcome of the printer check only decides which DTO source is used below.
            if (NetPrintHelper.CheckAndTryConnectPrinter())
            {
                isNetOk = true;
            }

            // 数据加载
            RMS_NetSettlement outModel = new RMS_NetSettlement();
            PrintDto dto = null;
            // With a reachable network printer the caller's DTO is used; otherwise the one stored
            // in the freshly loaded result is used. In both cases a missing DTO becomes a new
            // PrintDto rather than null.
            if (isNetOk)
            {
                dto = daySettlement?.daySettlementViewModel?.handoverFundPrintDto ?? new PrintDto();
            }
            else
            {
                dto = daySettlementR?.daySettlementViewModel?.handoverFundPrintDto ?? new PrintDto();
            }

            #region 设置销售统计相关信息

            // Two rows of three cells hold order counts per business type, with the last cell
            // being orderRecord's totalCount, e.g. dine-in 5, takeaway 3, delivery 1 / self-pickup
            // 0, other 1, total 10.
            HandoverFundPrintGridModel orderSummaryGrid = new HandoverFundPrintGridModel();
            orderSummaryGrid.AddLine(new HandoverFundPrintGridModel() { TableGridItemList = new List<HandoverFundModel>()
                    {
                        new HandoverFundModel(){ ItemLabel = "堂食", ItemValue = daySettlementR.orderRecord.dineInCount.ToString() },
                        new HandoverFundModel(){ ItemLabel = "带走", ItemValue = daySettlementR.orderRecord.packageCount.ToString() },
                        new HandoverFundModel(){ ItemLabel = "外送", ItemValue = daySettlementR.orderRecord.deliveryCount.ToString() }
                    }
            });
            orderSummaryGrid.AddLine(new HandoverFundPrintGridModel() { TableGridItemList = new List<HandoverFundModel>()
                    {
                        new HandoverFundModel(){ ItemLabel = "自提", ItemValue = daySettlementR.orderRecord.selfTakeCount.ToString() },
                        new HandoverFundModel(){ ItemLabel = "其他", ItemValue = daySettlementR.orderRecord.otherCount.ToString() },
                        new HandoverFundModel(){ ItemLabel = "合计", ItemValue = daySettlementR.orderRecord.totalCount.ToString() }
                    }
            });
            // The grid goes onto outModel.printGridContentSummary only when printPayment is set,
            // but it is always passed as PaymentSummary in the data block built below.
            if (dto.printPayment)
            {
                dto.outModel.printGridContentSummary = orderSummaryGrid;
            }
            #endregion

            // Payment counts per scene are first matched on the businessCategory code. A scene
            // with no matches adds no rows, so the combined list is empty only when all four
            // scenes are empty.
            List<HandoverPaymentGridPrintModel> paySceneStatisticsList = BuildPaySceneStatistics("堂食", (x) => x.businessCategory == "dineIn", ref daySettlementR);
            paySceneStatisticsList.AddRange(BuildPaySceneStatistics("外带", (x) => x.businessCategory == "package", ref daySettlementR));
            paySceneStatisticsList.AddRange(BuildPaySceneStatistics("外送", (x) => x.businessCategory == "delivery", ref daySettlementR));
            paySceneStatisticsList.AddRange(BuildPaySceneStatistics("自提", (x) => x.businessCategory == "selfTake", ref daySettlementR));
            // Second attempt, used when no record matched a code: match the display name
            // businessCategoryName instead.
            if (paySceneStatisticsList == null || paySceneStatisticsList.Count == 0)
            {
                paySceneStatisticsList = BuildPaySceneStatistics("堂食", (x) => x.businessCategoryName == "堂食", ref daySettlementR);
                paySceneStatisticsList.AddRange(BuildPaySceneStatistics("外带", (x) => x.businessCategoryName == "外带", ref daySettlementR));
                paySceneStatisticsList.AddRange(BuildPaySceneStatistics("外送", (x) => x.businessCategoryName == "外送", ref daySettlementR));
                paySceneStatisticsList.AddRange(BuildPaySceneStatistics("自提", (x) => x.businessCategoryName == "自提", ref daySettlementR));
            }
            // Last attempt matches the scene names against payTypeName; if this also finds
            // nothing, the list stays empty and is printed that way.
            if (paySceneStatisticsList == null || paySceneStatisticsList.Count == 0)
            {
                paySceneStatisticsList = BuildPaySceneStatistics("堂食", (x) => x.payTypeName == "堂食", ref daySettlementR);
                paySceneStatisticsList.AddRange(BuildPaySceneStatistics("外带", (x) => x.payTypeName == "外带", ref daySettlementR));
                paySceneStatisticsList.AddRange(BuildPaySceneStatistics("外送", (x) => x.payTypeName == "外送", ref daySettlementR));
                paySceneStatisticsList.AddRange(BuildPaySceneStatistics("自提", (x) => x.payTypeName == "自提", ref daySettlementR));
            }
            // The sales amount is the larger of the paid, non-refunded sum and the real amount
            // total. When the paid sum is positive, the receivable discount is first taken off it.
            // Example: 500 paid, 50 discount and a 420 real total give Max(450, 420) = 450. With 0
            // paid, the result is Max(0, real total).
            decimal decSellingPriceAmount = Math.Max((daySettlementR.decPayNoNotRefundSum > 0) ? daySettlementR.decPayNoNotRefundSum - daySettlementR.orderReceiveDisAmount : daySettlementR.decPayNoNotRefundSum, daySettlementR.decRealAmountTotal);
            // These are per-order averages for each business type: the after-discount average uses
            // orderRealAmount and the before-discount average uses orderReceive. The label strings
            // themselves select the averaging branch in BuildOrderQuantityStatistics.
            List<HandoverPaymentGridPrintModel> averageSellList = BuildOrderQuantityStatistics("折后单均", (x) => x.orderRealAmount, ref daySettlementR);
            List<HandoverPaymentGridPrintModel> averagePiceList = BuildOrderQuantityStatistics("折前单均", (x) => x.orderReceive, ref daySettlementR);
            // Three sections share one list: discount amounts, order counts and discount ratios,
            // each summed per business type. Each section has its own heading row, and an empty
            // row separates the sections.
            List<HandoverPaymentGridPrintModel> amountList = BuildOrderAmountStatistics("优惠明细", (x) => x.discountAmount, ref daySettlementR);
            amountList.Add(new HandoverPaymentGridPrintModel());
            amountList.AddRange(BuildOrderAmountStatistics("折后单数", (x) => x.orderCount, ref daySettlementR));
            amountList.Add(new HandoverPaymentGridPrintModel());
            amountList.AddRange(BuildOrderAmountStatistics("优惠占比", (x) => x.discountRatio, ref daySettlementR));

            // This replaces any dto already on outModel, and the store name fills both
            // businessName and companyName. outOrder is the sales amount divided by
            // orderRecord.totalCount, e.g. 450 over 9 orders gives 50.
            dto.outModel.dto = new HandoverPaymentPrintDto()
            {
                data = new HandoverPaymentPrintData()
                {
                    paySceneStatistics = paySceneStatisticsList,
                    discountAmount = amountList,
                    averageSell = averageSellList,
                    averagePice = averagePiceList,
                    sellingPriceAmount = decSellingPriceAmount.DecimalToStr(),
                    businessName = DbContext.StoreSettingModel.StoreName,
                    realesNo = $"{DateTimeExtend.GetTimeExtend2()}{StringExtend.ToRan(3)}",
                    companyName = DbContext.StoreSettingModel.StoreName,
                    cashier = FormsAuthenticationCore.UserName,
                    dateContent = daySettlementR.daySettlementViewModel.orderDateBEGIN + " ~ " + daySettlementR.daySettlementViewModel.orderDateEND,
                    timeContent = daySettlementR.daySettlementViewModel.beginTime + " ~ " + daySettlementR.daySettlementViewModel.endTime,
                    dateTime = DateTimeExtend.GetTimeExtend1(),
                    outOrder = Convert.ToString((decSellingPriceAmount / daySettlementR.orderRecord.totalCount).DecimalToStr()),
                    PrintVersion = "1.0",
                    PaymentSummary = orderSummaryGrid,
                }
            };

            // The raw detail rows travel in a separate RMS_NetSettlement assigned to
            // outModel.data, alongside the formatted dto.
            outModel.dataList = daySettlementR.dataList;
            dto.outModel.data = outModel;
            // Hands the filled DTO to OrderPrintManage for printing, using the shared
            // DbContext.Db.
            new OrderPrintManage(DbContext.Db).DaySettllementPrint(dto);
        }

        /// <summary>
        /// Filters the pay-scene records with predicate and groups them by payTypeName. The result
        /// is a heading row "name(笔数)" followed by one row per payment type that holds the number
        /// of records, not an amount. Example: three 现金 and two 微信 dine-in records give 堂食(笔数), 现金
        /// 3, 微信 2. A scene with no matching record yields an empty list with no heading.
        /// </summary>
        static List<HandoverPaymentGridPrintModel> BuildPaySceneStatistics(string name, Func<DaySettlementPaySceneStatisticsViewModel, bool> predicate, ref DaySettlementResultViewModel daySettlementR)
        {
            List<HandoverPaymentGridPrintModel> paySceneStatisticsList = new List<HandoverPaymentGridPrintModel>();
            // Where is deferred, so Count() and the GroupBy below each enumerate and filter the
            // source again.
            var dineIn = daySettlementR.paySceneStatistics.Where(predicate);
            if (dineIn.Count() != 0)
            {
                // ToDictionary cannot hit a duplicate key here because the keys come from GroupBy.
                // Row order follows the order in which each payTypeName first appears.
                Dictionary<string, List<DaySettlementPaySceneStatisticsViewModel>> paySceneStatistics1 = dineIn.GroupBy(x => x.payTypeName).ToDictionary(x => x.Key, x => x.ToList());
                paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { BusinessName = $"{name}(笔数)" });
                paySceneStatisticsList.AddRange(paySceneStatistics1.Select(x => new HandoverPaymentGridPrintModel() { PaymentName = x.Key, PaymentQuantity = x.Value.Count.ToString() }));
            }
            return paySceneStatisticsList;
        }
        /// <summary>
        /// Starts with a heading row named by name, then adds one row for each business-type list
        /// that has records. PaymentAmount is the sum of predicate's decimal over that list, and
        /// null or empty lists are skipped. Example: dine-in discounts of 5 and 3 give 堂食订单 8.
        /// </summary>
        static List<HandoverPaymentGridPrintModel> BuildOrderAmountStatistics(string name, Func<DaySettlementOrderRecord, decimal> predicate, ref DaySettlementResultViewModel daySettlementR)
        {
            List<HandoverPaymentGridPrintModel> paySceneStatisticsList = new List<HandoverPaymentGridPrintModel>();
            paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { BusinessName = name });
            if (daySettlementR.dineIn?.Count() > 0)
            {
                paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"堂食订单", PaymentAmount = daySettlementR.dineIn.Sum(predicate).DecimalToStr() });
            }
            if (daySettlementR.package?.Count() > 0)
            {
                paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"外带订单", PaymentAmount = daySettlementR.package.Sum(predicate).DecimalToStr() });
            }
            if (daySettlementR.delivery?.Count() > 0)
            {
                paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"外送订单", PaymentAmount = daySettlementR.delivery.Sum(predicate).DecimalToStr() });
            }
            if (daySettlementR.selfTake?.Count() > 0)
            {
                paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"自提订单", PaymentAmount = daySettlementR.selfTake.Sum(predicate).DecimalToStr() });
            }
            if (paySceneStatisticsList.Count == 0)
            {
                paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"~~无数据" });
            }
            return paySceneStatisticsList;
        }
        /// <summary>
        /// Uses the same layout as BuildOrderAmountStatistics but writes PaymentQuantity. For the
        /// two average labels, each value is that list's sum divided by its record count, e.g.
        /// dine-in real amounts 30, 50 and 40 give 120 / 3 = 40. Any other name gets the plain sum.
        /// </summary>
        static List<HandoverPaymentGridPrintModel> BuildOrderQuantityStatistics(string name, Func<DaySettlementOrderRecord, decimal> predicate, ref DaySettlementResultViewModel daySettlementR)
        {
            List<HandoverPaymentGridPrintModel> paySceneStatisticsList = new List<HandoverPaymentGridPrintModel>();
            paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { BusinessName = name });
            // The branch is chosen by comparing name with the two label strings, so changing a
            // label at the call site switches that section to plain sums.
            if (name == "折后单均" || name == "折前单均")
            {
                // The ?.Count() > 0 test is false for a null list as well as an empty one, so the
                // division below never uses a zero count.
                if (daySettlementR.dineIn?.Count() > 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"堂食订单", PaymentQuantity = (daySettlementR.dineIn.Sum(predicate) / daySettlementR.dineIn.Count()).DecimalToStr() });
                }
                if (daySettlementR.package?.Count() > 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"外带订单", PaymentQuantity = (daySettlementR.package.Sum(predicate) / daySettlementR.package.Count()).DecimalToStr() });
                }
                if (daySettlementR.delivery?.Count() > 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"外送订单", PaymentQuantity = (daySettlementR.delivery.Sum(predicate) / daySettlementR.delivery.Count()).DecimalToStr() });
                }
                if (daySettlementR.selfTake?.Count() > 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"自提订单", PaymentQuantity = (daySettlementR.selfTake.Sum(predicate) / daySettlementR.selfTake.Count()).DecimalToStr() });
                }
                if (paySceneStatisticsList.Count == 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"~~无数据" });
                }
            }
            else
            {
                // Plain-sum branch: each present business type gets the unaveraged total of
                // predicate's value.
                if (daySettlementR.dineIn?.Count() > 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"堂食订单", PaymentQuantity = daySettlementR.dineIn.Sum(predicate).DecimalToStr() });
                }
                if (daySettlementR.package?.Count() > 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"外带订单", PaymentQuantity = daySettlementR.package.Sum(predicate).DecimalToStr() });
                }
                if (daySettlementR.delivery?.Count() > 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"外送订单", PaymentQuantity = daySettlementR.delivery.Sum(predicate).DecimalToStr() });
                }
                if (daySettlementR.selfTake?.Count() > 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"自提订单", PaymentQuantity = daySettlementR.selfTake.Sum(predicate).DecimalToStr() });
                }
                if (paySceneStatisticsList.Count == 0)
                {
                    paySceneStatisticsList.Add(new HandoverPaymentGridPrintModel() { PaymentName = $"~~无数据" });
                }
            }
            return paySceneStatisticsList;
        }
    }
}
