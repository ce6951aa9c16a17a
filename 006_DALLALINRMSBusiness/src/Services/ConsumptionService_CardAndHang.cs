/*
 * Handles the member card on an order and taking back a held snack order. Changing the card
 * updates the logic, promotion activity and operation log, then recalculates the order. Syncing a
 * card writes the new CardExtra to the consumption and to each order. Taking a held order moves
 * its content into a new shop cart for this device, deletes the current cart and voids that cart's
 * consumption, if it has one.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// 切换或取消订单的会员卡
    /// </summary>
    private async Task ChangeMemberCardAsync(ConsumptionLogic logic, CardDetailVModel memberCard, int usedFromType,
        bool hasCheckCardPwd, SqlSugarClient db)
    {
        // A null card means removal: member coupons are cancelled and cleared first, so no member
        // coupon promotion is left after the switch.
        if (memberCard == null)
        {
            await CancelMemberCouponsAsync(logic);
            logic.MemberCoupons?.Clear();
            logic.ConsumptionPromos.RemoveAll(IsMemberCoupon);
        }

        // The previous card is kept so the cancel log can still name it after UseMemberCard
        // replaces it.
        var sourceCard = logic.CardInfo;
        logic.UseMemberCard(memberCard, usedFromType, hasCheckCardPwd);
        SetPromoActivity(logic);
        if (memberCard != null)
            await SaveOrderOperationLogByConsumption(db, LogOperationType.UseMemberCard, logic,
                $"{memberCard.MemberName}-{memberCard.CardFaceNo}-{memberCard.EncodeMobile}", true);
        else
            await SaveOrderOperationLogByConsumption(db, LogOperationType.CancelMemberCard, logic,
                $"{sourceCard?.MemberName}-{sourceCard?.CardFaceNo}-{sourceCard?.EncodeMobile}", true);

        // The order is recalculated only after the card, promotions and log are in place.
        await ProcessOrderLogicAsync(logic, _orderLogic, db);
    }

    /// <summary>
    /// 是否在券列表中
    /// </summary>
    private static bool ContainsCoupon(List<ConsumptionPromoData> coupons, ConsumptionPromoData promo)
    {
        return coupons.Exists(t => t.Id == promo.Id);
    }

    /// <summary>
    /// 会员卡有变动时同步消费单和订单的卡信息
    /// </summary>
    private static async Task SyncOrderCardAsync(ConsumptionLogic logic, CardDetailVModel memberCard, SqlSugarClient db)
    {
        // Nothing is written when the card is unchanged.
        if (ObjectCopyUtil.AreEqual(logic.CardInfo, memberCard))
            return;

        logic.UseMemberCard(memberCard, logic.MainOrder.Order.BusinessExtraVm.MemberFrom, false);
        // Only the CardExtra column is updated, on the consumption and on every order.
        await db.Updateable(new PosConsumptionInfo
            {
                Id = logic.Consumption.Id,
                CardExtra = logic.Consumption.CardExtra
            })
            .UpdateColumns(t => new { t.CardExtra }).ExecuteCommandAsync();
        foreach (var order in logic.Orders)
        {
            await db.Updateable(new PosOrderInfo
                {
                    Id = order.Order.Id,
                    CardExtra = order.Order.CardExtra
                })
                .UpdateColumns(t => new { t.CardExtra }).ExecuteCommandAsync();
        }
    }

    /// <summary>
    /// 快餐取单
    /// </summary>
    private async Task TakeHangOrderAsync(ConsumptionLogic logic, long hangId, string deviceSn, long terminalId,
        SqlSugarClient db)
    {
        // A held order can only be taken into a cart with no items and no payments.
        if (logic.OrderItems.Count > 0)
            throw new MessageException("现有订单存在商品，不允许取单！");
        if (logic.ExistsPay)
            throw new MessageException("现有订单存在支付，请先撤销支付再取单！");

        // The held-order lock is taken on the caller's client before the lookup.
        LockBusiness.LockForSnackHangOrder(db);
        var orderBiz = new OrderBusiness(db);
        // Only a held order with HangType 2 and status 1 is accepted.
        var order = await orderBiz.QueryFirstOrDefaultAsync<PosHangOrderInfo>(t =>
            t.Id == hangId && t.HangType == 2 && t.StatusCode == 1);
        if (order == null)
            throw new MessageException("无法找到对应的挂单信息");

        if (order.ConsumptionId > 0)
        {
            // The take is refused if another device or terminal has an unheld type-3 cart open on
            // the same consumption.
            var otherShopCart = await orderBiz.QueryFirstOrDefaultAsync<PosShopCartInfo>(t =>
                t.ConsumptionId == order.ConsumptionId && t.IsHang == 0 && t.OrderType == 3 && t.StatusCode == 1 &&
                (t.DeviceSn != deviceSn || t.TerminalId != terminalId));
            if (otherShopCart != null)
                throw new MessageException("该快餐订单正在其他设备操作中，请稍后再试");
        }

        // The held order is deleted and its content becomes a new cart for this device and
        // terminal.
        await orderBiz.DeleteAsync(order);
        var shopCart = new PosShopCartInfo
        {
            ConsumptionId = order.ConsumptionId,
            Content = order.HangContent,
            CreatedOn = RMSDateTime.Now,
            DeviceSn = deviceSn,
            Id = SnowFlakeUtil.GetId(),
            IsHang = 0,
            LockStatus = 0,
            OrderType = 3,
            TerminalId = terminalId,
            StatusCode = 1
        };
        orderBiz.Create(shopCart);
        // The current cart is deleted, and its consumption, if it has one, is voided with a
        // remark.
        orderBiz.Delete<PosShopCartInfo>(t => t.Id == _shopCartInfo.Id);
        if (_shopCartInfo.ConsumptionId > 0)
            await VoidConsumptionAsync(_shopCartInfo.ConsumptionId, "取单作废订单", true, db);
    }
}
