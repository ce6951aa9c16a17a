/*
 * Prepares the main order for card renewal promotions and then runs the promotion pass inside
 * logic.ProcessPromoMethodAsync. Items first get their card fields from their own amounts. Then
 * the balances and points of the selected stored-value cards are summed. After that, open-card
 * promotions, coupons, automatic card use and the unusable-promotion check run in that order.
 */
using DALLALIN.RMS.Business.Common;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>   
    /// 结账卡参与续单优惠
    /// </summary>
    private async Task UseCardJoinPromo(ConsumptionLogic logic, PayOptionLogicModel vm,
        SqlSugarClient db)
    {
        var consumptionMainOrder = logic.MainOrder;
        // At least one member card must be selected.
        if (vm.MemberCardList.Count == 0)
            throw new MessageException("请先选择会员");
        // Items whose member price is an extension-order cost that is in use are left out of card
        // use.
        var consumptionMainDetails = consumptionMainOrder.OrderItems.Where(a =>
        {
            if (a.PromoMemberPriceInfo != null && a.PromoMemberPriceInfo.IsExtensionOrderCost && a.PromoMemberPriceInfo.IsUse)
                return false;
            return true;
        }).ToList();

        consumptionMainDetails.ForEach(a =>
        {
            a.CardUnitQuantity = a.UnitQuantity;
            a.CardAmount = a.Amount;
            a.CardOriginAmount = a.OriginAmount;
            // A Number of 0 becomes 1 and is written to both Number and CardNumber.
            a.CardNumber =
                a.Number = a.Number == 0 ? (decimal)1.00 : a.Number;
        });

        var consumptionMainOrderPayment = consumptionMainOrder.OrderPayments;
        var memberAvailableSvlAmount = vm.MemberCardList.Where(a => a.CardClassInfo.CardBStyleCode == (byte)CardBStyleCode.StoreValueCard).Sum(a => a.Balance);
        var memberAvailableIntegral = vm.MemberCardList.Where(a => a.CardClassInfo.CardBStyleCode == (byte)CardBStyleCode.StoreValueCard).Sum(a => a.Integral);
        var isRenewDeductionsInventory = logic.CardInfo?.CardClassInfo?.ServiceUseSetting?.RenewPerformSetting?.DeductionsInventory ?? false;
        await logic.ProcessPromoMethodAsync(async () =>
        {
            var summInfo = new UseCardSummaryInfo { };
            await logic.UseOpenCardPromoAsync((memberCardInfo) =>
            {
                // Each open-card promotion lowers the available stored value by its original
                // amount before the card balances are added. Example: -30 + 200 = 170.
                summInfo.AvailableSvlAmount -= memberCardInfo.OriginAmount;
                return Task.CompletedTask;
            }, db);
            summInfo.AvailableSvlAmount += memberAvailableSvlAmount;
            summInfo.AvailableIntegral = memberAvailableIntegral;
            summInfo.IsDeductionsInventory = isRenewDeductionsInventory;
            await logic.ConsumeUseCoupons(db);
            await logic.AutoUseCard(false, db, summInfo);
            //基础资料优惠券不可用的原因
            await logic.UnUsePromotions(async () =>
            {
                if (consumptionMainOrder.OrderExtenInfo != null && consumptionMainOrder.OrderExtenInfo.IsExtensionOrder)
                {
                    // For extension orders, the check receives the total of extension payments
                    // made directly by member card or stored-value card; otherwise it receives 0.
                    return await logic.ExtensionPayModels.SelectMany(a => a.OrderPayments).Where(a => (a.PayTypeCode == a.SourcePayTypeCode && (a.PayTypeCode == (int)BasePayTypeCode.MemberCard || a.PayTypeCode == (int)BasePayTypeCode.StoreValueCard))).SumAsync(a => a.TotalAmount);
                }
                return 0;
            }, consumptionMainDetails, consumptionMainOrderPayment);
        });
    }
}
