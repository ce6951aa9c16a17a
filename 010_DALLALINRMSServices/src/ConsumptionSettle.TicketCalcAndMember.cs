/*
 * Works out how much each coupon-type payment covers during settlement. It also loads member
 * cards, assigns or removes members, records invoices and lists the order's dishes.
 * CalculateTickPayment runs in a fixed order: exchange-dish tickets through
 * CalculateTickExchageDishMoneyPayment, then discount tickets, then threshold (ExchangeMoney)
 * tickets, then cash-value (ExchangeDishMoney) tickets, each stage drawing down a shared remaining
 * amount. Member card loading records failures per card in MemberCardError instead of throwing,
 * and DeleteErrorMemberCard later unassigns those cards and reloads. Assigning a member persists
 * IDs and the discount flag, and may cancel member pricing depending on the card type and the
 * payments already used; otherwise it reloads the order and recalculates amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        #region 第三方券支付（抵用券，代金券，折扣券，兑换券）

        /// <summary>
        /// Rewrites Amount and FaceAmount on the selected ticket payments, reading
        /// TotalPayableAmount, NotUseTicketDishAmount and the current order dishes. Each stage sees
        /// the amount left by the stages before it, so reordering the stages changes how much each
        /// ticket covers.
        /// </summary>
        private void CalculateTickPayment()
        {
            // Selects voucher payments plus third-platform payments that carry a ticket ID and
            // whose pattern is a third-party coupon; other payment items are left untouched.
            var ticketPayments = UsedPaymentItems.FindAll(o => o.PatternType == PaymentPatternType.Voucher || (o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.TicketId > 0 && PaymentPatternBiz.Instance.IsThirdCouponPay(o.PatternInfo)));
            if (ticketPayments == null || ticketPayments.Count == 0) return;

            // This sum uses the Amount values the exchange tickets hold on entry, before
            // CalculateTickExchageDishMoneyPayment resets and recomputes the exchange-dish ones;
            // items without TicketData add nothing.
            decimal ticketDishAmount = 0M;//抵菜金额
            ticketPayments.ForEach(o =>
            {
                if (o.TicketData == null) return;
                if (o.TicketPatternType == (int)TicketPatternType.ExchangeDish || o.TicketPatternType == (int)TicketPatternType.ExchangeDishMoney) ticketDishAmount += o.Amount;
            });

            //总消费金额-券抵菜金额-未使用券抵菜的退单菜品金额
            decimal needPayAmount = TotalPayableAmount - (NotUseTicketDishAmount + ticketDishAmount);
            //超过总需支付金额，则最大也仅支付 总需支付金额
            if (needPayAmount > TotalPayableAmount) needPayAmount = TotalPayableAmount;
            // Example: total 200, returned dishes not covered by tickets 30 and ticket dish amount
            // 50 give 120; a negative result becomes 0.
            if (needPayAmount < 0) needPayAmount = 0;

            // Unlike needPayAmount, this budget ignores NotUseTicketDishAmount and is not clamped,
            // so it can be negative, in which case the exchange step allocates nothing.
            decimal exchangeDishMoneyCanPayAmount = TotalPayableAmount - ticketDishAmount;//兑换菜金额

            decimal exchangeDishMoney = CalculateTickExchageDishMoneyPayment(ticketPayments, exchangeDishMoneyCanPayAmount);

            // This can go below zero when the exchange tickets cover more than needPayAmount. The
            // discount step below subtracts from it without clamping; the result is clamped at 0
            // before the voucher and cash tickets are worked out.
            decimal lastNeedPayAmount = needPayAmount - exchangeDishMoney;

            // Shared across all discount tickets, so an order dish discounted by one ticket is
            // skipped by every later one.
            var hasUsedDiscountOrderDishId = new List<long>();
            //计算折扣券可抵省菜品内容 折扣额先抵扉减原价菜

            ticketPayments.ForEach(o =>
            {
                //折扣券 计算支付金额
                if (o.TicketPatternType == (int)TicketPatternType.Discount)
                {
                    List<string> detailInfo = new List<string>();
                    decimal amount = 0M;
                    // Candidates are unreturned, non-free dishes with remaining quantity and no
                    // coupon offer. The highest original price comes first, ties going to the
                    // smaller remaining count, so with several matching tickets the first ticket
                    // in the list takes the costliest dishes.
                    var dishes = NotExistsPackageSubDishes.FindAll(v => v.RealDishNum > 0 && v.IsFreeDish == 0 && v.CouponOfferId == 0 && v.ReturnOrderDishId == 0)
                                                          .OrderByDescending(x => x.DishPriceOrg)
                                                          .ThenBy(y => y.DishNum - y.DishReturnCount)
                                                          .ToList();
                    foreach (var dish in dishes)
                    {
                        // Dishes whose Discount is already below 100 are skipped, so a discount
                        // ticket never stacks on an existing discount.
                        if (hasUsedDiscountOrderDishId.Contains(dish.OrderDishId) || dish.Discount < 100) continue;
                        // The ticket's Amt is read as a percentage: 88 gives a discount value of
                        // 88, while anything at or above 100 becomes 100 and the dish is skipped
                        // because nothing would be reduced. Fractions are truncated by the int
                        // cast.
                        int discount = (int)o.TicketData.Amt;
                        if (discount >= 100) discount = 100;
                        if (discount == 100) continue;
                        var d = _baseDishes.Find(t => t.DishId == dish.DishId);
                        // The dish's catalogue entry must exist and allow rate discounts
                        // (IsRateDiscount non-zero).
                        if (d == null || d.IsRateDiscount == 0) continue;
                        // Working on a deep copy leaves the order's own dish untouched; only the
                        // computed amount and the remark come out of this step.
                        OrderDishViewModel newDish = ObjectCopyUtil.DeepCloneByEmit(dish, null);
                        bool hasError = false;
                        // A ticket with no ExchangeDishes applies to every candidate dish;
                        // otherwise a dish qualifies only when its DishId and portion ID equal a
                        // listed DishId and UnitId. hasError is set true exactly when the dish
                        // qualifies.
                        if (o.TicketData.ExchangeDishes == null || o.TicketData.ExchangeDishes.Count() == 0)
                        {
                            //无特殊菜品，是全品券
                            newDish.NormalDiscount = discount;
                            hasError = true;
                        }
                        else
                        {
                            foreach (var ticketDish in o.TicketData.ExchangeDishes)
                            {
                                if (newDish.DishId == ticketDish.DishId && newDish.DishPortionsId == ticketDish.UnitId)
                                {
                                    newDish.NormalDiscount = discount;
                                    hasError = true;
                                    break;
                                }
                            }
                        }
                        if (hasError)
                        {
                            // Subtracting the returned count makes the copy price only the
                            // quantity still kept before CalculateDishInfoAmount recalculates its
                            // DiscountAmount.
                            newDish.DishNum -= newDish.DishReturnCount;
                            hasUsedDiscountOrderDishId.Add(newDish.OrderDishId);
                            BusinessService.Instance.CalculateDishInfoAmount(newDish);
                            amount += newDish.DiscountAmount;
                            // Each entry has the form OrderDishId&discount&NormalDiscountAmount;
                            // the entries are joined with commas into the payment's Remark.
                            detailInfo.Add(string.Join("&", new List<string>()
                            {
                                newDish.OrderDishId.ToString(),
                                discount.ToString(),
                                newDish.NormalDiscountAmount.ToString("g0")
                            }));
                        }
                    }

                    // A DiscountMaxAmt of 0 or less means no cap. Example: discounts totalling 45
                    // with a cap of 30 give 30. The amount is not limited by what is still to pay.
                    if (o.TicketData.DiscountMaxAmt > 0M && amount > o.TicketData.DiscountMaxAmt)
                    {
                        amount = o.TicketData.DiscountMaxAmt;
                    }
                    lastNeedPayAmount -= amount;
                    o.FaceAmount = amount;
                    o.Amount = amount;

                    o.Remark = string.Join(",", detailInfo);
                }
            });

            // From here the remaining amount is never negative, so threshold and cash-value
            // tickets cannot add value beyond what is owed.
            if (lastNeedPayAmount < 0M) lastNeedPayAmount = 0M;

            //再计算其他券的支付金额
            ticketPayments.ForEach(o =>
            {
                //抵用券 计算支付金额
                if (o.TicketPatternType == (int)TicketPatternType.ExchangeMoney)
                {
                    // The number of times the threshold is met is floor(remaining /
                    // SpendingMoney), limited by PerOrderUseNum unless that is -1, which means no
                    // limit. Example: 250 left, threshold 100, Amt 20, limit 1 gives 1×20 = 20. A
                    // SpendingMoney of 0 or -1 is no threshold, which is met once.
                    int times = o.TicketData.SpendingMoney > 0M ? (int)(lastNeedPayAmount / o.TicketData.SpendingMoney) : 1;
                    // Example: with 50 left and a threshold of 100, times is 0 and payAmount is 0.
                    // With no threshold and 0 left, the face value is computed but clamped to 0
                    // below.
                    decimal payAmount = Math.Min(times, (o.TicketData.PerOrderUseNum == -1) ? times : o.TicketData.PerOrderUseNum) * o.TicketData.Amt;

                    o.Amount = payAmount;
                    if (o.Amount > lastNeedPayAmount)
                    {
                        o.Amount = lastNeedPayAmount;
                    }
                    lastNeedPayAmount -= o.Amount;
                    if (lastNeedPayAmount <= 0M)
                    {
                        lastNeedPayAmount = 0;
                    }
                    o.FaceAmount = o.Amount;
                }
            });

            // Cash-value tickets are applied in list order using their existing FaceAmount, each
            // taking at most what remains. Example: 40 left and two tickets of 30 give 30 and 10.
            // FaceAmount itself is not changed here.
            ticketPayments.ForEach(o =>
            {
                //代金券 计算支付金额
                if (o.TicketPatternType == (int)TicketPatternType.ExchangeDishMoney)
                {
                    //代金券金额大于等于需支付金额
                    if (o.FaceAmount > lastNeedPayAmount)
                    {
                        o.Amount = lastNeedPayAmount;
                    }
                    else
                    {
                        //代金券金额小于需支付金额
                        o.Amount = o.FaceAmount;
                    }
                    lastNeedPayAmount -= o.Amount;
                    if (lastNeedPayAmount <= 0M)
                    {
                        lastNeedPayAmount = 0;
                    }
                }
            });
        }

        /// <summary>
        /// Allocates exchange-dish tickets to the totals of the dishes they list and returns the
        /// sum allocated, never more than a positive starting budget. It loads missing ticket data,
        /// then resets and recomputes Amount and FaceAmount on each exchange-dish ticket.
        /// </summary>
        private decimal CalculateTickExchageDishMoneyPayment(List<IPaymentItem> ticketPayments, decimal exchangeDishMoneyCanPayAmount)
        {
            decimal totalAmount = 0M;

            //换菜券支付
            List<IPaymentItem> exchangeTickets = ticketPayments.FindAll(o => o.TicketPatternType == (int)TicketPatternType.ExchangeDish);
            if (exchangeTickets == null || exchangeTickets.Count == 0) return totalAmount;

            // Tickets lacking TicketData are gathered so their data is fetched in one proxy call
            // instead of one call per ticket.
            var needQueryTicketIds = new List<uint>();
            exchangeTickets.ForEach(o =>
            {
                if (o.TicketData == null)
                {
                    needQueryTicketIds.Add((uint)o.TicketId);
                }
            });
            if (needQueryTicketIds.Count > 0)
            {
                // Fetched tickets are attached by TicketId only to VoucherPaymentItem or
                // GrouponPaymentItem. Any other item type, or an ID the proxy does not return,
                // gets no data and is later only logged as a warning.
                var tickets = ROMTicketProxy.Instance.GetTickPaymentModels(needQueryTicketIds);
                exchangeTickets.ForEach(o =>
                {
                    if (o.TicketData == null)
                    {
                        var ticket = tickets.Find(t => t.TicketId == o.TicketId);
                        if (ticket != null)
                        {
                            if (o is VoucherPaymentItem)
                            {
                                ((VoucherPaymentItem)o).Ticket = ticket;
                            }
                            else if (o is GrouponPaymentItem)
                            {
                                ((GrouponPaymentItem)o).Ticket = ticket;
                            }
                        }
                    }
                });
            }

            // Ordering uses the Amount values held before the reset below, so tickets that covered
            // more in the previous calculation are tried first.
            var tempTicketPayments = exchangeTickets.OrderByDescending(o => o.Amount).ToList();


            //计算菜品售价之和,并进行降序排序
            var dishes = NotExistsPackageSubDishes.FindAll(o => o.IsFreeDish == 0)
                                                  .GroupBy(k => new { k.DishId, UnitId = k.DishPortionsId }, v => v.DishSaleAmount)
                                                  .ToDictionary(k => k, v => v.Sum());
            // Dish groups are keyed by dish and portion and sum DishSaleAmount over non-free
            // dishes that are not package children; the dictionary is rebuilt from a sequence
            // sorted by total, largest first. Example: two lines of the same dish and portion at
            // 20 and 30 form one group of 50.
            dishes = dishes.OrderByDescending(k => k.Value).ToDictionary(k => k.Key, v => v.Value);

            //将抵消的金额依次初始化为0
            tempTicketPayments.ForEach(o =>
            {
                // Remaining value per ticket is computed from its full Amt; without this reset,
                // amounts from an earlier run would be counted again.
                o.Amount = o.FaceAmount = 0;
            });

            //计算每个菜品的换菜金额，并将换菜券对比当前菜的换菜金额的差值与换菜券面值进行对比
            foreach (var dish in dishes.Keys)
            {
                //菜品的换菜金额
                var currentDishAmount = dishes[dish];
                //循环当前返回的券数据
                foreach (var ticket in tempTicketPayments)
                {
                    //可抵扣金额小于等于0，则跳出循环
                    if (exchangeDishMoneyCanPayAmount <= 0) break;

                    var ticketData = ticket.TicketData;
                    if (ticketData == null)
                    {
                        LogUtil.Warn("未能找到对应的抵扣券信息！");
                    }
                    else
                    {
                        //根据菜品找到相应的券信息
                        if (ticketData.ExchangeDishes.Exists(t => t.DishId == dish.Key.DishId && t.UnitId == dish.Key.UnitId))
                        {
                            //当前换菜券剩余的换菜金额
                            var remainDishAmount = ticketData.Amt - ticket.Amount;

                            // Amount accumulates across dish groups, so one ticket can cover
                            // several listed dishes until its Amt is used up.
                            if (remainDishAmount <= 0 || exchangeDishMoneyCanPayAmount <= 0) continue;

                            //券面值大于等于菜品售价，计算支付金额
                            if (remainDishAmount >= currentDishAmount)
                            {
                                //券面值大于等于可抵御菜的金额，则直接累加金额
                                if (exchangeDishMoneyCanPayAmount >= currentDishAmount)
                                {
                                    // When the ticket's remaining value covers the whole group,
                                    // the group is paid in full, or the budget is used up if it
                                    // runs short; either way the group is treated as covered.
                                    ticket.Amount += currentDishAmount;
                                    totalAmount += currentDishAmount;
                                    exchangeDishMoneyCanPayAmount -= currentDishAmount;
                                }
                                else
                                {
                                    ticket.Amount += exchangeDishMoneyCanPayAmount;
                                    totalAmount += exchangeDishMoneyCanPayAmount;
                                    exchangeDishMoneyCanPayAmount = 0;
                                }

                                currentDishAmount = 0M;
                            }
                            else
                            {
                                // The ticket covers only part of the group: it gives its whole
                                // remaining value, or the rest of the budget, and the uncovered
                                // part is left for the next ticket. Example: Amt 30, group 50 and
                                // budget 100 leave the ticket at Amount 30, the budget at 70 and
                                // 20 of the group for the next matching ticket.
                                if (exchangeDishMoneyCanPayAmount >= remainDishAmount)
                                {
                                    ticket.Amount += remainDishAmount;
                                    totalAmount += remainDishAmount;
                                    exchangeDishMoneyCanPayAmount -= remainDishAmount;

                                    currentDishAmount -= remainDishAmount;
                                }
                                else
                                {
                                    ticket.Amount += exchangeDishMoneyCanPayAmount;
                                    totalAmount += exchangeDishMoneyCanPayAmount;
                                    exchangeDishMoneyCanPayAmount = 0;

                                    currentDishAmount -= exchangeDishMoneyCanPayAmount;
                                }
                            }
                            // FaceAmount mirrors the allocated Amount, so for exchange-dish
                            // tickets both report what was actually covered, not the printed
                            // value.
                            ticket.FaceAmount = ticket.Amount;
                        }
                        // Once a group is fully covered, no further tickets are tried on it and
                        // the walk moves on to the next dish group.
                        if (currentDishAmount <= 0)
                        {
                            break;
                        }
                    }
                }
            }
            return totalAmount;
        }
        #endregion

        /// <summary>
        /// Applies the configured rounding-off of small change to an amount. The config may be
        /// passed in or, when null, is loaded from business settings; if no setting exists, a
        /// MessageException is thrown.
        /// </summary>
        public static decimal CalculateSmallAmount(decimal amount, DiningConfigInfo config)
        {
            if (config == null)
            {
                config = BusinessSettingBiz.Instance.GetDiningConfig();
                if (config == null) throw new MessageException("");
            }
            // Zero or negative amounts, and configurations with automatic rounding switched off,
            // are returned unchanged.
            if (amount <= 0 || config.IsAutoCutChange != 1) return amount;
            var rule = (WipingZeroAlgorithmRules)config.CutChangeRule;

            // The rule type selects a unit of 10, 1 or 0.1, which is passed with the rule to
            // ConsumtpionAmountLogicBiz.CalculateSmallAmount; any other type leaves the amount as
            // it is.
            if (config.CutChangeRuleType == (int)CutChangeRuleType.Ten) //舍整到10
            {
                return ConsumtpionAmountLogicBiz.CalculateSmallAmount(amount, rule, 10);
            }

            if (config.CutChangeRuleType == (int)CutChangeRuleType.Yuan)//舍零到1
            {
                return ConsumtpionAmountLogicBiz.CalculateSmallAmount(amount, rule, 1);
            }

            if (config.CutChangeRuleType == (int)CutChangeRuleType.Angle) //舍零到0.1
            {
                return ConsumtpionAmountLogicBiz.CalculateSmallAmount(amount, rule, 0.1M);
            }

            return amount;//，其他情况不处理
        }

        /// <summary>
        /// Loads MemberCardInfo for a positive card ID; an ID of 0 or less does nothing. Failures
        /// are recorded through SetMemberCardError rather than thrown.
        /// </summary>
        private void InitMemberCard(int memberCardId)
        {
            if (memberCardId > 0)
            {
                try
                {
                    // When loading from the ROM, the ROM data cache is tried first, then
                    // MemberBiz's cache.
                    if (LoadRomDataType == LoadROMDataType.FromROM || LoadRomDataType == LoadROMDataType.FromROM)
                    {
                        MemberCardInfo = ROMDataCache.GetMemberCard(memberCardId);
                        if (MemberCardInfo == null)
                        {
                            MemberCardInfo = MemberBiz.Instance.TryGetFormCacheFirst(memberCardId);
                        }
                    }
                    // Also catches the case where MemberCardInfo still holds a different card from
                    // an earlier load; the card is then fetched through ROMMemberProxy.
                    if (MemberCardInfo == null || MemberCardInfo.MemberCardId != memberCardId)
                    {
                        MemberCardInfo = ROMMemberProxy.Instance.GetMemberInfoByCardId(memberCardId);
                    }
                    if (MemberCardInfo == null) throw new BusinessException("会员卡不存在或已发生改变！");
                }
                catch (Evt.Framework.Common.BusinessException b)
                {
                    // Business and message exceptions keep their own text; any other exception is
                    // recorded with a fixed network-error message.
                    SetMemberCardError(memberCardId, b.Message);
                }
                catch (Evt.Framework.Common.MessageException m)
                {
                    SetMemberCardError(memberCardId, m.Message);
                }
                catch (Exception)
                {
                    SetMemberCardError(memberCardId, "网络异常");
                }
            }
        }

        /// <summary>
        /// Creates the error map on first use and keeps only the latest message per card ID.
        /// </summary>
        private void SetMemberCardError(int cardId, string msg)
        {
            if (MemberCardError == null) MemberCardError = new Dictionary<int, string>();
            if (MemberCardError.ContainsKey(cardId)) MemberCardError[cardId] = msg;
            else MemberCardError.Add(cardId, msg);
        }

        /// <summary>
        /// Unassigns each failed card if it is the main order's card, then reloads the settlement
        /// once through InitData. With no recorded errors, nothing is reloaded.
        /// </summary>
        public void DeleteErrorMemberCard()
        {
            if (MemberCardError != null && MemberCardError.Count > 0)
            {
                foreach (var cardId in MemberCardError.Keys)
                {
                    DeleteErrorMemberCard(cardId);
                }
                InitData(MainOrder.Order.OrderId);
            }
        }

        /// <summary>
        /// Only the main order's card is unassigned; a card ID not attached to it is ignored.
        /// </summary>
        public void DeleteErrorMemberCard(int cardId)
        {
            if (MainOrder.Order.MemberCardId == cardId)
            {
                UnUseMemberCard(true);
            }
        }

        /// <summary>
        /// Reloads all settlement data for the main order.
        /// </summary>
        public void Refresh()
        {
            InitData(MainOrder.Order.OrderId);
        }

        /// <summary>
        /// 返回订单下所有菜品（除下面子菜品）
        /// </summary>
        public List<OrderDishViewModel> NotExistsPackageSubDishes => Dishes.FindAll(o => !o.IsPackageDishChild);

        /// <summary>
        /// 返回订单下所有菜品
        /// </summary>
        public List<OrderDishViewModel> Dishes
        {
            get
            {
                // A new list is built on each access by concatenating every order's dishes, so
                // callers can filter it freely; when Orders is null the list is empty.
                var dishes = new List<OrderDishViewModel>();
                if (Orders != null)
                {
                    Orders.ForEach(o =>
                    {
                        dishes.AddRange(o.Dishes);
                    });
                }
                return dishes;
            }
        }

        #region Invoice
        /// <summary>
        /// 获取最大可发票金额
        /// </summary>
        /// <returns></returns>
        public decimal GetMaxInvoiceMoney()
        {
            //查询可以开发票的消费金额，须减去找零金额（流水表的发票金额）
            var changeModel = UsedPaymentItems.FindAll(o => o.PatternInfo.IsChange == 1).OrderByDescending(o => o.FaceAmount).FirstOrDefault();
            // The change-giving payment with the largest FaceAmount has ChangeAmount taken off its
            // Amount; other invoiceable payments count in full and non-invoiceable ones not at
            // all. Example: invoiceable cash of 100 with change 20 plus a card payment of 50 gives
            // 130. If the cash pattern is not invoiceable, the change is subtracted nowhere.
            return UsedPaymentItems.Sum(o => o.PatternInfo.IsInvoice != 1 ? 0 : changeModel != o ? o.Amount : o.Amount - ChangeAmount);
        }

        /// <summary>
        /// Stores the invoice amount and remark on the consumption and persists only those two
        /// columns.
        /// </summary>
        public void Invoice(decimal money, string remark)
        {
            Consumption.InvoiceMoney = money;
            Consumption.InvoiceRemark = remark;
            ConsumptionBiz.Instance.UpdateConsumption(Consumption, "InvoiceMoney,InvoiceRemark");
        }
        #endregion

        #region MemberCard
        /// <summary>
        /// Member cards are ignored in PayOrder mode; otherwise the orders are checked first and
        /// the card is applied within a transaction.
        /// </summary>
        public void UseMemberCard(MemberCardViewModel memberCard, UseMemberCouponType memberCouponType = UseMemberCouponType.Auto)
        {
            if (memberCard == null)
            {
                throw new MessageException("不能使用，会员卡信息为空");
            }

            if (Mode == SettleMode.PayOrder) return;
            CheckOrders();

            SetDiningOrderMemeber(memberCard, memberCouponType, true);
        }

        /// <summary>
        /// Writes the member and card IDs to every order and to the consumption, and sets the
        /// member-discount flag from userMemberPreferential. When userTran is false, the caller
        /// manages the transaction. On failure the error is logged and rethrown, with a rollback
        /// only when this method opened the transaction.
        /// </summary>
        public void OnlyUpdateMemberIdAndCardId(int memberId, int cardId, bool userMemberPreferential = false, bool userTran = true)
        {
            try
            {
                if (userTran)
                {
                    DbUtil.DataManager.BeginTransaction();
                }

                foreach (var order in Orders)
                {
                    order.Order.MemberId = memberId;
                    order.Order.MemberCardId = cardId;
                    OrderBiz.Instance.UpdateOrder(order.Order, "MemberId,MemberCardId");
                }
                var consumption = Consumption;
                consumption.MemberCardId = cardId;
                consumption.MemberId = memberId;
                if (userMemberPreferential)
                {
                    consumption.IsUseMemberDiscount = (int)YesOrNo.Yes;
                }
                else
                {
                    consumption.IsUseMemberDiscount = (int)YesOrNo.No;
                }

                ConsumptionBiz.Instance.UpdateConsumption(consumption, "MemberCardId,MemberId,IsUseMemberDiscount");
                if (userTran)
                {
                    DbUtil.DataManager.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                if (userTran)
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                LogUtil.Error("更新会员卡ID出错！", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Applies or removes a member. With a card, SetOrderMember first marks the member discount
        /// as used; then, depending on useCouponType and the card type, member pricing may be
        /// cancelled and the method returns early without reloading. With a null card the member is
        /// removed and the order is reloaded.
        /// </summary>
        public void SetDiningOrderMemeber(MemberCardViewModel memberCard, UseMemberCouponType useCouponType, bool useTran = true)
        {
            if (memberCard != null)
            {
                SetOrderMember(memberCard, useTran);
                // UseCoupon always cancels member pricing; for a card that is not a cross-store
                // member of this shop, the IDs are stored again with the discount flag off.
                if (useCouponType == UseMemberCouponType.UseCoupon)
                {
                    CancelMemberPreferential(useTran);
                    if (!memberCard.IsCrossMember(ShopConfig.Instance.ShopCode))
                    {
                        OnlyUpdateMemberIdAndCardId(memberCard.MemberId, memberCard.MemberCardId, false, useTran);
                    }
                    MemberCardInfo = memberCard;
                    return;
                }
                else if (useCouponType == UseMemberCouponType.Auto)
                {
                    // In Auto mode the card type decides. Pay-only cards keep member pricing only
                    // when every used payment is by member card. Coupon cards need at least one
                    // member card payment and nothing but member card or voucher payments. The
                    // third type needs at least one member card payment. Otherwise pricing is
                    // cancelled as in UseCoupon; other card or coupon types fall through to the
                    // reload.
                    if (memberCard.OnlyStorePayForCoupon == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.Member.MemCardTypeOnlyStorePayForCoupon.IsOnlyCardPayDiscounts)
                    {
                        //面值支付
                        if (UsedPaymentItems.Count <= 0 || !UsedPaymentItems.All(t => t.PatternType == PaymentPatternType.MemberCard))
                        {
                            CancelMemberPreferential(useTran);
                            if (!memberCard.IsCrossMember(ShopConfig.Instance.ShopCode))
                            {
                                OnlyUpdateMemberIdAndCardId(memberCard.MemberId, memberCard.MemberCardId, false, useTran);
                            }
                            MemberCardInfo = memberCard;
                            return;
                        }
                    }
                    else if (memberCard.OnlyStorePayForCoupon == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.Member.MemCardTypeOnlyStorePayForCoupon.IsOnlyCardHaveCouponDiscounts)
                    {
                        //自定义券类保持一致
                        if (UsedPaymentItems.Count <= 0
                            || UsedPaymentItems.Count(t => t.PatternType == PaymentPatternType.MemberCard) <= 0
                            || UsedPaymentItems.Count(t => t.PatternType == PaymentPatternType.Voucher
                            || t.PatternType == PaymentPatternType.MemberCard) != UsedPaymentItems.Count)
                        {
                            CancelMemberPreferential(useTran);
                            if (!memberCard.IsCrossMember(ShopConfig.Instance.ShopCode))
                            {
                                OnlyUpdateMemberIdAndCardId(memberCard.MemberId, memberCard.MemberCardId, false, useTran);
                            }
                            MemberCardInfo = memberCard;
                            return;
                        }
                    }
                    else if (memberCard.OnlyStorePayForCoupon == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.Member.MemCardTypeOnlyStorePayForCoupon.IsHaveCardPayDiscounts)
                    {
                        //第三方券类支持（支付方式{微信、支付宝、京东、银联二维码、海科融通}和挂账支付）
                        if (UsedPaymentItems.Count <= 0 || !UsedPaymentItems.Any(t => t.PatternType == PaymentPatternType.MemberCard))
                        {
                            CancelMemberPreferential(useTran);
                            if (!memberCard.IsCrossMember(ShopConfig.Instance.ShopCode))
                            {
                                OnlyUpdateMemberIdAndCardId(memberCard.MemberId, memberCard.MemberCardId, false, useTran);
                            }
                            MemberCardInfo = memberCard;
                            return;
                        }
                    }
                }
            }
            else
            {
                //移除会员
                SetDiningOrderMemeber(this, memberCard, useTran);
            }

            // Reached when the member is removed or member pricing is kept; exchange-dish tickets
            // are reapplied before the order is reloaded and amounts are recalculated.
            this.ReUseExchangeDishTicket();

            MemberCardInfo = memberCard;
            InitOrder(MainOrder.Order.OrderId);
            if (SelectedOrder != null)
            {
                // After InitOrder the selection is looked up again by order ID among Orders, and
                // becomes null if that order is no longer found.
                SelectedOrder = Orders.Find(o => o.Order.OrderId == SelectedOrder.Order.OrderId);
            }
            RefreshAllAmount();
        }

        /// <summary>
        /// 只是设置会员卡优惠
        /// </summary>
        /// <param name="memberCard"></param>
        /// <param name="useTran"></param>
        private void SetOrderMember(MemberCardViewModel memberCard, bool useTran)
        {
            // The discount flag is persisted before the member is attached. The paths in
            // SetDiningOrderMemeber that cancel member pricing write it back to No through
            // OnlyUpdateMemberIdAndCardId, but only for cards that are not cross-store members.
            Consumption.IsUseMemberDiscount = (int)YesOrNo.Yes;
            ConsumptionBiz.Instance.UpdateConsumption(Consumption, "IsUseMemberDiscount");
            SetDiningOrderMemeber(this, memberCard, useTran);
        }
        #endregion
    }
}
