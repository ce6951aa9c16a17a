/*
 * Validates return-dish requests and reverses member-card payments on a consumption. The list
 * overload groups the card items to be returned by card, then walks that card's recorded payments
 * from largest to smallest, taking the return amount off each in turn. Each refund is sent as an
 * HQMemberPaymentDTO to ROMMemberProxy.MemberConsume, and any SQL in the reply is collected, along
 * with updates to consumption_member_trade. When the returned sum equals everything paid with a
 * card, one combined refund replaces the per-payment ones. After all cards, the consumption is
 * marked unsynced, both SQL batches run, and the touched payment rows are saved.
 */
namespace DALLALIN.RMS.Services
{
    using Business;
    using Business.Infrastructure;
    using DTO;
    using DTO.DataModel;
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// The checks run in order and stop at the first failure, so a null parameter is reported
        /// before the dish id, the quantity or the payment items are read.
        /// </summary>
        public static void ReturnDishParameterValidate(ReturnDishParameterDTO parameter)
        {
            if (parameter == null)
            {
                throw new MessageException(ROMConfig.ReturnDishDescption + "参数不能为空");
            }
            else if (parameter.OrderDishId <= 0)
            {
                throw new MessageException("需要退的商品不能为空");
            }
            else if (parameter.ReturnNum <= 0)
            {
                throw new MessageException(ROMConfig.ReturnDishDescption + "数量不能小于等于0");
            }
            else if (parameter.PaymentItems != null && parameter.PaymentItems.Find(m => m.PatternInfo.PaymentPatternType == 32) != null)//票券
            {
                throw new MessageException("使用了票券的订单只能整单退。");
            }
        }

        /// <summary>
        /// 处理退会员卡付款
        /// </summary>
        /// <param name="returnPaymentItem"></param>
        /// <param name="hasPayments"></param>
        /// <param name="consumptionId"></param>
        private static void HandleMemberPaymentReturn(IPaymentItem returnPaymentItem, List<ConsumptionPaymentInfo> hasPayments, long consumptionId)
        {
            // Only recorded payments with the same PaymentId as the item are passed on, so the
            // list overload settles that one payment record.
            var sameMemberPayment = hasPayments.FindAll(o => o.PaymentId == returnPaymentItem.PaymentId);
            HandleMemberPaymentReturn(new List<IPaymentItem>() { returnPaymentItem }, sameMemberPayment, consumptionId);
        }

