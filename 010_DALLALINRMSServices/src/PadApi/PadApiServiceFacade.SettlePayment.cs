/*
 * Handles the payment steps of settling an order from a pad client: adding a payment of a chosen
 * pattern, removing one, submitting the settlement and looking up member tickets. SettlePayment
 * and ClearSettlePaymentItem each load the order's ConsumptionSettle through GetConsumptionSettle
 * and find the payment item whose pattern matches the request. They select that item on the settle
 * object, branch on its pattern type, mostly calling CheckRole before the amount is added or
 * cleared, and return CreateSettleResult over the changed settle. CheckRole reads the operator
 * from the shared _request. SubmitSettle builds a fresh ConsumptionSettle, submits it, then either
 * returns kitchen and cash bill print data to the pad or prints the cash bill locally for cloud
 * POS calls.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using JHFPay;
using log4net;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using RabbitMQ.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.ServiceModel.Syndication;
using System.Text;
using System.Web;
using static DALLALIN.RMS.Infrastructure.POSSystem;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// Adds one payment of pattern query.PaymentPatternId to the order's settle and returns the
        /// refreshed settle result. Each pattern type has its own role check and builds its own
        /// payment detail object before calling PaymentAmount. A pattern the switch does not
        /// handle, or a voucher or bank card with a third-party type that no branch pays, adds
        /// nothing but still returns a result.
        /// </summary>
        public object SettlePayment(SettlePaymentQueryModel query)
        {
            var item = GetConsumptionSettle(query.OrderId);

            var settlepay = item.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
            if (settlepay == null)
                throw new MessageException("付款方式不存在！");
            // The payment ids are captured before any payment is added, so that after the switch
            // the ids that appear only afterwards can be found and mapped for pay-to-order
            // requests.
            var oldPaymentIds = settlepay.Payments.Select(o => o.PaymentId).ToList();
            // The selection happens before every PaymentAmount call below; those calls receive no
            // pattern argument of their own.
            item.SelectPaymentItem(settlepay);
            BasePaymentItem paymentItem = (BasePaymentItem)DALLALIN.RMS.Business.BasePaymentItem.Create(settlepay.PatternType, settlepay.PaymentPattern.ThirdPaymentType);

            switch (settlepay.PatternType)
            {
                case PaymentPatternType.Cash:
                    CheckRole(Operation.CashPay);
                    // The fifth argument is the negation of IsPayToOrder, so a pay-to-order
                    // request passes false here, and likewise in the other branches that use the
                    // same expression.
                    item.PaymentAmount(query.Amount, query.Remark, null, false, !query.IsPayToOrder);
                    break;
                case PaymentPatternType.BankCard:
                    // Only a bank card with ThirdPaymentType 0 is paid here; any other bank card
                    // type falls through to break without adding a payment.
                    if (settlepay.PaymentPattern.ThirdPaymentType == 0)
                    {
                        CheckRole(Operation.BankCardPay);

                        item.PaymentAmount(query.Amount, query.Remark, null, false, !query.IsPayToOrder);
                    }
                    break;
                case PaymentPatternType.Credit:
                    CheckRole(Operation.HangBill);
                    CreditPaymentItem creditpaymentItem = new CreditPaymentItem();
                    // The customer is looked up in the local cache first and fetched through the
                    // credit proxy only on a miss; the second argument is 1 for a member credit
                    // customer and 0 otherwise.
                    CreditCustomerModel member = ROMDataCache.GetCreditCustomer(query.MemberId, query.IsMemberCredit ? 1 : 0);
                    if (member == null)
                        member = ROMCreditProxy.Instance.GetCreditCustomerById(query.MemberId, query.IsMemberCredit ? 1 : 0);
                    if (member == null)
                    {
                        throw new MessageException("找不到挂账客户！");
                    }
                    MemberCreditorModel creditor = null;
                    // A CreditUserId of 0 means no separate creditor, so a creditor with id 0 is
                    // built that carries the customer's own name; any other id is looked up in the
                    // cache first, then through the proxy.
                    if (query.CreditUserId == 0)
                    {
                        creditor = new MemberCreditorModel()
                        {
                            CreditorName = member.Name,
                            MemberCreditorID = 0,
                            Remark = string.Empty
                        };
                    }
                    else
                    {
                        creditor = ROMDataCache.GetCrditCustomerUser(query.CreditUserId, query.IsMemberCredit ? 1 : 0);
                        if (creditor == null) creditor = ROMCreditProxy.Instance.GetCreditorInfo(query.CreditUserId, query.IsMemberCredit ? 1 : 0);
                    }
                    creditpaymentItem.Customer = member;
                    creditpaymentItem.Creditor = creditor;
                    creditpaymentItem.MemberId = member.Id;
                    creditpaymentItem.IsMember = member.IsMember;
                    creditpaymentItem.CreditCustomerName = member.Name;
                    creditpaymentItem.CreditUserName = creditor.CreditorName;

                    item.PaymentAmount(query.Amount, query.Remark, creditpaymentItem, false, !query.IsPayToOrder);
                    break;
                case PaymentPatternType.Free:

                    CheckRole(Operation.FreeBill);

                    // The authorizer id is the same operator id that CheckRole reads from the
                    // request.
                    int operateAuthorizer = PadApiHelper.GetOperateAuthorizer(_request);
                    // The free-amount limit is checked only for a positive amount. It adds the
                    // amount this authorizer has already freed to the new amount, and counts the
                    // manual cut only when the same authorizer made it. Example: 30 already freed,
                    // 20 requested and a manual cut of 10 by the same authorizer give
                    // CheckFreeAmountPermission(50, 10, id); a cut by another authorizer gives 0
                    // instead of 10.
                    if (query.Amount > 0)
                    {
                        decimal freedPayAmount = item.CalculatePaidAmount(PaymentPatternType.Free, operateAuthorizer);
                        decimal freedCutAmount =
                            item.Consumption.CutAuthorizer == operateAuthorizer ? item.Consumption.ManualCutMoney : 0;

                        this.CheckFreeAmountPermission(freedPayAmount + query.Amount, freedCutAmount, operateAuthorizer);
                    }

                    item.PaymentAmount(query.Amount, query.Remark, null, false, !query.IsPayToOrder);
                    break;
                case PaymentPatternType.MemberCard:
                    CheckRole(Operation.MemberCardPay);
                    // A card id of zero or below is rejected before any lookup; the card must
                    // exist and be a stored-value card (IsStored equal to 1).
                    if (query.MemberCardId <= 0)
                        throw new MessageException("参数错误！");
                    MemberCardViewModel mc = ROMMemberProxy.Instance.GetMemberInfoByCardId(query.MemberCardId);
                    if (mc == null)
                        throw new MessageException("未找到会员卡！");

                    if (mc.IsStored != 1)
                    {
                        throw new MessageException("非储值卡，不能支付！");
                    }

                    // When the order has no member card yet, the paying card itself serves as the
                    // temporary member for ApplyTempMemberCard.
                    MemberCardViewModel tempmember = item.MemberCardInfo;
                    if (tempmember == null)
                        tempmember = mc;

                    bool isCanEdit;
                    // ApplyTempMemberCard returns a temporary settle and reports through isCanEdit
                    // which coupon mode is used below, both when the card is attached and after
                    // payment.
                    var tempConsumptionSettle = item.ApplyTempMemberCard(tempmember, mc, out isCanEdit);

                    var cardPaymentItem = new MemberCardPaymentItem();
                    cardPaymentItem.MemberCardNumber = mc.MemberCardNo;
                    cardPaymentItem.MemberId = mc.MemberId;
                    cardPaymentItem.MemberCardId = mc.MemberCardId;
                    cardPaymentItem.MemberNumber = mc.MemberNumber;
                    cardPaymentItem.PatternInfo = settlepay.PaymentPattern;
                    cardPaymentItem.MemberName = mc.MemberName;
                    // When the paying card differs from the card on the consumption, a temporary
                    // settle exists and the settle is not a refund, the same amount is first paid
                    // into the temporary settle with its fourth and fifth arguments set to true.
                    if (mc.MemberCardId != item.Consumption.MemberCardId && tempConsumptionSettle != null && item.Mode != SettleMode.Refund)
                    {
                        var tempsettlepay = tempConsumptionSettle.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
                        if (settlepay == null)
                            throw new MessageException("付款方式不存在！");
                        tempConsumptionSettle.SelectPaymentItem(tempsettlepay);
                        tempConsumptionSettle.PaymentAmount(query.Amount, string.Empty, cardPaymentItem, true, true);
                    }
                    // With no member on the order, the paying card is attached. The pattern's
                    // payment item is then looked up and selected again after the member change,
                    // so the PaymentAmount call and the later pay-to-order diff both use the item
                    // found here.
                    if (item.MemberCardInfo == null)
                    {
                        item.SetDiningOrderMemeber(mc, isCanEdit ? UseMemberCouponType.Auto : UseMemberCouponType.UseCoupon);
                        settlepay = item.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
                        if (settlepay == null)
                            throw new MessageException("付款方式不存在！");
                        item.SelectPaymentItem(settlepay);
                    }
                    else
                    {
                        // When the settle's card differs from the consumption's card, a deep copy
                        // of the settle's card info is applied as the order member. The payment
                        // item is then looked up and selected again, as in the branch above.
                        if (item.MemberCardInfo.MemberCardId != item.Consumption.MemberCardId)
                        {
                            var tempTempMemberCardInfo = ObjectCopyUtil.DeepCloneByEmit(item.MemberCardInfo);
                            item.SetDiningOrderMemeber(tempTempMemberCardInfo, isCanEdit ? UseMemberCouponType.Auto : UseMemberCouponType.UseCoupon);
                        }
                        settlepay = item.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == query.PaymentPatternId);
                        if (settlepay == null)
                            throw new MessageException("付款方式不存在！");
                        item.SelectPaymentItem(settlepay);
                    }

                    // After the card payment, an editable case reapplies the card with
                    // CancelCoupon; otherwise member preferential is cancelled.
                    item.PaymentAmount(query.Amount, string.Empty, cardPaymentItem, false, !query.IsPayToOrder);
                    if (isCanEdit)
                        item.UseMemberCard(mc, UseMemberCouponType.CancelCoupon);
                    else
                        item.CancelMemberPreferential(true);
                    break;
                case PaymentPatternType.Voucher:
                    // WeChat (type 2) and Alipay (type 1) vouchers only pass the role check here
                    // and add no payment.
                    if (settlepay.PaymentPattern.ThirdPaymentType == 2)
                    {
                        CheckRole(Operation.WeChatPay);
                    }
                    else if (settlepay.PaymentPattern.ThirdPaymentType == 1)
                    {
                        CheckRole(Operation.Alipay);
                    }
                    else if (PaymentPatternBiz.Instance.IsThirdCouponPay(settlepay.PaymentPattern.ThirdPaymentType))
                    {
                        CheckRole(Operation.POS_Opt_Setllement_ThirdPayCoupon);
                        // Third-party coupon payments pass true as the fifth argument whatever
                        // IsPayToOrder is.
                        item.PaymentAmount(query.Amount, query.Remark, null, false, true);
                    }
                    else if (settlepay.PaymentPattern.ThirdPaymentType == 100)
                    {
                        var customerPayment = new ThirdCustomPaymentItem();
                        customerPayment.SaleIncome = query.SaleIncomeAmount;
                        // The sale income is capped at the paid amount. Example: SaleIncomeAmount
                        // 120 with Amount 100 stores 100.
                        if (customerPayment.SaleIncome > query.Amount)
                        {
                            customerPayment.SaleIncome = query.Amount;
                        }
                        if (customerPayment.SaleIncome > query.Amount)
                        {
                            throw new MessageException("实收金额不能大于收款金额");
                        }
                        var count = ConsumptionBiz.Instance.GetUseFixedTicketCount(item.Consumption.ConsumptionId, settlepay.PaymentPattern.PaymentPatternId);
                        // The per-order ticket limit counts tickets this consumption already used
                        // with this pattern plus the requested count. Example: limit 2, one
                        // already used and 2 requested gives 3 > 2, which throws.
                        if (query.FixedTicketCount + count > settlepay.PaymentPattern.FixedTicketNumber)
                        {
                            throw new MessageException(string.Format("每单限制最多使用{0}张", settlepay.PaymentPattern.FixedTicketNumber));
                        }
                        customerPayment.Remark = query.Remark;
                        customerPayment.FixedTicketNumber = query.FixedTicketCount;
                        item.PaymentAmount(query.Amount, query.Remark, customerPayment, false, !query.IsPayToOrder);
                        break;
                    }
                    break;
                case PaymentPatternType.Interests:
                    CheckRole(Operation.Tickets);

                    // A zero ticket id is rejected. A ticket missing from the cache is fetched
                    // through the ticket proxy, which must return exactly one entry.
                    if (query.TicketId == 0)
                        throw new MessageException("票券不存在！");

                    TickPaymentModel ticket = ROMDataCache.GetTicket(query.TicketId);
                    List<TickPaymentModel> voucherList = null;
                    if (ticket == null)
                    {
                        voucherList = ROMTicketProxy.Instance.GetTickPaymentModels(new List<uint>() { (uint)query.TicketId });
                        if (voucherList == null || voucherList.Count != 1)
                            throw new MessageException("票券不存在！");
                        ticket = voucherList[0];
                    }

                    // A ticket id already present among this pattern's payments is rejected, so
                    // the same ticket cannot be paid twice on one order.
                    if (settlepay.ExistsPaid)//判断券是否已经付款
                    {
                        foreach (IPaymentItem payment in settlepay.Payments)
                        {
                            if ((payment as VoucherPaymentItem).Ticket.TicketId == query.TicketId)
                                throw new MessageException(string.Format("票券【{0}】已存在！", ticket.TicketConsumeNo));
                        }
                    }

                    item.VerifyTicket(ticket, null);
                    // A ticket that belongs to a member, used on an order with no member, triggers
                    // an attempt to attach that member's first card. The ticket is verified on a
                    // temporary settle, and on success the card is applied and the pattern's
                    // payment item is looked up and selected again. Any exception in those steps
                    // is caught and only the member id and card id are written to the order.
                    if (ticket.MemberId > 0 && item.Consumption.MemberId == 0)
                    {
                        var memberlist = ROMMemberProxy.Instance.GetMemberCardsByMemberId(ticket.MemberId);
                        if (memberlist != null && memberlist.Count > 0)
                        {
                            bool isCanEdit1;
                            var tempSettle = item.ApplyTempMemberCard(memberlist[0], null, out isCanEdit1);
                            try
                            {
                                tempSettle.VerifyTicket(ticket, null, false, false);
                                item.UseMemberCard(memberlist[0]);
                                settlepay = item.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == settlepay.PaymentPattern.PaymentPatternId);
                                item.SelectPaymentItem(settlepay);
                            }
                            catch
                            {
                                item.OnlyUpdateMemberIdAndCardId(memberlist[0].MemberId, memberlist[0].MemberCardId);
                            }
                        }
                    }
                    VoucherPaymentItem voucherPaymentItem = new VoucherPaymentItem();
                    voucherPaymentItem.Ticket = ticket;
                    voucherPaymentItem.TicketId = ticket.TicketId;
                    voucherPaymentItem.TicketPattern = ticket.Pattern;

                    // Patterns 1 and 5 are paid with an amount of 0; every other pattern pays the
                    // ticket's Amt.
                    item.PaymentAmount(ticket.Pattern == 1 || ticket.Pattern == 5 ? 0 : ticket.Amt, string.Empty, voucherPaymentItem, false, !query.IsPayToOrder);
                    break;
            }
            //如果是线上支付到过账方式，需保存预支付方式映射关系
            if (query.IsPayToOrder)
            {
                // For pay-to-order, each payment id present after the switch but not before is
                // saved against the pre-submit info. Example: ids [7, 8] before and [7, 8, 9]
                // after save a mapping for 9 only. settlepay may be the item looked up again
                // inside a branch.
                PreConsumptionService prc = new PreConsumptionService(item.Consumption.ConsumptionId, PreConsumptionStatus.PreSubmit, true);
                var newPaymentIds = settlepay.Payments.Select(o => o.PaymentId).ToList();
                var diffIds = newPaymentIds.Except(oldPaymentIds).ToList();
                if (diffIds.Count > 0)
                {
                    diffIds.ForEach(newPaymentId =>
                    {
                        prc.SavePayMapping(newPaymentId, prc.PreSubmitInfo);
                    });
                }
            }
            return CreateSettleResult(true, item);

        }

        /// <summary>
        /// Removes one used payment, found by query.PaymentId, from the order's settle. The pattern
        /// item is located through that payment's pattern id, and both lookups throw when nothing
        /// matches.
        /// </summary>
        public object ClearSettlePaymentItem(ClearSettlePaymentItemQueryModel query)
        {
            var item = GetConsumptionSettle(query.OrderId);
            var itempay = item.UsedPaymentItems.Find(o => o.PaymentId == query.PaymentId);
            if (itempay == null)
                throw new MessageException("付款方式不存在！");
            var settlepay = item.PaymentItems.Find(o => o.PaymentPattern.PaymentPatternId == itempay.PatternInfo.PaymentPatternId);
            if (settlepay == null)
                throw new MessageException("付款方式不存在！");
            item.SelectPaymentItem(settlepay);
            switch (settlepay.PatternType)
            {
                case PaymentPatternType.Cash:
                    CheckRole(Operation.CashPay);
                    item.ClearPaymentItemPay(settlepay, itempay);
                    break;
                case PaymentPatternType.BankCard:
                    CheckRole(Operation.BankCardPay);
                    // Bank card payments with a third-party type cannot be removed here; only
                    // ThirdPaymentType 0 is cleared.
                    if (settlepay.PaymentPattern.ThirdPaymentType != 0)
                    {
                        throw new MessageException("不能删除");
                    }
                    item.ClearPaymentItemPay(settlepay, itempay);
                    break;
                case PaymentPatternType.Credit:
                    CheckRole(Operation.HangBill);
                    item.ClearPaymentItemPay(settlepay, itempay);
                    break;
                case PaymentPatternType.Free:
                    CheckRole(Operation.FreeBill);
                    item.ClearPaymentItemPay(settlepay, itempay);
                    break;
                case PaymentPatternType.MemberCard:
                    CheckRole(Operation.MemberCardPay);
                    // Member card payments are returned through ReturnMemberCardPay with the
                    // requested amount, then the settle is refreshed.
                    item.ReturnMemberCardPay(itempay, query.Amount, true);
                    item.Refresh();
                    break;
                case PaymentPatternType.Voucher:
                    // Every voucher payment first checks the WeChatPay right; the branches below
                    // add their own type-specific check.
                    CheckRole(Operation.WeChatPay);
                    if (settlepay.PaymentPattern.ThirdPaymentType == 2)
                    {
                        CheckRole(Operation.WeChatPay);
                        // IsFromOnline selects the refund path: nonzero uses the online return,
                        // zero the offline one.
                        if (itempay.IsFromOnline != 0)
                        {
                            item.ReturnWXOrAlipayPaymentAmount(itempay, query.Amount, true);
                            item.Refresh();
                        }
                        else
                        {
                            item.ReturnWXOrAlipayPaymentAmountForOffline(itempay, query.Amount, true);
                            item.Refresh();
                        }
                    }
                    else if (settlepay.PaymentPattern.ThirdPaymentType == 1)
                    {
                        CheckRole(Operation.Alipay);
                        if (itempay.IsFromOnline != 0)
                        {
                            // The online Alipay return uses the amount recorded on the payment
                            // itself, whereas the other returns in this switch use query.Amount.
                            item.ReturnWXOrAlipayPaymentAmount(itempay, itempay.Amount, true);
                            item.Refresh();
                        }
                        else
                        {
                            item.ReturnWXOrAlipayPaymentAmountForOffline(itempay, query.Amount, true);
                            item.Refresh();
                        }
                    }
                    else if (settlepay.PaymentPattern.ThirdPaymentType == 12)
                    {
                        // Type 12 is checked with the WeChatPay right and refunded through the
                        // offline return.
                        CheckRole(Operation.WeChatPay);
                        item.ReturnWXOrAlipayPaymentAmountForOffline(itempay, query.Amount, true);
                        item.Refresh();
                    }
                    else if (PaymentPatternBiz.Instance.IsThirdCouponPay(settlepay.PaymentPattern.ThirdPaymentType))
                    {
                        // A third-party coupon payment is cleared only when IsFromOnline is 0; an
                        // online one is left in place without an error.
                        if (itempay.IsFromOnline == 0)
                        {
                            item.ClearPaymentItemPay(settlepay, itempay);
                        }
                    }
                    else if (settlepay.PaymentPattern.ThirdPaymentType == 100)
                    {
                        item.ClearPaymentItemPay(settlepay, itempay);
                        item.Refresh();
                    }
                    break;
                case PaymentPatternType.Interests:
                    CheckRole(Operation.Tickets);
                    item.ClearPaymentItemPay(settlepay, itempay);
                    break;
            }
            return CreateSettleResult(true, item);

        }

        /// <summary>
        /// Checks that the operator in the request may perform op, throwing AuthorizationException
        /// when not. The checks run in this order: user status 2 is refused with the op code as
        /// both messages; a system user passes; a staff right for op passes. If the request carries
        /// an authorizing user, the caller is asked for an account with the right. Otherwise a
        /// session authorization for the same op is accepted. A non-empty operationName replaces
        /// the op's own description in the messages.
        /// </summary>
        private void CheckRole(Operation op, string operationName = "")
        {
            int userId = PadApiHelper.GetOperateAuthorizer(_request);
            DTO.DataModel.UserInfo userInfo = UserBiz.Instance.GetUserInfoByUserId(userId);
            var rightCodeList = string.Empty;

            // Status 2 is refused before the system-user shortcut, so it applies to system users
            // as well.
            if (userInfo.UserStatus == 2)
            {
                throw new AuthorizationException(((int)op).ToString(), ((int)op).ToString());
            }

            if (userInfo.IsSystem == 1)
                return;

            if (UserBiz.Instance.CheckUserRight(userInfo.StaffId, op).flag)
                return;
            if (!string.IsNullOrWhiteSpace(PadApiHelper.GetAuthUser(_request).Trim()))
            {
                string desc = string.IsNullOrWhiteSpace(operationName) ? PadApiHelper.GetOperationDescription(op) : operationName;
                throw new AuthorizationException("没有【" + desc + "】操作权限", "没有【" + desc + "】操作权限，请输入有权限的账号和密码");
            }
            var authorization = PadApiHelper.GetSessionAuthorization(_request);
            if (authorization == null || authorization.OperationType != op)
            {
                string desc = string.IsNullOrWhiteSpace(operationName) ? PadApiHelper.GetOperationDescription(op) : operationName;
                throw new AuthorizationException("没有【" + desc + "】操作权限", "没有【" + desc + "】操作权限，请输入有权限的账号和密码");
            }

        }

        /// <summary>
        /// Submits the settlement of query.OrderId. For pad calls it returns kitchen and cash bill
        /// print data; for cloud POS calls it prints the cash bill locally and returns null.
        /// </summary>
        public object SubmitSettle(SubmitSettleQueryModel query, bool fromCloudPos = false)
        {
            // A positive invoice amount requires the electronic invoice right, under the name
            // passed as operationName.
            if (query.InvoiceAmount > 0)
            {
                CheckRole(Operation.开电子发票, "开发票");
            }
            ConsumptionSettle item = null;
            // SettleMode 1 uses the order-only constructor; other modes pass the mode, load from
            // ROM and record the client device id.
            if (query.SettleMode == 1)
            {
                item = new ConsumptionSettle(query.OrderId);
            }
            else
            {
                item = new ConsumptionSettle(query.OrderId, (SettleMode)query.SettleMode, LoadROMDataType.FromROM);
                item.SettleClientId = PadApiHelper.GetInvalidFileNameClientDeviceId(_request);
                //外卖需要标识为TakeOut
                if (item.MainOrder.Order.SnackType == 2)
                {
                    item.MainOrder.Dishes.ForEach(o => o.IsTakeOut = 1);
                }
            }

            if (item.HasMemberError)
            {
                // The throw leaves the loop on its first key, so only the first member card error
                // is reported.
                foreach (var key in item.MemberCardError.Keys)
                {
                    throw new MessageException(item.MemberCardError[key] + "，无法结账。");
                }
            }

            if (fromCloudPos)
            {
                // For cloud POS, when the whole bill has any lock entries, one of them must belong
                // to this device with LockOrderStatus 2; a null or empty list passes.
                var list = TableBiz.Instance.GetOrderLockInfos(item.MainOrder.Order.WholeBillId);
                var mac = PadApiHelper.GetClientDeviceId(_request);
                if (list != null && list.Count > 0 && !list.Exists(t => t.LockSessionId == mac && t.LockOrderStatus == 2))
                {
                    throw new MessageException("检测到你已被强制解锁，请返回重新进入！");
                }
            }
            item.Consumption.InvoiceMoney = query.InvoiceAmount;
            // SettleMode 2 turns on kitchen printing for the submission.
            if (query.SettleMode == 2)
            {
                item.IsKitchenPrint = true;
            }
            // The submit result supplies the kitchen print data, consumption id and main order id
            // used below.
            SettleResult result = item.SubmitSettle(true, 0);

            if (!fromCloudPos)
            {
                List<List<ApiPrintGridViewModel>> totalBills = new List<List<ApiPrintGridViewModel>>();
                List<List<ApiPrintGridViewModel>> sigleBills = new List<List<ApiPrintGridViewModel>>();
                // Kitchen print data is converted only when the settle mode is Abort. Each grid is
                // deserialized from JSON, and grids with no rows are skipped. A failure is logged
                // for that grid alone, so the remaining grids are still converted.
                if (item.Mode == SettleMode.Abort && result != null && result.KitchenPrintData != null && result.KitchenPrintData.Count > 0)
                {
                    result.KitchenPrintData.ForEach(gridContent =>
                    {
                        try
                        {
                            if (gridContent.Type == KitPrintWayType.KitTotalBill)
                            {
                                var g = SerializerUtil.DeserializeWithJSON<DALLALIN.RMS.Print.PrintEngine.PGrid>(gridContent.PrintContent);
                                if (g != null && g.Rl.Count > 0)
                                {
                                    totalBills.Add(this.ConvertToMPOSPrintFormat(g));
                                }
                            }
                            if (gridContent.Type == KitPrintWayType.KitSigleBill)
                            {
                                var g = SerializerUtil.DeserializeWithJSON<DALLALIN.RMS.Print.PrintEngine.PGrid>(gridContent.PrintContent);
                                if (g != null && g.Rl.Count > 0)
                                {
                                    sigleBills.Add(this.ConvertToMPOSPrintFormat(g));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            LogUtil.Error(string.Format("厨单本地打印异常：{0},{1}", e, gridContent));
                        }
                    });
                }

                // Total and single kitchen bills may be empty lists; the cash bill comes from
                // GetCashBill for the requested cash bill id.
                return new { TotalBill = totalBills, SingleBill = sigleBills, CashBill = GetCashBill(query.OrderId, query.CashBillId) };
            }
            else
            {
                //POS端线上支付自动打印小票
                try
                {
                    // Without a device config nothing is printed and a warning is logged.
                    var deviceConfig = PosConfigHepler.GetDeviceConfig();
                    if (deviceConfig == null)
                    {
                        LogUtil.Warn("找不到POS的打印相关配置");
                    }
                    else
                    {
                        // Printer fields saved in Data/PrintSetting.json under the application
                        // base directory override the device config. A missing file leaves the
                        // config unchanged, and a read or parse error is logged without stopping
                        // the print.
                        var filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data", "PrintSetting.json");
                        if (File.Exists(filename))
                        {
                            try
                            {
                                var oldPrintSetting = JsonConvert.DeserializeObject<ServicePrintConfig>(File.ReadAllText(filename, Encoding.UTF8));
                                if (oldPrintSetting != null)
                                {
                                    deviceConfig.PrintType = oldPrintSetting.PrintType;
                                    deviceConfig.PrintDriveName = oldPrintSetting.PrintDriveName;
                                    deviceConfig.PrintWay = oldPrintSetting.PrintWay;
                                    deviceConfig.PrintPort = oldPrintSetting.PrintPort;
                                    deviceConfig.PrintBaudRate = oldPrintSetting.PrintBaudRate;
                                    deviceConfig.IP = oldPrintSetting.IP;
                                    deviceConfig.NetPort = oldPrintSetting.NetPort;
                                    deviceConfig.PrintDriveFont = oldPrintSetting.PrintDriveFont;

                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("加载打印设置文件错误", ex);
                            }
                        }
                    }


                    if (deviceConfig != null)
                    {
                        var consumptionid = result.ConsumptionId;
                        var orderType = DateTime.MinValue;
                        // The cash bill is printed only when both the cash bill format and the
                        // print type are positive, and only when the print source has entries.
                        if (deviceConfig.CashBillFormat > 0 && deviceConfig.PrintType > 0)
                        {
                            List<CashDataSource> source = ConsumptionSettle.GetPrintSourceOfCashier(result.MainOrderId, true,deviceConfig.CashBillFormat);
                            try
                            {
                                if (source != null && source.Count > 0)
                                {
                                    DALLALIN.RMS.Print.PrintEngine.PGrid printGrid = PrtEngine.Instance.GetCashBill(source, deviceConfig.CashBillFormat);
                                    LocalPrint.Instance.PrintPOS(printGrid, PrtBillType.CashBill, deviceConfig);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("打印收银单小票异常：" + ex.ToString(), ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("收到线上支付自动结账打印失败", ex);
                }

            }
            return null;
        }

        /// <summary>
        /// Lists a member's tickets that can be used on the given consumption: those with sale
        /// status whose valid range includes today, comparing dates only so that both ends are
        /// inclusive. Each one carries a display name and type label chosen by Pattern.
        /// </summary>
        public object GetMemberTickets(GetMemberTicketsQueryModel query)
        {
            var tickets = ROMTicketProxy.Instance.GetVerifyTicketsByMemberId((UInt32)query.MemberId, query.ConsumptionId);
            return tickets.FindAll(o => o.TicketStatus == (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Sale && (o.ValidBeginDate.Date <= RMSDateTime.Now.Date && o.ExpriedDate.Date >= RMSDateTime.Now.Date)).Select(o =>
            {
                string TicketName = string.Empty;
                string typeName = "代金券";
                // Pattern 2 shows the type name with the amount to two decimals, e.g. Amt 50 gives
                // the type name, a dash and 50.00 followed by 元. Patterns 3 and 5 show only the
                // amount. Pattern 1 shows only the type name. Any other pattern keeps an empty
                // name under the default type label.
                if (o.Pattern == 2)
                {
                    TicketName = o.TicketTypeName + "-" + CommonUtil.ToFixedStr(o.Amt, 2) + "元";
                }
                else if (o.Pattern == 1)
                {
                    TicketName = o.TicketTypeName;
                    typeName = "实物券";
                }
                else if (o.Pattern == 3)
                {
                    typeName = "抵扣券";
                    TicketName = CommonUtil.ToFixedStr(o.Amt, 2) + "元";
                }
                else if (o.Pattern == 5)
                {
                    typeName = "次卡券";
                    TicketName = CommonUtil.ToFixedStr(o.Amt, 2) + "元";
                }
                return new { Name = TicketName, Type = typeName, TicketId = o.TicketId, TicketConsumeNo = o.TicketConsumeNo };
            }).ToList();
        }

        /// <summary>
        /// Resolves a ticket consume number to its ticket id, throwing when the number is blank or
        /// no ticket matches it.
        /// </summary>
        public object GetTicketIdByTicketConsumptionNo(string consumptionNo)
        {
            if (string.IsNullOrWhiteSpace(consumptionNo))
            {
                throw new MessageException("票券消费号不能为空！");
            }
            var ticket = ROMTicketProxy.Instance.GetTickPaymentModelByConsumeNo(consumptionNo);
            if (ticket == null)
            {
                throw new MessageException("要查找的票券不存在！");
            }
            return new { TicketId = ticket.TicketId };
        }
    }

}
