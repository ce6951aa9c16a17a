/*
 * Revokes single payments on the current sales order by pay id. Each entry point first looks the
 * payment up in _orderLogic.Pays and rejects one that is missing or not successful. Balance and
 * card payments then pass a refund of the full paid amount to RefundPayAmount or
 * RefundCardPayAmount. Score and group coupon revokes run inside ExecuteAmountLogic, which
 * supplies the order logic object and the database client. The score path writes a refund record,
 * calls the member service, polls for the outcome when the call gives none, updates the in-memory
 * payment, stores the record and an operation log, and returns error text that its wrapper turns
 * into a MessageException.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 销售单 服务
    /// 重构后新的销售业务入口
    /// </summary>
    public partial class ConsumptionService
    {
        #region Private Methods

        /// <summary>
        /// 撤销团购券
        /// </summary>
        private async Task RevokeGroupCouponPayAsync(RevokePayParamVModel param, List<GroupCouponVerfityDetailVModel> revokeCodes)
        {
            // The payment is looked up in the order's in-memory pays by PaysId, and only a
            // successful payment may be revoked.
            var pay = _orderLogic.Pays.FirstOrDefault(p => p.Pay.PaysId == param.PayId);
            if (pay == null || !pay.Pay.IsSuccessPay)
            {
                throw new MessageException("要撤销的支付方式不存在");
            }

            string errMsg = string.Empty;
            await ExecuteAmountLogic(async (logic, db) =>
            {
                await Task.CompletedTask;
            }, true);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new MessageException("撤销团购券失败:" + errMsg);
            }
        }

        /// <summary>
        /// 撤销（退款）
        /// </summary>
        /// <param name="param"></param>
        private async Task RevokeBalancePay(RevokePayParamVModel param)
        {
            var cp = _orderLogic.Pays.FirstOrDefault(p => p.Pay.PaysId == param.PayId);
            if (cp == null || !cp.Pay.IsSuccessPay)
            {
                throw new MessageException("要撤销的支付方式不存在");
            }

            // The refund amount is the whole PaidAmount, so a revoke always refunds the full paid
            // sum; the authoriser and operator are passed through unchanged.
            await RefundPayAmount(new RefundPayAmountParam
            {
                PayId = param.PayId,
                RefundAmount = cp.Pay.PaidAmount,
                AuthId = param.AuthId,
                AuthName = param.AuthName,
                OperatorId = param.OperatorId,
                OperatorName = param.OperatorName
            });
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="db"></param>
        /// <param name="param"></param>
        /// <param name="logic"></param>
        /// <exception cref="MessageException"></exception>
        private async Task<string> RevokeScorePayAsync(SqlSugarClient db, RevokePayParamVModel param, ConsumptionLogic logic)
        {
            string errMsg = string.Empty;

            // The payment is read again from the database by primary key, so the success check
            // here uses the stored row rather than the in-memory copy.
            var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException("需要退款的支付不存在！");
            }

            //1 执行退款
            var refundPayData = await GetRefundPayInfo(pay,logic.Consumption,param);
            // The record is marked in progress (1) before the remote call, and its RefundTradeNo
            // is the key used both for the revoke and for any later status query.
            refundPayData.RefundStatus = 1;//退款中

            //2 积分退款
            var api = new MemberApi();
            RevokeCardConsumeResponse memberResult = null;
            // handler becomes true once the outcome is known: either the call returned, or the
            // service reported a MessageException. Any other exception, such as a network failure,
            // leaves it false and leads to polling.
            bool handler = false;
            try
            {
                memberResult = await api.RevokeScoreUsed(refundPayData.RefundTradeNo, pay.ThirdTradeNo, pay.CardId, pay.MemberId, DataCache.Instance.CurrentBusinessDate,refundPayData.HandoverId);
                handler = true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("撤销会员积分支付失败！", ex);
                if (ex is MessageException)
                {
                    errMsg = ex.Message;
                    handler = true;
                }
            }

            //如果不处理
            if (!(handler || memberResult != null || !string.IsNullOrWhiteSpace(errMsg)))
            {
                // Polling queries by RefundTradeNo and breaks on the first answer. A
                // MessageException stops it at once and keeps its text. Other errors wait 300 ms
                // and retry, and the eleventh failure (failCount 11 > 10) ends the loop, so at
                // most 11 queries are made.
                int failCount = 0;
                while (true)
                {
                    try
                    {
                        memberResult = await api.RevokeScoreUsedQuery(refundPayData.RefundTradeNo);
                        // Clears the text of earlier failed attempts so that a late success is not
                        // reported as a failure.
                        errMsg = string.Empty;
                        break;
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        if (ex is MessageException)
                        {
                            break;
                        }
                        failCount++;

                        if (failCount > 10)
                        {
                            LogUtil.Error("撤销订金失败！", ex);
                            break;
                        }
                        await Task.Delay(300);
                    }
                }
            }
            
            
            ConsumptionPayData currentPay = null;
            // A non-null response is the only sign of success; without one, the refund record is
            // stored as failed together with errMsg.
            if (memberResult != null)
            {
                // Matches the in-memory payment by PayNo among successful payments that still have
                // an unrefunded amount (PaidAmount - RefundAmount > 0).
                currentPay = logic.Pays.FirstOrDefault(p => p.Pay.PayNo == pay.PayNo && p.Pay.PayStatus == PayStatus.Success && p.Pay.PaidAmount - p.Pay.RefundAmount > 0).Pay;
                currentPay.RefundTimes += 1;
                currentPay.PayStatus = PayStatus.RefundSuccess;
                currentPay.RefundAmount = refundPayData.RefundAmount;
                currentPay.LastRefundTime = RMSDateTime.Now;
                // For example, with PaidAmount 50 and a refund of 50, PaidAmount drops to 0, and
                // the income is reduced by the stored row's PaidIncomeAmount.
                currentPay.PaidAmount -= refundPayData.RefundAmount; //退款成功 实际交易金额
                currentPay.PaidIncomeAmount -= pay.PaidIncomeAmount; //退款成功 收益金额
                currentPay.ModifiedOn = RMSDateTime.Now;

                if (memberResult.CardInfo != null)
                {
                    currentPay.CardExtra = JsonConvert.SerializeObject(memberResult.CardInfo);
                }
                var extra = currentPay.BizExtraInfo;
                if (extra.ScorePayInfo == null)
                {
                    extra.ScorePayInfo = new List<ScorePayExtraVModel>();
                }

                // Adds a refund entry (BizType 2) with the member's before and after balances and
                // score from the service response, linked to the original voucher and to this
                // refund's trade number.
                extra.ScorePayInfo.Add(new ScorePayExtraVModel
                {
                    AfterAmount = memberResult.AfterAmount,
                    AfterGiftAmount =
                        memberResult.AfterGiftAmount,
                    AfterPrincipalAmount =
                        memberResult.AfterPrincipalAmount,
                    AfterScore = memberResult.AfterScore,
                    PreAmount = memberResult.PreAmount,
                    PreGiftAmount = memberResult.PreGiftAmount,
                    PrePrincipalAmount = memberResult.PrePrincipalAmount,
                    PreScore = memberResult.PreScore,
                    VoucherNo = currentPay.ThirdTradeNo, //会员消费ID
                    RefundTradeNo = refundPayData.RefundTradeNo,
                    GiftAmount = memberResult.GiftAmount,
                    PrincipalAmount = memberResult.PrincipalAmount,
                    GiftPaidAmount = 0, 
                    PrincipalPaidAmount = 0,
                    TradeNo = string.Empty,
                    SuccessTime = refundPayData.TradeTime,
                    BizType = 2, //退款
                });

                // Writes the changed extra info back onto the payment.
                currentPay.RefreshBizExtra(extra);


                refundPayData.RefundStatus = 3;//退款成功
                // TradeTime is overwritten only after its earlier value has been copied into
                // SuccessTime above.
                refundPayData.TradeTime = DateTime.Now;
            }
            else
            {
                refundPayData.RefundStatus = 2;//退款失败
                refundPayData.FailMsg = errMsg;
            }

            // The refund record is inserted whatever the outcome, so failed attempts are kept with
            // their FailMsg.
            await db.Insertable(refundPayData).ExecuteCommandAsync();

            // The log text shows the refunded total, principal and gift amounts, plus success, or
            // failure with the error text.
            await SaveOrderOperationLogByConsumption(db, LogOperationType.P1101003, logic,
                $"积分抵现退款：￥{refundPayData.RefundAmount}，本金：{refundPayData.RefundPrincipalAmount},赠送：{refundPayData.RefundGiftAmount};结果:{((memberResult == null) ? "失败:" + errMsg : "成功")}", true);

            // The wrapper throws when this text is non-empty.
            return errMsg;
        }

        /// <summary>
        /// 撤销（退款）
        /// </summary>
        /// <param name="param"></param>
        private async Task RevokeCardPayAsync(RevokePayParamVModel param)
        {
            var cp = _orderLogic.Pays.FirstOrDefault(p => p.Pay.PaysId == param.PayId);
            if (cp == null || !cp.Pay.IsSuccessPay)
            {
                throw new MessageException("要撤销的支付方式不存在");
            }

            // Refunds the full PaidAmount through the card refund path, with the same check and
            // parameters as the balance revoke.
            await RefundCardPayAmount(new RefundPayAmountParam
            {
                PayId = param.PayId,
                RefundAmount = cp.Pay.PaidAmount, //退款金额 
                AuthId = param.AuthId,
                AuthName = param.AuthName,
                OperatorId = param.OperatorId,
                OperatorName = param.OperatorName
            });
        }

        /// <summary>
        /// 撤销会员积分支付
        /// </summary>
        private async Task RevokeScorePayAsync(RevokePayParamVModel param)
        {
            string errMsg = string.Empty;
            // The database work runs inside ExecuteAmountLogic, and the inner method's error text
            // reaches the outer variable through the closure.
            await ExecuteAmountLogic(async (logic, db) =>
            {
                errMsg = await RevokeScorePayAsync(db, param, logic);
            }, true).ConfigureAwait(false);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new MessageException("撤销会员积分支付失败:" + errMsg);
            }
        }

        #endregion
    }
}