        /// <summary>
        /// 处理退会员卡付款
        /// </summary>
        /// <param name="returnPaymentItems"></param>
        /// <param name="hasPayments"></param>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        private static List<HQMemberPaymentDTO> HandleMemberPaymentReturn(List<IPaymentItem> returnPaymentItems, List<ConsumptionPaymentInfo> hasPayments, long consumptionId)
        {
            var result = new List<HQMemberPaymentDTO>();

            if (returnPaymentItems == null || hasPayments == null)
            {
                return result;
            }

            // Only member-card items with a non-zero amount go on; if none are left, the method
            // returns an empty list and writes nothing to the database.
            returnPaymentItems = returnPaymentItems.FindAll(o => o.PatternType == PaymentPatternType.MemberCard && o.Amount != 0);

            if (returnPaymentItems == null || returnPaymentItems.Count == 0)
            {
                return result;
            }
            var memberPayments = new List<MemberCardPaymentItem>();
            foreach (var p in returnPaymentItems)
            {
                var memberPay = p as MemberCardPaymentItem;
                // Every card being refunded must appear among the recorded payments, otherwise the
                // whole return is rejected before any refund is sent.
                if (!hasPayments.Exists(o => o.MemberCardId == memberPay.MemberCardId))
                {
                    throw new MessageException("付款错误");
                }
                memberPayments.Add(memberPay);
            }
            var sameMemberPayments = hasPayments.FindAll(o => o.MemberCardId > 0 && o.MemberId > 0);//开卡会员卡
            // The return amounts are summed per card, so several items on one card become a single
            // amount to take off.
            var PaidUps = memberPayments.GroupBy(o => o.MemberCardId).ToDictionary(k => k.Key, v => v.Sum(o => o.Amount));//Keys<MemberCardId,PaidUp>
            List<ConsumptionPaymentInfo> items = new List<ConsumptionPaymentInfo> { };
            StringBuilder sql = new StringBuilder();
            StringBuilder id_sql = new StringBuilder();
            foreach (var memberCardId in PaidUps.Keys)//退款卡号
            {
                // Largest payments come first, so the return uses up whole payments before a
                // smaller one is only partly reduced.
                var returnMoney = sameMemberPayments.FindAll(o => o.MemberCardId == memberCardId).OrderByDescending(o => o.PaymentMoney).ToList();//根据支付金额排序
                var returnPaidUp = Math.Abs(PaidUps[memberCardId]);
                //增加问题：同一卡号两种情况（先获取卡号都付款类型的money,进行一次性问题判断）
                bool is_one_time = hasPayments.Where(o => o.MemberCardId == memberCardId).Sum(o => o.PaymentMoney) == returnPaidUp;
                List<HQMemberPaymentDTO> memInfo = new List<HQMemberPaymentDTO> { };
                foreach (var p in returnMoney)
                {
                    HQMemberPaymentDTO hq = new HQMemberPaymentDTO();
                    hq.ComsunptionId = consumptionId;
                    hq.IsPay = false;
                    hq.MemberCardId = (uint)memberCardId;
                    hq.MemberId = (uint)p.MemberId;
                    hq.OperationId = (uint)ServiceContext.Current.User.StaffId;

                    // Once the return is fully used up, the remaining smaller payments are left
                    // untouched.
                    if (returnPaidUp == 0)
                    {
                        break;
                    }
                    hq.SelfMoney = p.PrincipalAmount;
                    hq.Amount = p.PaymentMoney;
                    // Partial case: the payment keeps the difference and the refund is sent to
                    // MemberConsume at once. For example, a payment of 30 with 10 left to return
                    // keeps 20.
                    if (p.PaymentMoney > returnPaidUp)
                    {
                        p.ActuallyPayMoney = p.PaymentMoney = p.PaymentMoney - returnPaidUp;
                        hq.ReturnMoney = returnPaidUp;
                        hq.IsReturnAll = false;

                        result.Add(hq);
                        var resultDto = ROMMemberProxy.Instance.MemberConsume(hq);
                        if (resultDto != null && !string.IsNullOrWhiteSpace(resultDto.Sql))
                        {
                            sql.Append(resultDto.Sql);
                            if (!hq.IsReturnAll)
                            {
                                // The principal is reduced by the self-money reported in the
                                // reply, and the sale income is then recalculated from the new
                                // principal and payment money.
                                p.PrincipalAmount = p.PrincipalAmount - resultDto.SelfMoney;
                            }
                        }
                        id_sql.AppendFormat("UPDATE consumption_member_trade SET money_increase=money_increase+{0} WHERE consumption_id={1} AND consumption_payment_id={2} AND status_code=1;", returnPaidUp, consumptionId, p.PaymentId);

                        returnPaidUp = decimal.Zero;
                        p.SaleIncome = MemberCardPaymentItem.CallSaleIncome(p.PaymentTypeId, p.PrincipalAmount, p.PaymentMoney);
                    }
                    else
                    {
                        // Full case: the whole payment is refunded and zeroed. Its refund is not
                        // sent here; it is sent below, either in the combined record or as a
                        // single record.
                        returnPaidUp -= p.PaymentMoney;
                        hq.ReturnMoney = p.PaymentMoney;
                        hq.IsReturnAll = true;
                        id_sql.AppendFormat("UPDATE consumption_member_trade SET money_increase=0 WHERE consumption_id={0} AND consumption_payment_id={1} AND status_code=1;", consumptionId, p.PaymentId);

                        p.ActuallyPayMoney = p.PaymentMoney = p.SaleIncome = p.PrincipalAmount = decimal.Zero;
                    }
                    memInfo.Add(hq);
                    items.Add(p);
                }
                // Sends one combined refund whose amounts are the sums of the per-payment records,
                // and clears principal and sale income on all of this card's payments.
                if (is_one_time)//为真 退库存卡
                {
                    HQMemberPaymentDTO hq = new HQMemberPaymentDTO();
                    hq.ComsunptionId = consumptionId;
                    hq.IsPay = false;
                    hq.MemberCardId = (uint)memberCardId;
                    hq.MemberId = (uint)returnMoney[0].MemberId;
                    hq.OperationId = (uint)ServiceContext.Current.User.StaffId;
                    hq.SelfMoney = memInfo.Sum(o => o.SelfMoney);
                    hq.Amount = memInfo.Sum(o => o.Amount);
                    hq.ReturnMoney = memInfo.Sum(o => o.ReturnMoney);
                    hq.IsReturnAll = true;
                    result.Add(hq);
                    var dto = ROMMemberProxy.Instance.MemberConsume(hq);
                    if (dto != null && !string.IsNullOrWhiteSpace(dto.Sql))
                    {
                        sql.Append(dto.Sql);
                    }
                    foreach (var v in returnMoney)//把原订单金额设为0
                    {
                        v.PrincipalAmount = decimal.Zero;
                        v.SaleIncome = decimal.Zero;
                    }
                }
                else
                {
                    // Without a full-card return, at most one payment per card may be touched. For
                    // example, payments of 30 and 20 with a return of 40 touch both and are
                    // rejected.
                    if (memInfo.Count > 1)
                    {
                        throw new MessageException("同一张会员卡请分开退款");
                    }
                    // A single partial record has already been sent in the loop; only a single
                    // full refund still needs sending.
                    if (memInfo.Count == 1 && memInfo[0].IsReturnAll)
                    {
                        result.Add(memInfo[0]);
                        var singleDto = ROMMemberProxy.Instance.MemberConsume(memInfo[0]);
                        if (singleDto != null && !string.IsNullOrWhiteSpace(singleDto.Sql))
                        {
                            sql.Append(singleDto.Sql);
                        }
                    }
                }
                // Any amount left means this card's member-linked payments could not cover the
                // return.
                if (returnPaidUp > 0)
                {
                    throw new MessageException("付款错误，原付款金额不够退！");
                }
            }

            // Resets SyncStatus to 0 on the consumption, updating only that column.
            ConsumptionInfo item = new ConsumptionInfo { ConsumptionId = consumptionId, SyncStatus = 0 };
            ConsumptionBiz.Instance.UpdateConsumption(item, "SyncStatus");

            // The SQL from MemberConsume runs on the RZB data manager. The money_increase updates
            // run next, on the default data manager.
            DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(sql.ToString());

            DbUtil.DataManager.IData.ExecuteNonQuery(id_sql.ToString());//修改数据库交易信息的money_increase字段
            // Payments reduced to zero get status 0. Each touched payment is then saved with its
            // new amounts.
            items.ForEach(o =>
            {
                if (o.PaymentMoney == decimal.Zero)
                {
                    o.StatusCode = 0;
                }
                ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(o);
            });
            return result;
        }
    }
}
