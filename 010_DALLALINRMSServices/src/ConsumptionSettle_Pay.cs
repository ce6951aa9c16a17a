/*
 * Settles the payments of a consumption. It works out how many uses each voucher payment takes,
 * and it records credit and member-card payments. The credit and member-card handlers each get a
 * SQL statement from a remote proxy. They run it in an XA transaction together with the local
 * payment record, and for cards also with a member trade history row. On any error they roll back
 * and rethrow a MessageException. When the proxy returns no SQL, nothing is written.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// Adds one entry for each ticket payment or third-party group-buy coupon payment and skips
        /// all other payments. It also writes the computed count back to each item's
        /// TicketUseTimes.
        /// </summary>
        public static List<TicketAndTimesParams> GetTicketPayParams(List<IPaymentItem> ticketPayments, List<OrderDishViewModel> dishes)
        {
            var result = new List<TicketAndTimesParams>();
            foreach (var item in ticketPayments)
            {
                bool isTicketOrCredit = item.IsTicketPay;
                // A third-party group-buy coupon is counted as a ticket payment even when
                // IsTicketPay is false.
                if (PaymentPatternBiz.Instance.IsThirdCouponPay(item.PatternInfo))//第三方团购扣劵的，也按优惠劵作为劵付款的算
                {
                    isTicketOrCredit = true;
                }

                if (!isTicketOrCredit) //优惠劵付款
                    continue;
                //计算当前优惠劵的使用次数或优惠次数
                if (item.TicketPatternType == (int)DALLALIN.RMS.BusinessLogicCommon.Models.TicketPatternType.TimesTicket) //计时类的优惠劵,并且是等价兑换劵
                {
                    // Only the first exchange dish is used, so the list must not be empty.
                    TicketExchangeDishModel exchangeDish = item.TicketData.ExchangeDishes[0];
                    // Adds up DishNum for dishes already marked as paid by this ticket, leaving
                    // out dishes inside a package.
                    decimal countTime = dishes.Where(o => o.IsFreeDish == (int)FreeDishType.TicketPart && o.CouponOfferId == item.TicketId
                         && o.IsPackageDishChild == false).Sum(o => o.DishNum);//套餐内的菜品不计数
                    // Adds up the real quantity of unmarked, unreturned dishes that match the
                    // exchange dish and unit. The total is then capped at the exchange dish's
                    // DishNum.
                    decimal discountTime = dishes.Where(d => d.IsFreeDish == (int)FreeDishType.None && d.ReturnOrderDishId == 0 && d.RealDishNum > 0 && d.DishId == exchangeDish.DishId && d.DishPortionsId == exchangeDish.UnitId).Sum(d => d.RealDishNum);
                    if (discountTime >= exchangeDish.DishNum)
                        discountTime = exchangeDish.DishNum;
                    // For example, countTime 2 and discountTime 5 capped to 1 gives Ceiling(3) =
                    // 3. A total of 1.5 would round up to 2.
                    item.TicketUseTimes = (int)Math.Ceiling(discountTime + countTime);
                    result.Add(new TicketAndTimesParams { TicketId = (uint)item.TicketId, ConsumeTimes = item.TicketUseTimes });
                }
                else //计次付款的优惠劵,使用次数就是1
                {
                    // A count-type ticket uses exactly one time per payment.
                    item.TicketUseTimes = 1;
                    result.Add(new TicketAndTimesParams { TicketId = (uint)item.TicketId, ConsumeTimes = 1 });
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing unless the pattern is Voucher. Otherwise it wraps the pair in a one-element
        /// list and calls the list overload with true.
        /// </summary>
        private void TicketPayment(IPaymentItem item, ConsumptionPaymentInfo payment)
        {
            if (item.PatternType != PaymentPatternType.Voucher)
                return;
            TicketPayment(new List<Tuple<IPaymentItem, ConsumptionPaymentInfo>>
            {
                new Tuple<IPaymentItem, ConsumptionPaymentInfo>(item,payment)
            }, true);
        }

        /// <summary>
        /// Does nothing unless the pattern is Credit. The DTO is sent with CreditDetailId 0, and
        /// the operator is the current user's StaffId.
        /// </summary>
        private void CreditPayment(IPaymentItem item, ConsumptionPaymentInfo payment)
        {
            if (item.PatternType != PaymentPatternType.Credit)
                return;
            CreditPaymentItem creditItem = item as CreditPaymentItem;
            HQMemberCreditDTO dto = new HQMemberCreditDTO()
            {
                BusinessDate = Consumption.BusinessDate,
                BusinessTimespanId = (uint)Consumption.BusinessTimespanId,
                ConsumptionId = Consumption.ConsumptionId,
                CreditDetailId = 0,
                CreditorId = (uint)creditItem.CreditorId,
                IsMember = creditItem.IsMember,
                MemberId = (uint)creditItem.MemberId,
                Money = creditItem.Amount,
                OperationId = (uint)Business.Infrastructure.ServiceContext.Current.User.StaffId,
            };
            var mySql = ROMCreditProxy.Instance.MemberCredit(dto);
            // An empty statement returns early, so no payment record is added.
            if (string.IsNullOrWhiteSpace(mySql))
            {
                return;
            }

            TransactionManager tm = null;
            tm = DbUtil.GetTransactionManager();
            try
            {
                tm.XAStart();
                if (!string.IsNullOrWhiteSpace(mySql))
                {
                    // The scalar is the new credit detail id. If it can't be converted it becomes
                    // 0, and a value of 0 or less throws, which rolls the transaction back.
                    object id = DbUtil.DataManagers.RZB.IData.ExecuteScalar(mySql);
                    payment.CreditDetailId = Infrastructure.TryConvertUtil.ToInt(id, 0);
                    if (payment.CreditDetailId <= 0)
                        throw new MessageException("挂账失败");
                    creditItem.CreditDetailId = payment.CreditDetailId;
                }
                // The payment is added after CreditDetailId is set, so the stored record carries
                // the credit link, and it is saved in the same transaction.
                ConsumptionPaymentBiz.Instance.Add(payment);
                tm.XACommit();
            }
            catch (Exception err)
            {
                // Clears the pools for this error, rolls back, and logs. The rethrow keeps only
                // the message, not the original exception type.
                DbUtil.ClearPools(err);
                tm.XARollback();
                LogUtil.Error("挂账付款错误", err);
                throw new MessageException("挂账付款错误：" + err.Message);
            }
        }

        /// <summary>
        /// Does nothing unless the pattern is MemberCard. No self money or return money is sent,
        /// and the operator is the card item's AuthorUserId.
        /// </summary>
        private void MemberCardPay(IPaymentItem item, ConsumptionPaymentInfo payment)
        {
            if (item.PatternType != PaymentPatternType.MemberCard)
                return;
            var cardItem = item as MemberCardPaymentItem;
            HQMemberPaymentDTO paymentDTO = new HQMemberPaymentDTO();
            paymentDTO.ComsunptionId = Consumption.ConsumptionId;
            paymentDTO.Amount = cardItem.Amount;
            paymentDTO.IsPay = true;
            paymentDTO.IsReturnAll = false;
            paymentDTO.MemberCardId = (uint)cardItem.MemberCardId;
            paymentDTO.MemberId = (uint)cardItem.MemberId;
            paymentDTO.OperationId = (uint)cardItem.AuthorUserId;
            paymentDTO.ReturnMoney = 0;
            paymentDTO.SelfMoney = 0;

            HQMemberSettleResult paymentResult = null;
            paymentResult = ROMMemberProxy.Instance.MemberConsume(paymentDTO);
            if (paymentResult == null || string.IsNullOrWhiteSpace(paymentResult.Sql))
                return;

            TransactionManager tm = null;
            tm = DbUtil.GetTransactionManager();
            try
            {
                tm.XAStart();
                DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(paymentResult.Sql);
                // SelfMoney becomes the principal before CalcSaleIncome runs, so the sale income
                // is computed from the updated principal.
                cardItem.PrincipalAmount = paymentResult.SelfMoney;
                cardItem.CalcSaleIncome();
                payment.SaleIncome = cardItem.SaleIncome;
                payment.PrincipalAmount = cardItem.PrincipalAmount;
                ConsumptionPaymentBiz.Instance.Add(payment);
                //写入会员交易历史
                ConsumptionMemberTradeInfo memberTrade = new ConsumptionMemberTradeInfo();
                var member = paymentResult.Member;
                memberTrade.CardTypeName = member.LevelName;
                memberTrade.MemberCardId = member.MemberCardId;
                memberTrade.CreatedOn = RMSDateTime.Now;
                memberTrade.MemberCardNo = member.MemberCardNo;
                memberTrade.MemberCouponName = member.CouponName;
                memberTrade.MemberName = member.MemberName;
                memberTrade.MemberNumber = member.MemberNumber;
                memberTrade.MemberPhone = member.Mobile;
                memberTrade.MoneyIncrease = -cardItem.Amount;
                // For example, ActualMoney 500 and an amount of 120 give MoneyIncrease -120 and
                // MoneyRemain 380.
                memberTrade.MoneyRemain = member.ActualMoney + memberTrade.MoneyIncrease;
                memberTrade.ScoreRemain = member.Score;
                memberTrade.ConsumptionId = Consumption.ConsumptionId;
                // PaymentId is read after the payment Add call, which links this history row to
                // that payment.
                memberTrade.ConsumptionPaymentId = payment.PaymentId;
                memberTrade.StatusCode = 1;
                ConsumptionMemberTradeBiz.Instance.Add(memberTrade);//会员交易历史记录信息
                // The remote SQL, the payment and the trade history row are committed together, or
                // all rolled back together.
                tm.XACommit();
            }
            catch (Exception err)
            {
                DbUtil.ClearPools(err);
                tm.XARollback();
                LogUtil.Error("会员付款错误", err);
                throw new MessageException("会员付款错误：" + err.Message);
            }
        }
    }
}
