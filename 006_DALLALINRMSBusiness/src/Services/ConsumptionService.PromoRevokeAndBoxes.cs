/*
 * Revokes the promotions tied to given activity ids on a consumption, records cash payments, and
 * adds packing boxes to the shop cart. Revocation has two paths: non-coupon promos are logged,
 * cleared and the totals re-handled; if a member coupon was among those removed, the coupons that
 * remain are re-applied, the amounts recalculated and the reapplication logged. Cash payment caps
 * the paid amount at what is still owed. The packing-box methods only pass data to the logic
 * object and do not use the db parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SqlSugar;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// 撤销指定活动的优惠，并重新使用剩余的票券优惠
    /// </summary>
    private async Task RevokePromoByActivityIds(ConsumptionLogic logic, SqlSugarClient db, List<long> activityIds)
    {
        var toRemoves = logic.ConsumptionPromos.Where(m => activityIds.Contains(m.ActivityId));
        if (toRemoves.IsNullOrEmpty())
            return;

        // Member coupons are left out here because they are handled by the re-apply step below.
        var activityPromos = toRemoves.Where(m => m.PromoType != OrderPromoType.MemberCoupon);
        if (activityPromos.IsNullOrEmpty() == false)
        {
            var toClearIds = activityPromos.Select(m => m.ActivityId).ToList();
            await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionCancelDueToSalesChange, logic, string.Join(",", toRemoves.Select(m => m.PromoName)) ?? "", true);
            logic.ClearPromoByActivityId(toClearIds);
            await HandleConsumptionTotalAmountChange(logic, _orderLogic, db);
        }

        if (toRemoves.Any(m => m.PromoType == OrderPromoType.MemberCoupon))
        {
            // Collects the coupons whose activity is not being revoked, keeping the coupon id,
            // password and sales item so they can be applied again.
            var useCoupons = logic.ConsumptionPromos
                    .Where(m => m.PromoType == OrderPromoType.MemberCoupon && !activityIds.Contains(m.ActivityId))
                    .Select(m => new UseCouponParamVModel { CouponId = m.CouponId, CouponPassword = m.Password, SalesItemId = m.OrderItemId })
                    .ToList();
            var usedCoupons = new List<PromoBaseVModel>();
            if (useCoupons.IsNullOrEmpty() == false)
            {
                foreach (var coupon in useCoupons)
                {
                    // Each kept coupon must exist in MemberCoupons, or a MessageException is
                    // thrown before any coupon is re-applied; its PromoName goes into the log
                    // text.
                    var memberCoupon = ((IEnumerable<PromoBaseVModel>)logic.MemberCoupons).FirstOrDefault(m => m.Id == coupon.CouponId)
                        ?? throw new MessageException("是使用的票券不存在");
                    usedCoupons.Add(memberCoupon);
                }
            }

            await ApplyCoupon(logic, useCoupons ?? new List<UseCouponParamVModel>());
            // Amounts are recalculated after the coupons are re-applied, so the total-change
            // handling and the log see the new figures.
            logic.CalcConsumptionAmount(false, false, false, false);
            await HandleConsumptionTotalAmountChange(logic, _orderLogic, db);
            var regainMsg = "撤销票券优惠，重新使用：" + string.Join("、", usedCoupons.Select(m => m.PromoName));
            await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionRevokeCoupon, logic, regainMsg, true);
        }
    }

    private async Task CreateCashPaymentInfo(ConsumptionLogic logic, SqlSugarClient db, CashPayParamVModel param)
    {
        // The cash payment uses the shop's payment pattern in slot Five.
        var pay = await _paymentPatternLogic.GetPaymentPattern(logic.ShopId, PaymentSlot.Five, db);
        var payInfo = await CreatePaymentInfo(pay, logic.Consumption, param, OnlinePaymentAccountType.Pos);
        payInfo.PaidPromoAmount = 0;
        // Paid amount is capped at the outstanding obligation: with 80 owed and 100 tendered,
        // PaidAmount and PaidIncomeAmount are 80.
        payInfo.PaidAmount = payInfo.PaidIncomeAmount = Math.Min(logic.TotalObligationAmount, param.Amount);
        // Change is any excess of TotalPaidAmount over PaidAmount: if TotalPaidAmount is 100 and
        // PaidAmount is 80, the change is 20; otherwise it is 0.
        payInfo.ChangeAmount = payInfo.TotalPaidAmount > payInfo.PaidAmount ? payInfo.TotalPaidAmount - payInfo.PaidAmount : 0;
        payInfo.IsForDeposit = param.IsForPreparePay ? 1 : 0;

        await ApplyAddConsumptionPayment(logic, payInfo, db);
        await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionOrderPaymentCashPay, logic, $"{payInfo.PaymentSubName}：￥{payInfo.PaidAmount}", true);
    }

    /// <summary>
    /// Applies each item-to-box map in the order given; nothing is awaited, so the method completes
    /// synchronously.
    /// </summary>
    public async Task AddShopCartPackingBox(ConsumptionLogic logic, IEnumerable<Dictionary<string, OrderItemData>> itemBoxMaps, SqlSugarClient db)
    {
        foreach (var itemBoxMap in itemBoxMaps)
        {
            logic.AddShopCartPackingBox(itemBoxMap);
        }
        await Task.CompletedTask;
    }

    public async Task UpdatePackingBoxDetails(ConsumptionLogic logic, Dictionary<string, OrderItemData> itemBoxMap, SqlSugarClient db)
    {
        logic.AddShopCartPackingBox(itemBoxMap);
        // After the boxes are added, both the consumption and its main order are set to
        // BuygoodsToGift.
        logic.Consumption.OrderType = OrderType.BuygoodsToGift;
        logic.MainOrder.Order.OrderType = OrderType.BuygoodsToGift;
        await Task.CompletedTask;
    }
}
