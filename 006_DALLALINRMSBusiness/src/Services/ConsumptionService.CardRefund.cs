/*
 * Refunds a payment made with a gift card or a member card by reversing the card charge through
 * MemberApi and recording the result. The public entry runs the gift-card refund inside
 * ExecuteAmountLogic and turns a returned error text into a MessageException. Each private refund
 * loads the stored payment and builds a refund record with GetPayRefundInfoAsync. It then calls
 * RevokeConsume, and if that fails without a clear answer it polls RevokeConsumeQuery. On success
 * it updates the matching pay inside the ConsumptionLogic, and in every case it inserts the refund
 * record and writes an order operation log.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using Newtonsoft.Json;
using SqlSugar;
using SqlSugar.Extensions;
using SqlSugar.IOC;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Policy;
using System.Text.Json;
using System.Threading.Tasks;
using System.Timers;
using System.Transactions;
using ZstdSharp.Unsafe;
using static Microsoft.IO.RecyclableMemoryStreamManager;
using Enum = System.Enum;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {

        /// <summary>
        /// 会员礼品卡退款
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task RefundByGiftCardAsync(RefundPayAmountParam param)
        {
            // Assigned inside the callback so the error can be seen once ExecuteAmountLogic has
            // returned; the exception is raised only after that call completes.
            string errMsg = string.Empty;
            await ExecuteAmountLogic(async (logic, db) =>
            {
                errMsg = await RefundByGiftCardAsync(db, logic, param);
            }, true);
            // An empty or whitespace result means the refund succeeded, so nothing is thrown.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new MessageException($"会员卡退款失败:{errMsg}");
            }
        }

        /// <summary>
        /// 礼品卡退款
        /// 返回值为错误信息:空表示成功
        /// </summary>
        /// <param name="db"></param>
        /// <param name="logic"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        private async Task<string> RefundByGiftCardAsync(SqlSugarClient db,
            ConsumptionLogic logic, RefundPayAmountParam param)
        {
            // Reads the stored payment by primary key; a missing row or a payment that never
            // succeeded stops the refund with a MessageException before any API call.
            var pay = await db.Queryable<PosConsumptionPayInfo>()
                .InSingleAsync(param.PayId);
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException("需要退款的支付不存在！");
            }
            // The amounts, including the principal and gift split, and RefundTradeNo all come from
            // this record, and it is inserted at the end whatever the outcome.
            var refundInfo = await GetPayRefundInfoAsync(pay, logic.Consumption, param);
            refundInfo.RefundStatus = (int)RefundStatus.Refunding;
            var api = new MemberApi();
            RevokeCardConsumeResponse? response = null;
            string errorMsg = string.Empty;
            // Set when RevokeConsume returns, and also when it throws a MessageException, which
            // counts as a definite answer from the card side; only other exceptions leave it
            // false.
            bool isApiSuccess = false;
            try
            {
                // RefundTradeNo is sent here and reused by RevokeConsumeQuery below, so the query
                // can look up this same revoke when the first call's result is unknown.
                response = await api.RevokeConsume(logic.Consumption.Id, logic.Consumption.SerialNumber,
                     refundInfo.RefundTradeNo,
                    pay.ThirdTradeNo,
                    pay.CardId,
                    pay.MemberId,
                    refundInfo.RefundAmount, refundInfo.RefundPrincipalAmount, refundInfo.RefundGiftAmount);//调用卡底层原路返回退款
                isApiSuccess = true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("会员卡退款支付失败！", ex);
                if (ex is MessageException mex)
                {
                    errorMsg = mex.Message;
                    isApiSuccess = true;
                }
            }
            // This is reached only when RevokeConsume threw something other than a
            // MessageException, so the card side may or may not have applied the revoke; the loop
            // asks for its state instead of repeating the refund.
            if (!isApiSuccess && response == null && string.IsNullOrWhiteSpace(errorMsg))
            {
                int failCount = 0;
                while (true)
                {
                    try
                    {
                        response = await api.RevokeConsumeQuery(refundInfo.RefundTradeNo);
                        // A successful query clears any error text left by an earlier failed
                        // attempt.
                        errorMsg = string.Empty;
                        break;
                    }
                    catch (Exception ex)
                    {
                        errorMsg = ex.Message;
                        // A MessageException from the query is a definite answer, so polling stops
                        // and its message becomes the failure reason.
                        if (ex is MessageException)
                        {
                            break;
                        }
                        ++failCount;
                        // Other errors are retried: failCount reaches 11 on the 11th failure, so
                        // there are at most 11 queries with 10 waits of 300 ms, about 3 seconds of
                        // delay in all.
                        if (failCount > 10)
                        {
                            LogUtil.Error("会员卡退款失败！", ex);
                            break;
                        }
                        await Task.Delay(300); ;
                    }

                }
            }
            // A response from either RevokeConsume or the query counts as success; otherwise the
            // record is stored as failed with the last error text.
            if (response != null)
            {
                // Updates the pay object held in the ConsumptionLogic, not the row read above;
                // this method only inserts refundInfo and does not save that pay itself.
                var refundPay = logic.Pays.FirstOrDefault(c => c.Pay.PayId == param.PayId).Pay;
                refundPay.RefundTimes += 1;
                refundPay.PaidAmount -= refundInfo.RefundAmount;
                // Example: 100 paid, refund 30 leaves 70, so PartRefundComplete; a later refund of
                // 70 leaves 0, so FullRefundComplete.
                if(refundPay.PaidAmount <= 0)
                {
                    refundPay.PayStatus = BusinessLogicCommon.Enums.PayStatus.FullRefundComplete;
                }
                else
                {
                    refundPay.PayStatus = BusinessLogicCommon.Enums.PayStatus.PartRefundComplete;
                }
                
                refundPay.RefundAmount += refundInfo.RefundAmount;
                refundPay.RefundGiftAmount += refundInfo.RefundGiftAmount;
                refundPay.RefundPrincipalAmount += refundInfo.RefundPrincipalAmount;

                // The principal and gift parts are reduced separately so that each still matches
                // the split the refund was made with.
                refundPay.PrincipalPaidAmount -= refundInfo.RefundPrincipalAmount;
                refundPay.GiftPaidAmount -= refundInfo.RefundGiftAmount;


                refundPay.LastRefundTime = RMSDateTime.Now;
                var extInfo = refundPay.BizExtraInfo;
                extInfo.GiftCardTradeExtrInfo ??= new();
                // Appends one entry per refund, with BizType 2, holding the card balances before
                // and after reported by the card side, so that each refund of a pay keeps its own
                // history.
                extInfo.GiftCardTradeExtrInfo.Add(new CardAfterTradeExtraVModel()
                {
                    AfterAmount = response.AfterAmount,
                    AfterGiftAmount = response.AfterGiftAmount,
                    AfterPrincipalAmount = response.AfterPrincipalAmount,
                    AfterScore = response.AfterScore,
                    PreAmount = response.PreAmount,
                    PreGiftAmount = response.PreGiftAmount,
                    PrePrincipalAmount = response.PrePrincipalAmount,
                    PreScore = response.PreScore,
                    VoucherNo = refundPay.ThirdTradeNo, //会员交易流水号(会员卡Ticket)
                    RefundTradeNo = refundInfo.RefundTradeNo,
                    GiftAmount = response.GiftAmount,
                    PrincipalAmount = response.PrincipalAmount,
                    GiftPaidAmount = 0,
                    PrincipalPaidAmount = 0,
                    TradeNo = string.Empty,
                    SuccessTime = refundInfo.TradeTime,
                    BizType = 2
                });
                // Writes the changed extra info back into the pay; the lines above only change the
                // object read from BizExtraInfo.
                refundPay.RefreshBizExtra(extInfo);
                refundInfo.RefundStatus = (int)RefundStatus.TryRefundSuccess;
                refundInfo.TradeTime = DateTime.Now;
            }
            else
            {
                refundInfo.RefundStatus = (int)RefundStatus.TryRefundFail;
                refundInfo.FailMsg = errorMsg;
            }
            // Inserted for both success and failure, so a failed attempt leaves a TryRefundFail
            // row with FailMsg.
            await db.Insertable(refundInfo).ExecuteCommandAsync();
            await SaveOrderOperationLogByConsumption(db, Models.ViewModels.LogOperationType.PayRefund,
                logic, $"礼品卡退款：￥{refundInfo.RefundAmount}，本金：{refundInfo.RefundPrincipalAmount},赠送：{refundInfo.RefundGiftAmount};结果:{(response == null ? "失败:" + errorMsg : "成功")}");
            // Returns the error text, which is empty on success.
            return errorMsg;
        }

        /// <summary>
        /// 会员卡退款
        /// 返回值为错误信息:空表示成功
        /// </summary>
        /// <param name="db"></param>
        /// <param name="logic"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        private async Task<string> RefundByMemberCardAsync(SqlSugarClient db,
            ConsumptionLogic logic, RefundPayAmountParam param)
        {
            // Follows the same steps as the gift-card refund. It differs in storing its history in
            // CardTradeExtraInfo, setting ModifiedOn, and keeping the returned card info.
            var pay = await db.Queryable<PosConsumptionPayInfo>()
                .InSingleAsync(param.PayId);
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException("需要退款的支付不存在！");
            }
            var refundInfo = await GetPayRefundInfoAsync(pay, logic.Consumption, param);
            refundInfo.RefundStatus = (int)RefundStatus.Refunding;
            var api = new MemberApi();
            RevokeCardConsumeResponse? response = null;
            string errorMsg = string.Empty;
            bool isApiSuccess = false;
            // As in the gift-card path, a MessageException ends the attempt with its message, and
            // any other exception leads to the status query below.
            try
            {
                response = await api.RevokeConsume(logic.Consumption.Id, logic.Consumption.SerialNumber,
                    refundInfo.RefundTradeNo,
                    pay.ThirdTradeNo,
                    pay.CardId,
                    pay.MemberId,
                    refundInfo.RefundAmount, refundInfo.RefundPrincipalAmount, refundInfo.RefundGiftAmount);
                isApiSuccess = true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("会员卡退款支付失败！", ex);
                if (ex is MessageException mex)
                {
                    errorMsg = mex.Message;
                    isApiSuccess = true;
                }
            }
            // Polls by RefundTradeNo instead of repeating RevokeConsume, so an uncertain first
            // call cannot revoke the card charge twice.
            if (!isApiSuccess && response == null && string.IsNullOrWhiteSpace(errorMsg))
            {
                int failCount = 0;
                while (true)
                {
                    try
                    {
                        response = await api.RevokeConsumeQuery(refundInfo.RefundTradeNo);
                        errorMsg = string.Empty;
                        break;
                    }
                    catch (Exception ex)
                    {
                        errorMsg = ex.Message;
                        if (ex is MessageException)
                        {
                            break;
                        }
                        ++failCount;
                        // At most 11 queries and 10 pauses of 300 ms before giving up with the
                        // last exception's message.
                        if (failCount > 10)
                        {
                            LogUtil.Error("会员卡退款失败！", ex);
                            break;
                        }
                        await Task.Delay(300);
                    }
                }
            }
            // Either the revoke call or a later query gave a response, so the pay figures are
            // updated as a completed refund.
            if (response != null)
            {
                var refundPay = logic.Pays.FirstOrDefault(c => c.Pay.PayId == param.PayId).Pay;
                refundPay.RefundTimes += 1;
                refundPay.PaidAmount -= refundInfo.RefundAmount;
                // Any refund that brings PaidAmount to zero or below marks the pay fully refunded;
                // a positive remainder leaves it partly refunded.
                if (refundPay.PaidAmount <= 0)
                {
                    refundPay.PayStatus = BusinessLogicCommon.Enums.PayStatus.FullRefundComplete;
                }
                else
                {
                    refundPay.PayStatus = BusinessLogicCommon.Enums.PayStatus.PartRefundComplete;
                }

                refundPay.RefundAmount += refundInfo.RefundAmount;
                refundPay.RefundGiftAmount += refundInfo.RefundGiftAmount;
                refundPay.RefundPrincipalAmount += refundInfo.RefundPrincipalAmount;
                refundPay.LastRefundTime = RMSDateTime.Now;

                refundPay.PrincipalPaidAmount -= refundInfo.RefundPrincipalAmount;
                refundPay.GiftPaidAmount -= refundInfo.RefundGiftAmount;

                var extInfo = refundPay.BizExtraInfo;
                extInfo.CardTradeExtraInfo ??= new();
                extInfo.CardTradeExtraInfo.Add(new CardAfterTradeExtraVModel()
                {
                    AfterAmount = response.AfterAmount,
                    AfterGiftAmount = response.AfterGiftAmount,
                    AfterPrincipalAmount = response.AfterPrincipalAmount,
                    AfterScore = response.AfterScore,
                    PreAmount = response.PreAmount,
                    PreGiftAmount = response.PreGiftAmount,
                    PrePrincipalAmount = response.PrePrincipalAmount,
                    PreScore = response.PreScore,
                    VoucherNo = refundPay.ThirdTradeNo, //会员交易流水号(会员卡Ticket)
                    RefundTradeNo = refundInfo.RefundTradeNo,
                    GiftAmount = response.GiftAmount,
                    PrincipalAmount = response.PrincipalAmount,
                    GiftPaidAmount = 0,
                    PrincipalPaidAmount = 0,
                    TradeNo = string.Empty,
                    SuccessTime = refundInfo.TradeTime,
                    BizType = 2
                });
                refundPay.ModifiedOn = RMSDateTime.Now;
                // CardExtra is replaced only when the response carries card info; otherwise the
                // earlier stored value stays.
                if (response.CardInfo != null)
                {
                    refundPay.CardExtra = JsonConvert.SerializeObject(response.CardInfo);
                }
                // Must follow the Add above so the new history entry is included in what is
                // written back.
                refundPay.RefreshBizExtra(extInfo);
                refundInfo.RefundStatus = (int)RefundStatus.TryRefundSuccess;
                refundInfo.TradeTime = DateTime.Now;
            }
            else
            {
                refundInfo.RefundStatus = (int)RefundStatus.TryRefundFail;
                refundInfo.FailMsg = errorMsg;
            }
            // The refund record is always stored, and the operation log below states success or
            // the failure reason, matching the returned text.
            await db.Insertable(refundInfo).ExecuteCommandAsync();
            await SaveOrderOperationLogByConsumption(db, Models.ViewModels.LogOperationType.PayRefund,
                logic, $"会员卡退款：￥{refundInfo.RefundAmount}，本金：{refundInfo.RefundPrincipalAmount},赠送：{refundInfo.RefundGiftAmount};结果:{(response == null ? "失败:" + errorMsg : "成功")}");
            return errorMsg;
        }
    }
}
