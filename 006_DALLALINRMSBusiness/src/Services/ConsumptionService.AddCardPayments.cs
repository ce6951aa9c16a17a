/*
 * Records a member-card points payment and a gift-card payment against the current consumption
 * order. Both methods follow the same path. They build a ConsumptionLogic from the shared
 * Consumption and _orderLogic, create a payment record and call the remote MemberApi. If that call
 * fails in a way that leaves the outcome unknown, they poll a query endpoint by PayNo. A failure
 * is inserted straight into db with status 2 and a status-change log. A success copies card data
 * and amount splits from the response, serializes a business-extra record, and persists through
 * AddPaymentPayInfo followed by an operation log.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        ///<summary>
        /// 会员卡支付
        ///</summary>
        public async Task AddMemberCardAsync(BiPaymentPatternInfo pay, MemberScorePayParamVModel param)
        {
            var errMsg = string.Empty;
            // The outstanding amount from _orderLogic drives both the over-payment check and the
            // Math.Min cap below.
            var logic = new ConsumptionLogic(Consumption)
            {
                TotalObligationAmount = _orderLogic.GetObligationAmount()
            };
            logic.AddPaymentChildInfo(pay, param);
            var payInfo = await CreatePaymentInfo(pay, logic.Consumption, param, OnlinePaymentAccountType.MemberCard);
            payInfo.PaidPromoAmount = 0;
            // Rejects over-payment before any remote call or database write, so nothing is
            // persisted when this throws.
            if (param.Amount > logic.TotalObligationAmount)
            {
                throw new MessageException($"当前订单待收金额为{logic.TotalObligationAmount},支付金额已大于待收");
            }
            payInfo.MemberId = param.Card.MemberId;
            payInfo.CardId = param.Card.CardId;
            payInfo.MemberMobile = param.Card.Mobile;
            payInfo.MemberName = param.Card.MemberName;
            payInfo.CardNo = param.Card.CardFaceNo;
            payInfo.CardTypeId = param.Card.CardTypeId;
            payInfo.CardTypeName = param.Card.CardTypeName;
            payInfo.PaidAmount = payInfo.PaidIncomeAmount = Math.Min(logic.TotalObligationAmount, param.Amount);
            payInfo.ChangeAmount = 0;

            // Defaults to true when the card has no ScoreConfig or no IsCouponShare value; it must
            // be set before the extra VM is serialized on the next line.
            payInfo.PaymentPatternExtraVm.ScorePayIsCouponShare = param.Card.ScoreConfig?.IsCouponShare ?? true;
            payInfo.PaymentPatternExtra = JsonConvert.SerializeObject(payInfo.PaymentPatternExtraVm);
            payInfo.UsedScore = param.UsedScore;
            var memberApi = new MemberApi();
            CardConsumeResponse result = null;
            var isHandled = false;
            try
            {
                // The PayNo sent here is the key ScoreUsedQuery later uses to look up the outcome
                // of this same deduction.
                result = await memberApi.ScoreUsed(payInfo.PayNo, param.Card.CardId, param.Card.MemberId, param.UsedScore, param.Amount
                    , DataCache.Instance.CurrentBusinessDate, payInfo.HandoverId);
                isHandled = true;
            }
            catch (Exception ex)
            {
                // Every exception is logged, but only a MessageException counts as a definite
                // decline; any other exception leaves isHandled false so the outcome is checked by
                // query.
                LogUtil.Error("会员卡支付失败！", ex);
                if (ex is MessageException)
                {
                    errMsg = ex.Message;
                    isHandled = true;
                }
            }
            // Entered only when the first call threw something other than MessageException; a
            // returned result or a decline skips polling.
            if (!isHandled && result == null && string.IsNullOrWhiteSpace(errMsg))
            {

                //请求询问10次
                var requestTimes = 0;
                while (true)
                {
                    try
                    {
                        // A successful query clears errMsg, so an earlier transient error does not
                        // mark the payment failed.
                        result = await memberApi.ScoreUsedQuery(payInfo.PayNo);
                        errMsg = "";
                        break;
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        if (ex is MessageException)
                        {
                            break;
                        }
                        // requestTimes reaches 11 on the eleventh failed query, so there are at
                        // most 11 queries with 10 waits of 300 ms between them; errMsg then keeps
                        // the last message and the payment is recorded as failed.
                        if (++requestTimes > 10)
                        {
                            LogUtil.Error("会员积分抵现支付失败！", ex);
                            break;
                        }
                        await Task.Delay(300);
                    }
                }
            }
            payInfo.PayFailMsg = errMsg;
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                // The failed record bypasses AddPaymentPayInfo and gets a fresh snowflake Id when
                // it has none, so it can still be inserted.
                payInfo.PayStatus = 2;
                if (payInfo.Id == 0)
                {
                    payInfo.Id = SnowFlakeUtil.GetId();
                }
                await db.Insertable(payInfo).ExecuteCommandAsync();
                await AddPaymentStatusChangeLog(logic, _orderLogic, db);
            }
            else
            {
                // On success the stored card and member fields are replaced with the server's
                // CardInfo rather than the values sent by the caller.
                payInfo.CardNo = result.CardInfo.CardFaceNo;
                payInfo.CardTypeId = result.CardInfo.CardTypeId;
                payInfo.CardTypeName = result.CardInfo.CardTypeName;
                payInfo.MemberId = result.CardInfo.MemberId;
                payInfo.MemberMobile = result.CardInfo.Mobile;
                payInfo.MemberName = result.CardInfo.MemberName;
                payInfo.CardExtra = JsonConvert.SerializeObject(result.CardInfo);
                payInfo.ThirdTradeNo = result.VoucherNo;
                payInfo.PaidAmount = param.Amount;
                payInfo.PrincipalPaidAmount = result.PrincipalPaidAmount;
                payInfo.GiftPaidAmount = result.GiftPaidAmount;
                payInfo.PaidIncomeAmount = payInfo.PrincipalPaidAmount;
                payInfo.TotalPaidAmount = payInfo.PaidAmount;
                // Example: PaidAmount 100 and RealIncomeRatio 80 give 100 - 80.00 = 20 promo. With
                // a ratio of 0 or less, promo stays at the 0 set earlier.
                if (pay.RealIncomeRatio > 0)
                {
                    payInfo.PaidPromoAmount = payInfo.PaidAmount - (payInfo.PaidAmount * pay.RealIncomeRatio / 100).ToFixed(2);
                }
                // The final income is paid minus promo (100 - 20 = 80 in the example), whatever
                // the principal/gift split in the response.
                payInfo.PaidIncomeAmount = payInfo.PaidAmount - payInfo.PaidPromoAmount;
                var bizExtra = new PayBizExtraVModel
                {
                    ScorePayInfo = new List<ScorePayExtraVModel>
                    {
                        new ScorePayExtraVModel
                        {
                            // This record stores the deducted split in GiftAmount/PrincipalAmount
                            // and zeroes the *PaidAmount fields, the reverse of the gift-card
                            // record below.
                            AfterAmount = result.AfterAmount,
                            AfterGiftAmount =result.AfterGiftAmount,
                            AfterPrincipalAmount = result.AfterPrincipalAmount,
                            AfterScore = result.AfterScore,
                            PreAmount = result.PreAmount,
                            PreGiftAmount = result.PreGiftAmount,
                            PrePrincipalAmount = result.PrePrincipalAmount,
                            PreScore = result.PreScore,
                            VoucherNo = result.VoucherNo,
                            RefundTradeNo =string.Empty,
                            GiftAmount = result.GiftPaidAmount,
                            PrincipalAmount = result.PrincipalPaidAmount,
                            GiftPaidAmount = 0,
                            PrincipalPaidAmount = 0,
                            TradeNo=string.Empty,
                            SuccessTime = result.SuccessTime,
                            BizType = 1,
                        }
                    }
                };
                payInfo.BusinessExtra = JsonConvert.SerializeObject(bizExtra);
                // Only the success path goes through AddPaymentPayInfo and writes an AddPayment
                // operation log showing the sub-name and paid amount.
                await AddPaymentPayInfo(logic, payInfo, db);
                await SaveOrderOperationLogByConsumption(db, LogOperationType.AddPayment, logic, $"{payInfo.PaymentSubName}：￥{payInfo.PaidAmount}", true);
            }
        }
    }

    public partial class ConsumptionService
    {
        ///<summary>
        /// 礼品卡支付
        ///</summary>
        public async Task AddGiftCardAsync(BiPaymentPatternInfo pay, GiftCardPayParamVModel param)
        {
            var errMsg = string.Empty;
            var logic = new ConsumptionLogic(Consumption)
            {
                TotalObligationAmount = _orderLogic.GetObligationAmount()
            };
            logic.AddPaymentChildInfo(pay, param);
            // Unlike the member-card method there is no over-payment throw; the amount is only
            // capped below, e.g. 50 owed and 80 requested records 50 until the response replaces
            // it.
            var payInfo = await CreatePaymentInfo(pay, logic.Consumption, param, OnlinePaymentAccountType.GiftCard);

            payInfo.PaidPromoAmount = 0;
            payInfo.PaidAmount = payInfo.PaidIncomeAmount = Math.Min(logic.TotalObligationAmount, param.Amount);
            payInfo.ChangeAmount = 0;
            payInfo.MemberId = param.GiftCard.MemberId;
            payInfo.CardId = param.GiftCard.CardId;
            payInfo.MemberMobile = string.Empty;
            payInfo.MemberName = string.Empty;
            payInfo.CardNo = param.GiftCard.CardFaceNo;
            payInfo.CardTypeId = 0;
            payInfo.CardTypeName = string.Empty;
            // The card type and member contact fields start empty and are filled from the response
            // only on success.
            payInfo.IsGiftCard = 1;

            var memberApi = new MemberApi();
            CardConsumeResponse result = null;
            var isHandled = false;
            try
            {
                // PayNo is again the key that ConsumeQuery uses if this call's outcome is unknown.
                result = await memberApi.Consume(logic.Consumption.Id, logic.Consumption.SerialNumber, payInfo.PayNo, param.GiftCard.CardId, param.GiftCard.MemberId, param.Amount, logic.NeedPayAmount, 0);
                isHandled = true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("礼品卡支付失败！", ex);
                if (ex is MessageException)
                {
                    errMsg = ex.Message;
                    isHandled = true;
                }
            }
            // Same polling rule as the member-card method: at most 11 queries, 300 ms apart,
            // stopping early on a MessageException or a successful query.
            if (!isHandled && result == null && string.IsNullOrWhiteSpace(errMsg))
            {
                //请求询问10次
                var requestTimes = 0;
                while (true)
                {
                    try
                    {
                        result = await memberApi.ConsumeQuery(payInfo.PayNo);
                        errMsg = "";
                        break;
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        if (ex is MessageException)
                        {
                            break;
                        }
                        if (++requestTimes > 10)
                        {
                            LogUtil.Error("礼品卡支付失败！", ex);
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
                // A failed gift-card payment is inserted with status 2 and a status-change log,
                // and the early return skips all success handling.
                payInfo.PayStatus = 2;
                if (payInfo.Id == 0)
                {
                    payInfo.Id = SnowFlakeUtil.GetId();
                }
                await db.Insertable(payInfo).ExecuteCommandAsync();
                await AddPaymentStatusChangeLog(logic, _orderLogic, db);
                return;
            }
            payInfo.CardNo = result.CardInfo.CardFaceNo;
            payInfo.CardTypeId = result.CardInfo.CardTypeId;
            payInfo.CardTypeName = result.CardInfo.CardTypeName;
            payInfo.MemberId = result.CardInfo.MemberId;
            payInfo.MemberMobile = result.CardInfo.Mobile;
            payInfo.MemberName = result.CardInfo.MemberName;
            payInfo.CardExtra = JsonConvert.SerializeObject(result.CardInfo);
            payInfo.ThirdTradeNo = result.VoucherNo;
            // The paid amount comes from the server's split, not from param.Amount.
            payInfo.PaidAmount = result.PrincipalPaidAmount + result.GiftPaidAmount;
            payInfo.PrincipalPaidAmount = result.PrincipalPaidAmount;
            payInfo.GiftPaidAmount = result.GiftPaidAmount;
            payInfo.PaidIncomeAmount = payInfo.PrincipalPaidAmount;
            payInfo.TotalPaidAmount = payInfo.PaidAmount;
            // Example: principal 60 and gift 40 give income 100 and promo 0 when
            // MemberGifPayIncomeRule is 1; otherwise income is 60 and promo is 40.
            if (payInfo.GiftPaidAmount > 0 && pay.MemberGifPayIncomeRule == 1)
            {
                payInfo.PaidIncomeAmount += payInfo.GiftPaidAmount;
            }
            payInfo.PaidPromoAmount = payInfo.PaidAmount - payInfo.PaidIncomeAmount;
            var bizExtra = new PayBizExtraVModel
            {
                GiftCardTradeExtrInfo = new List<CardAfterTradeExtraVModel>
                {
                    new CardAfterTradeExtraVModel
                    {
                        // The gift-card record puts the split in
                        // GiftPaidAmount/PrincipalPaidAmount, zeroes GiftAmount/PrincipalAmount,
                        // and also keeps the response TradeNo.
                        PreGiftAmount=result.PreGiftAmount,
                        AfterAmount = result.AfterAmount,
                        AfterGiftAmount =result.AfterGiftAmount,
                        AfterPrincipalAmount = result.AfterPrincipalAmount,
                        AfterScore = result.AfterScore,
                        BizType = 1,
                        GiftAmount = 0,
                        GiftPaidAmount = result.GiftPaidAmount,
                        PreAmount = result.PreAmount,
                        PrePrincipalAmount = result.PrePrincipalAmount,
                        PreScore = result.PreScore,
                        PrincipalAmount = 0,
                        PrincipalPaidAmount = result.PrincipalPaidAmount,
                        RefundTradeNo = string.Empty,
                        SuccessTime = result.SuccessTime,
                        TradeNo = result.TradeNo,
                        VoucherNo = result.VoucherNo,
                    }
                },
            };
            payInfo.BusinessExtra = JsonConvert.SerializeObject(bizExtra);

            // The payment is persisted first, then the operation log records the sub-name and the
            // server-derived paid amount.
            await AddPaymentPayInfo(logic, payInfo, db);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.AddPayment, logic, $"{payInfo.PaymentSubName}：￥{payInfo.PaidAmount}", true);
        }
    }
}
