/*
 * Turns grouped daily-settlement dish records into printable grid rows and builds
 * per-payment-scene income statistics for the daily settlement. Each dish builder takes one LINQ
 * group, writes its key into one label column and sums the group's counts and amounts. It turns
 * those sums into strings with DecimalToStr. BuildPaySceneStatistics takes a scene entry along
 * with online and local business pay lists. It drops records whose payment account type is
 * excluded, then totals income amount and order count for each category.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;

namespace DALLALIN.RMS.Business.Services.DaySettlement
{
    /// <summary>
    /// 日结
    /// </summary>
    public partial class DaySettlementService : BaseService
    {
        #region 私有方法

        /// <summary>
        /// Puts the group key in DishTypeName and sums DishCount, OriginAmount and IncomeAmount
        /// over every record in the group. For example, records with DishCount 2 and 3 give a
        /// SaleQuantity built from 5.
        /// </summary>
        private DailySettlementPrintModel.DailySettlementDishGridPrintModel BuildDailySettlementDishGridPrintModel(IGrouping<string, DaySettlementDishRecord> record)
        {
            return new DailySettlementPrintModel.DailySettlementDishGridPrintModel()
            {
                DishTypeName = record.Key,
                SaleQuantity = record.Sum(t => t.DishCount).DecimalToStr(),
                SaleAmount = record.Sum(t => t.OriginAmount).DecimalToStr(),
                SaleRevenue = record.Sum(t => t.IncomeAmount).DecimalToStr()
            };
        }

        /// <summary>
        /// Uses the same three sums as the type builder, but the key goes into DishName, so only
        /// the label column of the row differs.
        /// </summary>
        private DailySettlementPrintModel.DailySettlementDishGridPrintModel BuildDailySettlementDishNameGridPrintModel(IGrouping<string, DaySettlementDishRecord> record)
        {
            return new DailySettlementPrintModel.DailySettlementDishGridPrintModel()
            {
                DishName = record.Key,
                SaleQuantity = record.Sum(t => t.DishCount).DecimalToStr(),
                SaleAmount = record.Sum(t => t.OriginAmount).DecimalToStr(),
                SaleRevenue = record.Sum(t => t.IncomeAmount).DecimalToStr()
            };
        }

        /// <summary>
        /// A null, empty or whitespace key becomes "无归属部门", so records without a department still
        /// get a labelled row instead of a blank one.
        /// </summary>
        private DailySettlementPrintModel.DailySettlementDishGridPrintModel BuildDailySettlementDepartmentDishGridPrintModel(IGrouping<string, DaySettlementDishRecord> record)
        {
            return new DailySettlementPrintModel.DailySettlementDishGridPrintModel()
            {
                DepartmentName = string.IsNullOrWhiteSpace(record.Key) ? "无归属部门" : record.Key,
                SaleQuantity = record.Sum(t => t.DishCount).DecimalToStr(),
                SaleAmount = record.Sum(t => t.OriginAmount).DecimalToStr(),
                SaleRevenue = record.Sum(t => t.IncomeAmount).DecimalToStr()
            };
        }

        /// <summary>
        /// Uses the same three sums as the other sales builders, with the key placed in SpecName.
        /// </summary>
        private DailySettlementPrintModel.DailySettlementDishGridPrintModel BuildDailySettlementSpecNameGridPrintModel(IGrouping<string, DaySettlementDishRecord> record)
        {
            return new DailySettlementPrintModel.DailySettlementDishGridPrintModel()
            {
                SpecName = record.Key,
                SaleQuantity = record.Sum(t => t.DishCount).DecimalToStr(),
                SaleAmount = record.Sum(t => t.OriginAmount).DecimalToStr(),
                SaleRevenue = record.Sum(t => t.IncomeAmount).DecimalToStr()
            };
        }

        /// <summary>
        /// Reuses the sales row shape, so SaleQuantity and SaleAmount here hold summed ReturnCount
        /// and ReturnAmount. SaleRevenue is never set.
        /// </summary>
        private DailySettlementPrintModel.DailySettlementDishGridPrintModel BuildDaySettlementReturnDetailsGridPrintModel(IGrouping<string, DaySettlementDishRecord> record)
        {
            return new DailySettlementPrintModel.DailySettlementDishGridPrintModel()
            {
                DishName = record.Key,
                SaleQuantity = record.Sum(t => t.ReturnCount).DecimalToStr(),
                SaleAmount = record.Sum(t => t.ReturnAmount).DecimalToStr()
            };
        }

        /// <summary>
        /// SaleQuantity and SaleAmount hold summed GiftCount and GiftAmount, and SaleRevenue is
        /// left unset, as in the return rows.
        /// </summary>
        private DailySettlementPrintModel.DailySettlementDishGridPrintModel BuildDaySettlementGiftDishGridPrintModel(IGrouping<string, DaySettlementDishRecord> record)
        {
            return new DailySettlementPrintModel.DailySettlementDishGridPrintModel()
            {
                DishName = record.Key,
                SaleQuantity = record.Sum(t => t.GiftCount).DecimalToStr(),
                SaleAmount = record.Sum(t => t.GiftAmount).DecimalToStr()
            };
        }

        /// <summary>
        /// Only the first record of the scene's list is read, and only for the account type and
        /// name. Every total comes from localBusinessPayList and the collections on onlineData.
        /// Each category keeps records whose PaymentAccountType is not in excludePayAccountType, so
        /// an empty exclusion list counts everything. For example, amounts 10 (type 1) and 20 (type
        /// 2) with exclude [2] give IncomeAmount 10.
        /// </summary>
        private DaySettlementPaySceneStatisticsViewModel BuildPaySceneStatistics(KeyValuePair<string, List<DaySettlementPayRecord>> paySceneStatistics,
        DaySettlementOnlineRecord onlineData, List<long> excludePayAccountType, List<DaySettlementPayRecord> localBusinessPayList)
        {
            // Value[0] throws if the scene's list is empty, so callers must pass a non-empty
            // group.
            var result = new DaySettlementPaySceneStatisticsViewModel()
            {
                PaymentAccountType = paySceneStatistics.Value[0].PaymentAccountType,
                PaymentAccountTypeName = paySceneStatistics.Value[0].PaymentAccountTypeName,
            };

            // 营业收入支付
            result.BusinessPay =
            new DaySettlementOrderCountAndAmountViewModel()
            {
                IncomeAmount = localBusinessPayList.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.IncomeAmount),
                OrderCount = localBusinessPayList.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.OrderCount)
            };
            // 会员赊销待收款
            result.CreditRepayment = new DaySettlementOrderCountAndAmountViewModel()
            {
                IncomeAmount = onlineData.CreditRepaymentPays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.IncomeAmount),
                OrderCount = onlineData.CreditRepaymentPays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.OrderCount)
            };
            // 会员预存款待收款
            result.DepositPay = new DaySettlementOrderCountAndAmountViewModel()
            {
                IncomeAmount = onlineData.DepositPays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.IncomeAmount),
                OrderCount = onlineData.DepositPays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.OrderCount)
            };

            // 会员消费（权益支付+充值+团购）
            result.MemberPay = new()
            {
                IncomeAmount =
                onlineData.EquitiesCardPays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.IncomeAmount) +
                onlineData.RechargePays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.IncomeAmount) +
                onlineData.CouponPackagePays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.IncomeAmount),

                OrderCount =
                onlineData.EquitiesCardPays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.OrderCount) +
                onlineData.RechargePays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.OrderCount) +
                onlineData.CouponPackagePays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.OrderCount),
            };

            // 卡券消费
            result.GiftCardPay = new DaySettlementOrderCountAndAmountViewModel()
            {
                IncomeAmount = onlineData.GiftCardPays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.IncomeAmount),
                OrderCount = onlineData.GiftCardPays.Where(v => !excludePayAccountType.Contains(v.PaymentAccountType)).Sum(t => t.OrderCount)
            };
            // MemberPay adds the filtered equities-card, recharge and coupon-package totals. Every
            // category whose filtered list is empty ends up with IncomeAmount and OrderCount of
            // zero rather than being left null.
            return result;
        }
        #endregion
    }
}
