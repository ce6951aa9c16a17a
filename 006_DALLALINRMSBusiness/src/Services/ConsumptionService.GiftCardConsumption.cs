/*
 * Charges a member gift card against an order's outstanding amount through the member service and
 * records the outcome as a payment row. A payment record is first prefilled from the card
 * parameters. Then Consume is called. If that call ends with an unclear result, the code polls
 * ConsumeQuery by the same PayNo to learn the outcome. A failure persists a failed payment and
 * recalculates the order. A success overwrites card and amount fields from the service response,
 * splits income from promotion, and updates the order and its operation log.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using Polly;
using Polly.Retry;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    private async Task GiftCardConsumptionAsync(
            ConsumptionLogic logic,
            BiPaymentPatternInfo pay,
            GiftCardPayParamVModel param,
            SqlSugarClient db)
    {
        // Null means no verdict yet, and an empty string means the query succeeded. Any other text
        // marks the payment as failed below.
        string? errMsg = null;

        var payInfo =
            await CreatePaymentInfo(
                pay,
                logic.Consumption,
                param,
                OnlinePaymentAccountType.WeChatMiniProgram);

        payInfo.PaidPromoAmount = 0M;
        // Provisional amount capped at what is still owed. For example, 80 owed and 100 requested
        // gives 80. On success it is replaced by the amounts the service reports.
        payInfo.PaidAmount =
            payInfo.PaidIncomeAmount =
                Math.Min(logic.TotalObligationAmount, param.Amount);
        payInfo.ChangeAmount = 0M;

        payInfo.MemberId = param.Card.MemberId;
        payInfo.CardId = param.Card.CardId;
        payInfo.MemberMobile = param.Card.Mobile;
        payInfo.MemberName = param.Card.MemberName;
        payInfo.CardNo = param.Card.CardFaceNo;
        payInfo.CardTypeId = param.Card.CardTypeId;
        payInfo.CardTypeName = param.Card.CardTypeName;

        // Sent to the service so it can account for dish amounts that the card may not pay.
        var disableDishesPaidAmount = GetNotAllowCardPayDishAmount(logic);

        var api = new MemberApi();
        CardConsumeResponse? rsp = null;
        var isSuccess = false;
        try
        {
            rsp = await api.Consume(
                                logic.Consumption.Id,
                                logic.Consumption.SerialNumber,
                                payInfo.PayNo!,
                                param.Card.CardId,
                                param.Card.MemberId,
                                param.Amount,
                                logic.NeedPayAmount,
                                disableDishesPaidAmount);
            // Reached only when Consume returned without throwing.
            isSuccess = true;
        }
        catch (Exception exc)
        {
            LogUtil.Error("会员卡支付失败！", exc);
            // A MessageException is treated as a definite rejection. It is flagged as settled so
            // that no status query follows, and its message becomes the failure reason.
            if (exc is MessageException)
            {
                errMsg = exc.Message;
                isSuccess = true;
            }
        }

        // Only an unexplained exception leaves the outcome unknown. The charge may or may not have
        // gone through, so its status is looked up by the same PayNo.
        if (!isSuccess && rsp is null && string.IsNullOrWhiteSpace(errMsg))
        {
            var retry = 0;
            while (true)
            {
                try
                {
                    rsp = await api.ConsumeQuery(payInfo.PayNo!);
                    // Clearing to empty, rather than null, lets the success branch run.
                    errMsg = string.Empty;
                    break;
                }
                catch (Exception exc)
                {
                    errMsg = exc.Message;
                    if (exc is MessageException)
                        break;
                    // Allows 11 query attempts with 300 ms pauses between them. After the last
                    // failure, the last exception message stays in errMsg, so the payment is
                    // recorded as failed.
                    retry++;
                    if (retry > 10)
                    {
                        LogUtil.Error("会员卡支付失败！", exc);
                        break;
                    }
                    await Task.Delay(300);
                }
            }
        }

        payInfo.MemberId = payInfo.MemberId;
        payInfo.CardId = payInfo.CardId;
        payInfo.PayFailMsg = errMsg;
        if (!string.IsNullOrWhiteSpace(errMsg))
        {
            payInfo.PayStatus = (int)OrderPayStatus.Fail;

            // An Id is assigned only if CreatePaymentInfo left none, so the insert has a key.
            if (payInfo.Id == 0)
            {
                payInfo.Id = SnowFlakeUtil.GetId();
            }
            await db.Insertable(payInfo).ExecuteCommandAsync();

            await UpdateGiftCardOrderAmountAsync(logic, _orderLogic, db);
        }
        else
        {
            // The service response is treated as authoritative, so the card fields prefilled
            // earlier are overwritten.
            payInfo.CardNo = rsp!.CardInfo.CardFaceNo;
            payInfo.CardTypeId = rsp.CardInfo.CardTypeId;
            payInfo.CardTypeName = rsp.CardInfo.CardTypeName;
            payInfo.MemberId = rsp.CardInfo.MemberId;
            payInfo.MemberMobile = rsp.CardInfo.Mobile;
            payInfo.MemberName = rsp.CardInfo.MemberName;
            payInfo.CardExtra = JsonConvert.SerializeObject(rsp.CardInfo);
            payInfo.ThirdTradeNo = rsp.VoucherNo;
            // For example, principal 60 plus gift 20 gives a PaidAmount of 80. By default only the
            // principal counts as income.
            payInfo.PaidAmount = rsp.PrincipalPaidAmount + rsp.GiftPaidAmount;
            payInfo.PrincipalPaidAmount = rsp.PrincipalPaidAmount;
            payInfo.GiftPaidAmount = rsp.GiftPaidAmount;
            payInfo.PaidIncomeAmount = payInfo.PrincipalPaidAmount;
            payInfo.TotalPaidAmount = payInfo.PaidAmount;
            payInfo.IsGiftCard = (int)IsCardType.GiftCard;
            // Under the Invalid gift-income rule, gift money also counts as income. In the
            // example, income becomes 80 and promo 0. Otherwise income is 60 and promo 20.
            if (payInfo.GiftPaidAmount > 0
                        && pay.MemberGifPayIncomeRule == (int)MemberGifPayIncomeRule.Invalid)
            {
                payInfo.PaidIncomeAmount += payInfo.GiftPaidAmount;
            }

            payInfo.PaidPromoAmount = payInfo.PaidAmount - payInfo.PaidIncomeAmount;


            // Stores the card balances before and after the trade, with the trade and voucher
            // numbers, as JSON on the payment.
            var exMode = new PayBizExtraVModel
            {
                CardTradeExtraInfo =
                [
                    new CardAfterTradeExtraVModel
                {
                    PreGiftAmount = rsp.PreGiftAmount,
                    AfterAmount = rsp.AfterAmount,
                    AfterGiftAmount = rsp.AfterGiftAmount,
                    AfterPrincipalAmount = rsp.AfterPrincipalAmount,
                    AfterScore = rsp.AfterScore,
                    BizType = 1,
                    GiftAmount = 0,
                    GiftPaidAmount = rsp.GiftPaidAmount,
                    PreAmount = rsp.PreAmount,
                    PrePrincipalAmount = rsp.PrePrincipalAmount,
                    PreScore = rsp.PreScore,
                    PrincipalAmount = 0,
                    PrincipalPaidAmount = rsp.PrincipalPaidAmount,
                    RefundTradeNo = string.Empty,
                    SuccessTime = rsp.SuccessTime,
                    TradeNo = rsp.TradeNo,
                    VoucherNo = rsp.VoucherNo
                }
                ],
            };
            payInfo.BusinessExtra =  JsonConvert.SerializeObject(exMode);

            // Runs after every amount field is final, because the order is updated from this
            // payment record.
            await UpdateGiftCardOrderAmountAsync(logic, payInfo, db);

            await SaveOrderOperationLogByConsumption(
                        db,
                        LogOperationType.ConsumptionAddGiftCard,
                        logic,
                        $"{payInfo.PaymentSubName}：￥{payInfo.PaidAmount}",
                        true);
        }

    }
}
