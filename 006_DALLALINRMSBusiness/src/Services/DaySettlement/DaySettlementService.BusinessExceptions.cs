/*
 * Turns day-settlement aggregates into grouped rows for a settlement report. The first method
 * sorts exception records into a dish group and an order group, picking label texts and choosing
 * either dish count or bill count per exception type. The second method builds percentage and
 * amount rows from order records. Its money totals use only records whose OrderStatus is 2, while
 * its per-day figure uses every record. Both methods are marked async but contain no await, so
 * each finishes synchronously, and they share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.Services.DaySettlement
{
/// <summary>
    /// 营账服务
    /// </summary>
    public partial class DaySettlementService : BaseService
    {
/// <summary>
/// Returns exactly two groups, dish-related first and order-related second. Empty input still
/// yields both groups, with no details.
/// </summary>
private async Task<List<DaySettlementBusinessException>> GetDaySettlementBusinessExceptionAsync(List<DaySettlementExceptionRecord> exceptionSum)
{
    var result = new List<DaySettlementBusinessException>();
    var dishBusinessException = new DaySettlementBusinessException() { TypeName = "菜品相关" };
    var orderBusinessException = new DaySettlementBusinessException() { TypeName = "订单相关" };
    // Both groups are added before the loop, so they are always in the result in this order,
    // whether or not any record matches them.
    result.Add(dishBusinessException);
    result.Add(orderBusinessException);


    foreach (var item in exceptionSum)
    {
        var detail = new DaySettlementBusinessExceptionDetail();

        // Amount and dish count are passed through ToFixed(2) here. The bill count is used
        // unchanged, and only order-level types use it as their Count.
        var amount = item.ExceptionAmount.ToFixed(2);
        var count = item.DishCount.ToFixed(2);
        var billCount = item.BillCount;

        // The first five cases are dish-level: they use the dish count, the 金额/数量 prefixes, and go
        // to the dish group. The rest are order-level: they use the bill count, the 单数 count
        // prefix, and go to the order group.
        switch (item.ExceptionType)
        {
            case BusinessLogicCommon.Enums.OrderExceptionType.AllDish:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "金额",
                    CountPrefix = "数量",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计已结账订单中手动赠送的菜品数量，金额为菜品原价",
                    Count = count,
                };
                dishBusinessException.Details.Add(detail);
                break;
            case BusinessLogicCommon.Enums.OrderExceptionType.ChargebackKitchen:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "金额",
                    CountPrefix = "数量",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计反结账操作的退菜、作废订单的退菜、小程序下单后的退菜；退菜金额为菜品原价",
                    Count = count,
                };
                dishBusinessException.Details.Add(detail);
                break;
            case BusinessLogicCommon.Enums.OrderExceptionType.DiscountSinge:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "金额",
                    CountPrefix = "数量",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计已结账订单中操作单品折扣的次数与优惠金额",
                    Count = count,
                };
                dishBusinessException.Details.Add(detail);
                break;
            case BusinessLogicCommon.Enums.OrderExceptionType.TailDropGift:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "金额",
                    CountPrefix = "数量",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计已结账订单中操作单品改价的次数，差额为菜品原价与菜品改价后的差价",
                    Count = count,
                };
                dishBusinessException.Details.Add(detail);
                break;
            case BusinessLogicCommon.Enums.OrderExceptionType.ReduceOrderSinge:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "金额",
                    CountPrefix = "数量",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计已结账订单中操作单品减免的次数与优惠金额",
                    Count = count,
                };
                dishBusinessException.Details.Add(detail);
                break;
            // Of the order-level types, ChargebackOrder, DiscountOrder, ReduceOrder and Void label
            // the amount 差额, while Exemption and TailDrop label it 金额.
            case BusinessLogicCommon.Enums.OrderExceptionType.ChargebackOrder:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "差额",
                    CountPrefix = "单数",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计操作反结账的订单笔数。金额为反结账后新订单与原订单的营业收入差额",
                    Count = billCount,
                };
                orderBusinessException.Details.Add(detail);
                break;
            case BusinessLogicCommon.Enums.OrderExceptionType.DiscountOrder:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "差额",
                    CountPrefix = "单数",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计已结账订单中操作整单减免的次数与优惠金额",
                    Count = billCount,
                };
                orderBusinessException.Details.Add(detail);
                break;
            case BusinessLogicCommon.Enums.OrderExceptionType.ReduceOrder:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "差额",
                    CountPrefix = "单数",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计已结账订单中操作整单折扣的次数与优惠金额",
                    Count = billCount,
                };
                orderBusinessException.Details.Add(detail);
                break;
            case BusinessLogicCommon.Enums.OrderExceptionType.Exemption:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "金额",
                    CountPrefix = "单数",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计已结账订单中进行免单操作的订单笔数和免单金额，免单金额为订单的营业收入",
                    Count = billCount,
                };
                orderBusinessException.Details.Add(detail);
                break;
            case BusinessLogicCommon.Enums.OrderExceptionType.Void:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "差额",
                    CountPrefix = "单数",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计订单作废的笔数",
                    Count = billCount,
                };
                orderBusinessException.Details.Add(detail);
                break;
            case BusinessLogicCommon.Enums.OrderExceptionType.TailDrop:
                detail = new DaySettlementBusinessExceptionDetail()
                {
                    Amount = amount,
                    AmountPrefix = "金额",
                    CountPrefix = "单数",
                    ExceptionTypeName = item.ExceptionType.GetDescription(),
                    Desc = "统计手动抹零的订单笔数和抹零金额",
                    Count = billCount,
                };
                orderBusinessException.Details.Add(detail);
                break;
            // Any other enum value is dropped and appears in neither group.
            default:
                break;
        }
    }

    return result;
}
        /// <summary>
        /// 获取业务统计指标
        /// </summary>
        private async Task<List<DaySettlementBusinessMetricsType>> GetBusinessStatisticsAsync(
            List<DaySettlementOrderRecord> orderRecords, int businessDayCount)
        {
            // Three rows are declared here, but the returned list puts them after the per-day row,
            // in a different order from the one declared.
            var other = new DaySettlementBusinessMetricsType { TypeName = "其他" };
            var discountAndExemption = new DaySettlementBusinessMetricsType { TypeName = "折扣与免单" };
            var exemption = new DaySettlementBusinessMetricsType { TypeName = "其中免单" };

            // The discount total adds six per-order components, Exemption among them, so waived
            // amounts also count toward the discount-and-waiver rate. For example, 50 in discounts
            // plus a 30 waiver gives 80.
            var totalDiscount = orderRecords.Where(c => c.OrderStatus == 2).Sum(c => c.OrderDishDiscountAmount + c.OrderDishReductionAmount + c.OrderDishTransferAmount + c.OrderDishWholeAmount + c.OrderWholeReductionAmount + c.Exemption).ToFixed().ToDecimal();
            // The denominator is dish amount plus order-type fee plus other fee. For example, 900
            // + 60 + 40 = 1000, so 80 / 1000 = 0.08 before the rounding helpers are applied.
            var totalDishAmount = orderRecords.Where(c => c.OrderStatus == 2).Sum(c => c.DishAmount + c.OrderTypeFee + c.OtherFee).ToFixed().ToDecimal();
            // Only positive Exemption values are summed here. The discount total above sums every
            // Exemption value, so a negative value would lower that total but not this one.
            var totalExemption = orderRecords.Where(c => c.OrderStatus == 2 && c.Exemption > 0).Sum(c => c.Exemption).ToFixed().ToDecimal();

            // A zero denominator, such as a day with no status-2 orders, short-circuits to 0 and
            // so avoids a decimal division by zero.
            var discountAndExemptionRate = totalDishAmount == 0
                ? 0.00M
                : (totalDiscount / totalDishAmount).RoundingDecimal(4).GetRoundByPrecision(2);
            // A rate of zero or below is shown as "0%". A negative ratio therefore also shows as
            // "0%" rather than a negative percentage.
            discountAndExemption.Amount = $"{(discountAndExemptionRate <= 0 ? "0" : discountAndExemptionRate.TrimDecimalString())}%";

            var exemptionRate = totalDishAmount == 0
                ? 0.00M
                : (totalExemption / totalDishAmount).RoundingDecimal(4).GetRoundByPrecision(2);
            exemption.Amount = $"{(exemptionRate <= 0 ? "0" : exemptionRate.TrimDecimalString())}%";

            // The refund total is taken over status-2 orders only, like the other money totals.
            var totalRefund = orderRecords.Where(c => c.OrderStatus == 2).Sum(c => c.OrderReturnDishAmount).ToDecimal().RoundingDecimal();
            // The "other" figure counts the waiver total once. For example, a waiver of 30 and
            // refunds of 50 give 50 + 30 = 80.
            var other2 = totalExemption;

            // Unlike the two rate rows, this amount has no "%" suffix. The sum goes through a
            // string round trip before it is formatted.
            other.Amount = (totalRefund + other2).ToString().ToDecimal().ToFixed().TrimDecimalString();

            var list = new List<DaySettlementBusinessMetricsType>
            {
                new DaySettlementBusinessMetricsType { TypeName = "翻台率", Amount = businessDayCount <= 0 ? "0" : ((orderRecords.Sum(c=>c.OrderValidNumber - c.Free) / businessDayCount).ToString().ToInt()).ToFixed().TrimDecimalString() },
            };
            // The final row order is the per-day figure, discount-and-waiver rate, other amount,
            // then waiver rate.
            list.Add(discountAndExemption);
            list.Add(other);
            list.Add(exemption);

            return list;
        }
    }
}
