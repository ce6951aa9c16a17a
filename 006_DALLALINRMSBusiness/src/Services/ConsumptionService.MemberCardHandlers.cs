/*
 * Routes member-card, points-for-cash, coupon, merge, round-off and custom-activity operations
 * into an amount-logic object. Each public method hands ExecuteAmountLogic a delegate that calls
 * one logic method synchronously and returns Task.CompletedTask. Every method passes true as the
 * flag except ItemSwitchCouponLockAsync, which passes false. The two payment methods turn a
 * failure callback into a MessageException. ReprintSystemCardAmount and ManualRoundoffAsync may
 * return without calling the logic at all. Only UseMemberCardAsync forwards a caller-supplied
 * database client.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 会员卡支付
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task HandleMemberCardPayAsync(BiPaymentPatternInfo pay, MemberCardPayParamVModel param)
        {
            // The lambda captures this local, so the callback can report back to this method; an
            // empty value means no failure was reported.
            var errMsg = string.Empty;
            await ExecuteAmountLogic((logic, _) =>
            {
                logic.MemberCardPayProcess(pay, param, (isSuccess, _errMsg) =>
                {
                    // Only failures are recorded, so a message sent with isSuccess true is
                    // ignored; if the callback reports several failures, the last message wins.
                    if (!isSuccess)
                    {
                        errMsg = _errMsg;
                    }
                });
                return Task.CompletedTask;
            }, true);

            // This is checked only after the await, so a failure counts only if the callback ran
            // before ExecuteAmountLogic finished. A blank or whitespace message, such as (false, "
            // "), raises no exception.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                // The logic's own message is kept and prefixed, so callers see both the operation
                // and the cause.
                throw new MessageException($"会员卡支付失败:{errMsg}");
            }
        }

        /// <summary>
        /// 处理会员积分抵现支付
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task HandleMemberScorePayAsync(BiPaymentPatternInfo pay, MemberScorePayParamVModel param)
        {
            var errMsg = string.Empty;

            await ExecuteAmountLogic((logic, _) =>
            {
                // Same pattern as card payment: the callback is the only way a points-for-cash
                // failure reaches this method, and success leaves errMsg empty.
                logic.MemberScoreCashPayProcess(pay, param, (isSuccess, _errMsg) =>
                {
                    if (!isSuccess)
                    {
                        errMsg = _errMsg;
                    }
                });
                return Task.CompletedTask;
            }, true);

            // A failure with a whitespace-only message passes silently here too.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new MessageException($"会员积分抵现支付失败:{errMsg}");
            }
        }

        /// <summary>
        /// 使用会员卡
        /// </summary>
        /// <param name="memberCard">会员卡信息</param>
        /// <param name="usedFromType"></param>
        /// <param name="hasCheckCardPwd"></param>
        /// <param name="db">如果是修改类的需要传入db,最外层有事务的可传null，用db参数</param>
        /// <returns></returns>
        public async Task UseMemberCardAsync(CardDetailVModel memberCard, MemberLoginType usedFromType, bool hasCheckCardPwd, SqlSugarClient db = null)
        {
            // db is forwarded as the third argument. Per the parameter note, modifying calls pass
            // a client, and callers with an outer transaction may pass null.
            await ExecuteAmountLogic((logic, _) =>
            {
                logic.UseMemberCardProcess(memberCard, usedFromType, hasCheckCardPwd);
                return Task.CompletedTask;
            }, true, db);
        }

        /// <summary>
        /// 订单合并 pdf170
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task HandleMergeOrderAsync(MergeOrderParamVModel param)
        {
            await ExecuteAmountLogic((logic, _) =>
            {
                // The out value from the merge is discarded, so this method returns nothing about
                // the merged order.
                logic.HandleMergeOrderProcess(param, out _);
                return Task.CompletedTask;
            }, true);
        }

        /// <summary>
        /// 重印系统执行会员充值卡余额支付
        /// </summary>
        /// <param name="memberCard">会员充值卡信息</param>
        public async Task ReprintSystemCardAmount(CardDetailVModel memberCard)
        {
            // The logic runs only when the supplied card differs from _orderLogic.CardInfo by
            // ObjectCopyUtil.AreEqual. Passing the card already held skips ExecuteAmountLogic
            // entirely.
            if (!ObjectCopyUtil.AreEqual(memberCard, _orderLogic.CardInfo))
            {
                await ExecuteAmountLogic((logic, _) =>
                {
                    logic.ReprintSystemCardAmountProcess(memberCard);
                    return Task.CompletedTask;
                }, true);
            }
        }

        /// <summary>
        /// 取消会员卡支付 pdf165
        /// </summary>
        public async Task CancelMemberCardPayAsync()
        {
            await ExecuteAmountLogic((logic, _) =>
            {
                logic.CancelMemberCardPay();
                return Task.CompletedTask;
            }, true);
        }

        /// <summary>
        /// 回滚会员卡psid金额到总积分
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public async Task RollBackMemberCardPsid2TOAmount(long activityId)
        {
            await ExecuteAmountLogic((logic, _) =>
            {
                logic.RollBackMemberCardPsid2TOAmountProcess(activityId);
                return Task.CompletedTask;
            }, true);
        }

        /// <summary>
        /// 锁定优惠券 pdf335
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task LockCouponAsync(LockOrderParamVModel param)
        {
            await ExecuteAmountLogic((logic, _) =>
            {
                logic.CouponLockProcess(param);
                return Task.CompletedTask;
            }, true);
        }

        /// <summary>
        /// 手动搞零
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task ManualRoundoffAsync(ManualRoundoffParamVModel param)
        {
            // Round-off runs only for a positive amount; 0 or a negative value returns without
            // calling the logic.
            if (param.Amount > 0)
            {
                await ExecuteAmountLogic((logic, _) =>
                {
                    // Both out results of the round-off are discarded.
                    logic.ManualRoundoffProcess(param, out _, out _);
                    return Task.CompletedTask;
                }, true);
            }
        }

        /// <summary>
        /// 执行切换时的优惠券锁定
        /// </summary>
        /// <returns></returns>
        public async Task ItemSwitchCouponLockAsync(ItemSwitchOrderParam param)
        {
            // This is the only call here that passes false to ExecuteAmountLogic.
            await ExecuteAmountLogic((logic, _) =>
            {
                logic.ItemSwitchCouponLockProcess(param);
                return Task.CompletedTask;
            }, false);
        }

        /// <summary>
        /// 支付定制活动价格上限值
        /// </summary>
        /// <param name="activityIds"></param>        
        public async Task PaymentCustomizedActivityCeiling(List<long> activityIds, MemberEquitiesCardVModel equitiesCard)
        {
            await ExecuteAmountLogic((logic, _) =>
            {
                // The equities card goes to the logic together with the activity ids; this method
                // adds no checks of its own.
                logic.PaymentCustomizedActivityCeilingProcess(activityIds, equitiesCard);
                return Task.CompletedTask;
            }, true);
        }

        /// <summary>
        /// 处理订单使用的定制活动（消费参与充值+赠送场景）
        /// </summary>
        /// <param name="activityIds"></param>
        /// <returns></returns>
        public async Task HandleOrderUsedCardAsync(List<long> activityIds)
        {
            await ExecuteAmountLogic((logic, _) =>
            {
                // The whole id list is passed through; an empty list is not filtered out here.
                logic.HandleOrderUsedCardProcess(activityIds);
                return Task.CompletedTask;
            }, true);
        }

        /// <summary>
        /// 退回使用定制活动的卡片
        /// </summary>
        /// <param name="activityId"></param>
        public async Task NotOrderUsedCardAsync(long activityId)
        {
            await ExecuteAmountLogic((logic, _) =>
            {
                // Takes one activity id, whereas HandleOrderUsedCardAsync takes a list.
                logic.NotOrderUsedCardProcess(activityId);
                return Task.CompletedTask;
            }, true);
        }
    }
}
