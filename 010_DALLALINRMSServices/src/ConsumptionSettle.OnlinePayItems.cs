/*
 * Turns online payment records into typed payment items for a consumption being settled, and
 * closes or checks the time-based charges on its orders. ConvertOnlinePayTOPaymentItem looks up
 * each record's payment pattern and builds member-card or third-party items directly. It sets
 * aside score-type records that carry a ticket, then makes two batch ticket lookups through
 * ROMTicketProxy: one attaches ticket details to third-party coupon items, the other turns
 * eligible score tickets into voucher items. UpdateEndTimerForNoStop and ExistsChargeTimer both
 * walk this instance's Orders and their OrderTimers. The first writes minute-rounded times back
 * through DiningOrderTimerBiz, while the second only reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// U6700Cu7EC8u7ED3u7B97u7684u6D88u8D39u4FE1u606Fu3002
    /// </summary>
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// u8F6Cu6362u652Fu4ED8u4FE1u606F
        /// </summary>
        /// <param name="pays"></param>
        /// <param name="consumptionId">u4E34u65F6u6D88u8D39Idu3002</param>
        /// <param name="allCardStatus">u672Du52A1u5668u4E91u5E73u53F0u4F1Au6C42u7684u65F6u5019allCardStatus=true</param>
        public static List<IPaymentItem> ConvertOnlinePayTOPaymentItem(List<OnlinePayVModel> pays,
            long consumptionId, PaymentFromOnlineType onlineType, bool allCardStatus = false)
        {

            // A null or empty input gives a new empty list rather than null, so callers can
            // enumerate the result without a null check.
            if (pays == null || pays.Count == 0)
                return new List<IPaymentItem>();
            List<IPaymentItem> payitems = new List<IPaymentItem>();
            // Score-pattern records that carry a ticket; the main loop does not turn them into
            // items, and they are resolved in one batch after it.
            List<OnlinePayVModel> tickets = new List<OnlinePayVModel>();
            // Holds the first score payment pattern met; every voucher item built at the end
            // reuses it as its PatternInfo.
            PaymentPatternInfo baseCashInfo = null;
            foreach (var item in pays)
            {
                // The pattern decides which kind of item is built; a record whose pattern is not
                // score, member card or third-party falls through all branches and produces
                // nothing.
                var p = PaymentPatternBiz.Instance.GetById((int)item.PaymentPatternId);
                if (p == null)
                {
                    // An unknown pattern id is logged and the record is skipped, so one bad record
                    // does not stop the others.
                    LogUtil.Error(String.Format("支付方式ID:{0}不存在，请确认", item.PaymentPatternId));
                    continue;
                }
                //u79EFu5206u62B5u6263
                if (p.PaymentPatternType == (int)PaymentPatternType.Score)
                {
                    if (baseCashInfo == null)
                    {
                        baseCashInfo = p;
                    }

                    // A score record without a ticket (TicketId 0 or less) adds nothing to the
                    // result.
                    if (item.TicketId > 0)
                        tickets.Add(item);
                }
                //u4F1Au5458u5B9Eu4F53u5361u652Fu4ED8
                else if (p.PaymentPatternType == (int)PaymentPatternType.MemberCard)
                {
                    // A member card record is kept only when its card id is positive, the card is
                    // found and its IsStored equals YesOrNo.Yes; allCardStatus is passed through
                    // to the lookup. Any other member card record is dropped without a log entry.
                    if (item.CardId <= 0)
                        continue;
                    MemberCardViewModel card = ROMMemberProxy.Instance.GetMemberInfoByCardId((int)item.CardId, allCardStatus);
                    if (card == null || card.IsStored != (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes)
                        continue;
                    // SaleIncome fills both SaleIncome and PrincipalAmount, while PaymentMoney
                    // fills both FaceAmount and Amount; each item gets a fresh snowflake id and
                    // CreatedBy 0.
                    payitems.Add(new MemberCardPaymentItem
                    {
                        PaymentId = SnowFlakeUtil.GetId(),
                        SaleIncome = item.SaleIncome,
                        PrincipalAmount = item.SaleIncome,
                        IsFromOnline = (int)onlineType,
                        OnlinePayOrderId = (int)item.OrderTradePaymentId,
                        PatternInfo = p,
                        CreatedOn = RMSDateTime.Now,
                        CreatedBy = 0,
                        ConsumptionId = consumptionId,
                        MemberCardId = card.MemberCardId,
                        FaceAmount = item.PaymentMoney,
                        MemberCardNumber = card.MemberCardNo,
                        MemberId = card.MemberId,
                        MemberNumber = card.MemberNumber,
                        TicketId = 0,
                        Amount = item.PaymentMoney,
                        Card = card,
                    });
                }
                //u4E09u65B9u652Fu4ED8
                else if (p.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay)
                {
                    // Stays null for a third-party type that none of the branches below matches,
                    // and the null check after the chain then skips that record.
                    IPaymentItem pay = null;
                    //U5FAEU4FE1
                    if (p.ThirdPaymentType == (int)ThirdPaymentType.WXPay)
                    {
                        // The WX, Union and Ali items carry TicketId 0, unlike the Groupon and
                        // takeout items below, which copy the record's TicketId.
                        pay = new WxPayPaymentItem
                        {
                            PaymentId = SnowFlakeUtil.GetId(),
                            SaleIncome = item.SaleIncome,
                            IsFromOnline = (int)onlineType,
                            OnlinePayOrderId = (int)item.OrderTradePaymentId,
                            PatternInfo = p,
                            CreatedOn = RMSDateTime.Now,
                            CreatedBy = 0,
                            ConsumptionId = consumptionId,
                            FaceAmount = item.PaymentMoney,
                            TicketId = 0,
                            Amount = item.PaymentMoney,
                        };
                    }
                    //U94F6u8054
                    else if (p.ThirdPaymentType == (int)ThirdPaymentType.UnionPay)
                    {
                        pay = new UnionPayPaymentItem
                        {
                            PaymentId = SnowFlakeUtil.GetId(),
                            SaleIncome = item.SaleIncome,
                            IsFromOnline = (int)onlineType,
                            OnlinePayOrderId = (int)item.OrderTradePaymentId,
                            PatternInfo = p,
                            CreatedOn = RMSDateTime.Now,
                            CreatedBy = 0,
                            ConsumptionId = consumptionId,
                            FaceAmount = item.PaymentMoney,
                            TicketId = 0,
                            Amount = item.PaymentMoney,
                        };
                    }
                    //u652Fu4ED8u5B9D
                    else if (p.ThirdPaymentType == (int)ThirdPaymentType.AliPay)
                    {
                        pay = new AliPayPaymentItem
                        {
                            PaymentId = SnowFlakeUtil.GetId(),
                            SaleIncome = item.SaleIncome,
                            IsFromOnline = (int)onlineType,
                            OnlinePayOrderId = (int)item.OrderTradePaymentId,
                            PatternInfo = p,
                            CreatedOn = RMSDateTime.Now,
                            CreatedBy = 0,
                            ConsumptionId = consumptionId,
                            FaceAmount = item.PaymentMoney,
                            TicketId = 0,
                            Amount = item.PaymentMoney,
                        };
                    }
                    //u7F8Eu56E2u56E2u8D2D
                    else if (p.ThirdPaymentType == (int)ThirdPaymentType.Groupon)
                    {
                        pay = new GrouponPaymentItem
                        {
                            PaymentId = SnowFlakeUtil.GetId(),
                            SaleIncome = item.SaleIncome,
                            IsFromOnline = (int)onlineType,
                            OnlinePayOrderId = (int)item.OrderTradePaymentId,
                            PatternInfo = p,
                            CreatedOn = RMSDateTime.Now,
                            CreatedBy = 0,
                            ConsumptionId = consumptionId,
                            FaceAmount = item.PaymentMoney,
                            TicketId = (int)item.TicketId,
                            Amount = item.PaymentMoney,
                        };
                    }
                    else if (p.ThirdPaymentType == (int)ThirdPaymentType.MTTakeoutPay)
                    {
                        // The takeout pay types are also built as GrouponPaymentItem, so the
                        // ticket pass after the loop can handle them the same way.
                        pay = new GrouponPaymentItem
                        {
                            PaymentId = SnowFlakeUtil.GetId(),
                            SaleIncome = item.SaleIncome,
                            IsFromOnline = (int)onlineType,
                            OnlinePayOrderId = (int)item.OrderTradePaymentId,
                            PatternInfo = p,
                            CreatedOn = RMSDateTime.Now,
                            CreatedBy = 0,
                            ConsumptionId = consumptionId,
                            FaceAmount = item.PaymentMoney,
                            TicketId = (int)item.TicketId,
                            Amount = item.PaymentMoney,
                        };
                    }
                    else if (p.ThirdPaymentType == (int)ThirdPaymentType.ElmTakeoutPay)
                    {
                        pay = new GrouponPaymentItem
                        {
                            PaymentId = SnowFlakeUtil.GetId(),
                            SaleIncome = item.SaleIncome,
                            IsFromOnline = (int)onlineType,
                            OnlinePayOrderId = (int)item.OrderTradePaymentId,
                            PatternInfo = p,
                            CreatedOn = RMSDateTime.Now,
                            CreatedBy = 0,
                            ConsumptionId = consumptionId,
                            FaceAmount = item.PaymentMoney,
                            TicketId = (int)item.TicketId,
                            Amount = item.PaymentMoney,
                        };
                    }
                    else if (p.ThirdPaymentType == (int)ThirdPaymentType.JdTakeoutPay)
                    {
                        pay = new GrouponPaymentItem
                        {
                            PaymentId = SnowFlakeUtil.GetId(),
                            SaleIncome = item.SaleIncome,
                            IsFromOnline = (int)onlineType,
                            OnlinePayOrderId = (int)item.OrderTradePaymentId,
                            PatternInfo = p,
                            CreatedOn = RMSDateTime.Now,
                            CreatedBy = 0,
                            ConsumptionId = consumptionId,
                            FaceAmount = item.PaymentMoney,
                            TicketId = (int)item.TicketId,
                            Amount = item.PaymentMoney,
                        };
                    }
                    if (pay != null)
                        payitems.Add(pay);
                }
            }

            if (payitems.Count > 0)
            {
                //u5355u72EC""u4F18u60E0u5238""u652Fu4ED8u662Fu5728u9001u5361u9001u5238u540Eu9001u8FDBu53BBu7684u3002u56E0u4E3Au4E2Au4F18u60E0u5238
                //u662Fu53EFu4EE5u4E0Eu4E0Au9762u7684u5269u4F59u652Fu4ED8u4E00u8D77u4F7Fu7528u7684
                var ticketPayItems = payitems.FindAll((x)
                            => { return PaymentPatternBiz.Instance.IsThirdCouponPay(x.PatternInfo); });
                // Each TicketId is converted to uint through TryConvertUtil for this lookup.
                var ticks = ROMTicketProxy.Instance.GetTickPaymentModels(ticketPayItems.Select<IPaymentItem, uint>((o) => { return TryConvertUtil.ToUInt(o.TicketId); }).ToList());
                foreach (GrouponPaymentItem pay in ticketPayItems)
                {
                    // Each item is matched to its fetched ticket by id; an item with no match
                    // keeps a null Ticket and gets no Remark.
                    TickPaymentModel tick = ticks.Find((t) => { return t.TicketId == pay.TicketId; });
                    if (tick != null)
                    {
                        pay.Ticket = tick;
                        // The Remark is the ticket's consume number with a fixed marker text
                        // removed, and the marker depends on the third-party type; for Groupon, a
                        // consume number "MT123" gives Remark "123".
                        if (pay.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.Groupon)
                        {
                            pay.Remark = tick.TicketConsumeNo.Replace("MT", "");
                        }
                        else if (pay.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.MTTakeoutPay)
                        {
                            pay.Remark = tick.TicketConsumeNo.Replace("DY", "");
                        }
                        else if (pay.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.ElmTakeoutPay)
                        {
                            pay.Remark = tick.TicketConsumeNo.Replace("JD", "");
                        }
                        else if (pay.PatternInfo.ThirdPaymentType == (int)ThirdPaymentType.JdTakeoutPay)
                        {
                            pay.Remark = tick.TicketConsumeNo.Replace("ELM", "");
                        }
                    }
                }
            }

            // Only score records add to tickets, and each one sets baseCashInfo first if it is
            // still empty, so baseCashInfo is set whenever tickets has entries.
            if (tickets.Count > 0 && baseCashInfo != null)
            {
                var ticks = ROMTicketProxy.Instance.GetTickPaymentModels(tickets.Select((o) => { return o.TicketId; }).ToList());
                foreach (var pay in tickets)
                {
                    TickPaymentModel tick = ticks.Find((t) => { return t.TicketId == pay.TicketId; });
                    if (tick != null)
                    {
                        // A ticket becomes a voucher only if it is in Sale status, or in Using
                        // status with no consumption yet (ConsumptionId 0); a Using ticket already
                        // tied to a consumption is skipped.
                        if ((tick.TicketStatus == (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Using && tick.ConsumptionId == 0) || tick.TicketStatus == (int)DALLALIN.RMS.DTO.Member.MemberTicketStatusType.Sale)
                        {
                            var tickPay = new VoucherPaymentItem();
                            tickPay.PaymentId = SnowFlakeUtil.GetId();
                            tickPay.Ticket = tick;
                            tickPay.TicketPattern = tick.Pattern;
                            tickPay.TicketId = tick.TicketId;

                            // The voucher's SaleIncome comes from the ticket's SoldAmt, not from
                            // the online record, and no Amount or FaceAmount is set here.
                            tickPay.SaleIncome = tick.SoldAmt;
                            tickPay.IsFromOnline = (int)onlineType;
                            tickPay.OnlinePayOrderId = (int)pay.OrderTradePaymentId;
                            tickPay.PatternInfo = baseCashInfo;
                            tickPay.CreatedOn = RMSDateTime.Now;
                            tickPay.CreatedBy = 0;
                            tickPay.ConsumptionId = consumptionId;
                            // Vouchers are appended after all member-card and third-party items,
                            // so they always come last in the returned list.
                            payitems.Add(tickPay);
                        }
                    }
                }
            }

            return payitems;
        }

        /// <summary>
        /// u66F4u65B0u5C0Fu65F6/u6B21u6570u8BA1u8D39u7684u8BA2u5355u7ED3u675Fu65F6u95F4
        /// </summary>
        public bool UpdateEndTimerForNoStop()
        {
            // Set once at least one timer has been closed, so the caller learns whether anything
            // was written.
            bool exists = false;
            this.Orders.ForEach((o) =>
            {
                o.OrderTimers.ForEach((t) =>
                {
                    // Only running timers (IsStop 0) that began before now are closed; stopped
                    // timers and timers starting later are left untouched.
                    if (t.IsStop == 0 && t.BeginTime < RMSDateTime.Now)
                    {
                        //u53BBu6389u79D2u6570
                        t.BeginTime = DateTime.Parse(t.BeginTime.ToString("yyyy-MM-dd HH:mm"));
                        //u4EE5u5F53u524Du65F6u95F4u4E3Au7ED3u675Fu65F6u95F4
                        t.EndTime = DateTime.Parse(RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                        // Each changed timer is saved at once, one call per timer, instead of in a
                        // batch after the loops.
                        DiningOrderTimerBiz.Instance.ModifyDiningOrderTimer(t);
                        exists = true;
                    }
                });
            });
            return exists;
        }

        /// <summary>
        /// u662Fu5426u6709u8BA1u4EF7/u8BA1u6B21u5468u671Fu9891u7387u80FDu83B7u53D6u8BA1u8D39u9879U3002
        /// </summary>
        public bool ExistsChargeTimer
        {
            get
            {
                // True when any order has at least one timer, or when its table's fee type is
                // TimeCharges even with no timer yet; an empty Orders list gives false.
                return this.Orders.Exists((o) =>
                {
                    return o.OrderTimers.Count > 0 || o.Table.TypeFeeCalculateType == BusinessLogicCommon.Enums.TableTypeFeeCalculateType.TimeCharges;
                });
            }
        }
    }
}
