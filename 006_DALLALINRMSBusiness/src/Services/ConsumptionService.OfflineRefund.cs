/*
 * Handles refunds and cart refreshes for a consumption order. The public refund entry points run
 * their work inside ExecuteAmountLogic, which supplies a ConsumptionLogic and a database client,
 * and then refresh the cart from that same logic. The static offline refund helpers read and check
 * the pay row and insert a refund record. They then update the matching pay held in the logic,
 * recompute the order amounts and write an operation log. Coupons whose promotion channel flag is
 * 1 are sent through a collaborative step and dropped from the logic's promo list.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

/// <summary>
/// 用餐业务管理
/// </summary>
public partial class ConsumptionService
{
    /// <summary>
    /// 刷新订单
    /// </summary>
    /// <param name="consumptionId">订单流水编号</param>
    /// <param name="db">数据库连接</param>
    /// <param name="logic"></param>
    /// <returns></returns>
    public async Task RefreshShopCart(long consumptionId, SqlSugarClient db, ConsumptionLogic logic = null)
    {
        // Loads the order by its id so the overload taking a PosConsumptionInfo can refresh it; a
        // missing order stops here with a MessageException.
        var consumption = new OrderBusiness(db).GetConsumptionById(consumptionId);
        if (consumption == null)
        {
            throw new MessageException("找不到订单！");
        }
        await RefreshShopCart(consumption, db, logic);
    }

    /// <summary>
    /// 刷新订单
    /// </summary>
    /// <param name="consumption"></param>
    /// <param name="db">数据库连接</param>
    /// <param name="logic"></param>
    /// <returns></returns>
    public async Task RefreshShopCart2(PosConsumptionInfo consumption, SqlSugarClient db, ConsumptionLogic logic = null)
    {
        // Only forwards to the RefreshShopCart overload taking the consumption object, passing the
        // logic through unchanged.
        await RefreshShopCart(consumption, db, logic);
    }

    public async Task RefundCentralStoreValueAsync(BusinessParams.RefundPayAmountParam param)
    {
        await ExecuteAmountLogic(async (logic, db) =>
        {
            await RefundParameterCentralStoreValueAsync(param, logic);
            // Refreshes from logic.Consumption after the refund so the cart reflects the refund
            // just applied through the same logic and db.
            await RefreshShopCart(logic.Consumption, db, logic);
        }, true, null, null);
    }

    /// <summary>
    /// 退款
    /// </summary>
    /// <param name="param">退款信息</param>
    public async Task RefundAsync(BusinessParams.RefundPayAmountParam param)
    {
        await ExecuteAmountLogic(async (logic, db) =>
        {
            await RefundParameterAsync(param, logic);
            // Same order as the central store value refund: apply the refund to the logic first,
            // then refresh the cart from it.
            await RefreshShopCart(logic.Consumption, db, logic);
        }, true, null, null); 
    }

    /// <summary>
    /// 线下退款，生成退款记录并更新支付信息
    /// </summary>
    /// <param name="param">退款参数</param>
    /// <param name="logic"></param>
    /// <param name="db">数据库连接</param>
    public static async Task OfflineRefundParameterAsync(BusinessParams.RefundPayAmountParam param, ConsumptionLogic logic, SqlSugarClient db)
    {
        var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
        // Only a pay that exists and reports IsSuccessPay can be refunded; anything else ends in a
        // MessageException before any record is written.
        if (pay == null || !pay.IsSuccessPay)
        {
            throw new MessageException("需要退款的支付不存在！");
        }
        var refund = await RefundExistsValidateAsync(pay, logic.Consumption, param);
        refund.RefundStatus = 3;
        await db.Insertable(refund).ExecuteCommandAsync();
        // The changes go to the pay held in logic.Pays, not to the row just read, so the amount
        // recalculation below works on the updated figures.
        var payData = logic.Pays.FirstOrDefault(c => c.Pay.PayId == pay.PayId).Pay;
        payData.RefundTimes += 1;
        payData.PaidAmount -= refund.RefundAmount;
        // Example: PaidAmount 100 with a refund of 30 leaves 70, giving PartialRefund; a refund of
        // 100 leaves 0, giving Refunded.
        if (payData.PaidAmount <= 0)
        {
            payData.PayStatus = PayStatus.Refunded;
        }
        else
        {
            payData.PayStatus = PayStatus.PartialRefund;
        }
        payData.RefundAmount += refund.RefundAmount;
        payData.LastRefundTime = RMSDateTime.Now;
        logic.CalcConsumptionAmount(false, false, false, false);
        // The log text holds the payment name and the refunded amount.
        await SaveOrderOperationLogByConsumption(db, LogOperationType.RefundPay, logic, $"{payData.PaymentName} ￥{refund.RefundAmount}", true);
    }

    /// <summary>
    /// 线下退款（餐台），生成退款记录并更新支付信息
    /// </summary>
    /// <param name="param">退款参数</param>
    /// <param name="logic"></param>
    /// <param name="db">数据库连接</param>
    public static async Task OfflineRefundParameterTableAsync(BusinessParams.RefundPayAmountParam param, ConsumptionLogic logic, SqlSugarClient db)
    {
        var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
        if (pay == null || !pay.IsSuccessPay)
        {
            throw new MessageException("需要退款的支付不存在！");
        }
        var refund = await RefundExistsValidateAsync(pay, logic.Consumption, param);
        refund.RefundStatus = 3;
        await db.Insertable(refund).ExecuteCommandAsync();
        // Same steps as the offline refund above: update the pay held in the logic, then recompute
        // amounts and log.
        var payData = logic.Pays.FirstOrDefault(c => c.Pay.PayId == pay.PayId).Pay;
        payData.RefundTimes += 1;
        payData.PaidAmount -= refund.RefundAmount;
        if (payData.PaidAmount <= 0)
        {
            payData.PayStatus = PayStatus.Refunded;
        }
        else
        {
            payData.PayStatus = PayStatus.PartialRefund;
        }
        payData.RefundAmount += refund.RefundAmount;
        payData.LastRefundTime = RMSDateTime.Now;
        logic.CalcConsumptionAmount(false, false, false, false);
        await SaveOrderOperationLogByConsumption(db, LogOperationType.RefundPay, logic, $"{payData.PaymentName} ￥{refund.RefundAmount}", true);
    }

    /// <summary>
    /// 协同票券
    /// </summary>
    /// <param name="logic"></param>
    /// <exception cref="MessageException"></exception>
    public async Task CollaborativeCouponAsync(ConsumptionLogic logic)
    {
        //协同票券
        var coupons = logic.ConsumptionPromos.Where(c => c.Promotion.DisplayMarketingChannels == 1).ToList();
        if (coupons.Count > 0)
        {
            var success = await CollaborativePromoAsync(logic.Consumption);
            // These coupons are removed from the logic before success is checked, so they are gone
            // from the list even when the exception below is thrown.
            logic.ConsumptionPromos.RemoveAll(c => coupons.Any(d => d.Promotion.CuId == c.Promotion.CuId));
            if (!success)
            {
                throw new MessageException("票券使用失败！");
            }
        }
    }
}
