/*
 * Represents a group-buy payment line backed by an optional ticket. Restoring from a stored
 * payment copies the serial, ticket id, face amount and ticket pattern. When a ticket id is
 * present, it loads the ticket through GetTickets from ROMDataCache or ROMTicketProxy. The loaded
 * Ticket then drives IsTicketPay, TickMapping, and the sale income and principal written by
 * CreatePaymentInfo, so a failed ticket load changes those results rather than raising an error.
 */
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class GrouponPaymentItem : BasePaymentItem
    {
        public override bool IsTicketPay
        {
            get
            {
                // Depends only on whether a ticket was loaded, not on TicketId, so a stored
                // TicketId whose lookup failed reports false.
                if (TicketData == null)
                {
                    return false;
                }
                return true;
            }
        }

        public override TickPaymentModel TicketData
        {
            get
            {
                return Ticket;
            }
        }

        public override int TicketPatternType
        {
            get
            {
                return TicketPattern;
            }
        }

        /// <summary>
        /// 团购付款流水
        /// </summary>
        public string Serial { get; set; }

        public override void Validate()
        {
            base.Validate();
            // Either a ThirdPlatFormPay pattern or a third-party type accepted by IsThirdCouponPay
            // is enough to pass.
            if (PatternType != PaymentPatternType.ThirdPlatFormPay &&
                !PaymentPatternBiz.Instance.IsThirdCouponPay(PatternInfo.ThirdPaymentType))
            {
                throw new BusinessException("付款错误！");
            }

        }

        public override void RestoreFromPayment(DALLALIN.RMS.DTO.DataModel.ConsumptionPaymentInfo payment)
        {
            this.PaymentId = payment.PaymentId;
            // The group-buy serial is stored in the payment's Remark field and read back from it
            // here.
            this.Serial = payment.Remark;
            base.RestoreFromPayment(payment);           
            TicketId = payment.TicketId;
            FaceAmount = payment.ActuallyPayMoney;
            TicketPattern = payment.TicketPattern;
            // A TicketId of 0 or below skips the lookup and leaves Ticket as it was.
            if (TicketId > 0)
            {
                GetTickets();
            }
        }

        /// <summary>
        /// 系统票券种类
        /// </summary>
        public int TicketPattern { get; set; }

        public TickPaymentModel Ticket { get; set; }

        public ConsumptionPaymentTicketMappingInfo TickMapping
        {
            get
            {
                // Returns null, not an empty mapping, when no ticket is present. Each read creates
                // a new object with a fresh SnowFlakeUtil id, so two reads give different
                // MappingIds; PaymentId starts at 0.
                if (Ticket == null || this.TicketId == 0)
                {
                    return null;
                }

                return new ConsumptionPaymentTicketMappingInfo()
                {
                    MappingId = SnowFlakeUtil.GetId(),
                    PaymentId = 0,
                    SoldAmt = Ticket.SoldAmt,
                    SortIndex = 0,
                    StatusCode = (int)StatusCodeEnum.Normal,
                    TicketConsumeNo = Ticket.TicketConsumeNo,
                    TicketId = Ticket.TicketId,
                    TicketTypeId = Ticket.TicketTypeId,
                    TicketTypeName = Ticket.TicketTypeName,
                    VerifyDate = Ticket.VerifyDate,
                    MemberId = Ticket.MemberId
                };
            }
        }

        public void GetTickets()
        {
            try
            {
                // Ticket is not cleared first. With the cache flag off, an already loaded Ticket
                // is kept and the proxy is not called. A null from the cache falls through to the
                // proxy.
                if (this.LoadROMDataFromCache)
                {
                    Ticket = ROMDataCache.GetTicket(TicketId);
                }

                if (Ticket == null)
                {
                    Ticket = ROMTicketProxy.Instance.GetTickPaymentModel((uint)TicketId);
                }

            }
            catch (Exception exp)
            {
                // Lookup errors are logged and swallowed, and Ticket stays at whatever the cache
                // returned or it held before.
                DALLALIN.RMS.Infrastructure.LogUtil.Error("获取票券信息异常", exp);
            }
        }

        public override void RestoreFromPayment(ConsumptionPaymentInfo payment, LoadROMDataType dataLoadType)
        {
            if (dataLoadType == LoadROMDataType.FromEmpty)
            {
                base.RestoreFromPayment(payment);
            }
            else
            {
                this.LoadROMDataFromCache = false;
                if (dataLoadType == LoadROMDataType.FromCache)
                {
                    this.LoadROMDataFromCache = true;

                }
                RestoreFromPayment(payment);
            }
        }

        public override ConsumptionPaymentInfo CreatePaymentInfo()
        {
            ConsumptionPaymentInfo payment = base.CreatePaymentInfo();
            payment.ActuallyPayMoney = FaceAmount;
            payment.Authorizer = AuthorUserId;
            payment.ChangeMoney = decimal.Zero;
            payment.IsInvoice = PatternInfo.IsInvoice;
            payment.MemberCardId = 0;
            payment.MemberId = 0;
            payment.PaymentMoney = Amount;
            payment.PaymentTypeId = PatternInfo.PaymentPatternId;
            payment.Remark = Remark;
            payment.StatusCode = (int)StatusCodeEnum.Normal;
            // Example with Amount 100 and Ticket.SoldAmt 80: FreeOfSettlement gives SaleIncome 80
            // (0 with no ticket), NormalSettlement gives 100 and CommissionSettlement gives 0. Any
            // other property leaves the value from the base record.
            if (PatternInfo.PaymentProperty == (int)PaymentPropertyEnum.FreeOfSettlement)
            {
                payment.SaleIncome = Ticket == null ? 0 : Ticket.SoldAmt;
            }
            else if (PatternInfo.PaymentProperty == (int)PaymentPropertyEnum.NormalSettlement)
            {
                payment.SaleIncome = Amount;
            }
            else if (PatternInfo.PaymentProperty == (int)PaymentPropertyEnum.CommissionSettlement)
            {
                payment.SaleIncome = 0m;
            }

            payment.TicketId = TicketId;
            // TicketPattern is written only when TicketId is positive. PrincipalAmount uses
            // SoldAmt only when both a ticket id and a loaded ticket exist, otherwise Amount, so
            // the example gives 80 or 100.
            payment.TicketPattern = TicketId>0?TicketPattern:0;
            payment.PrincipalAmount = TicketId > 0 && this.Ticket != null ? Ticket.SoldAmt : Amount;
            return payment;
        }

        /// <summary>
        /// Under InnerCost this falls back to 0 when no Ticket is loaded, as CreatePaymentInfo does.
        /// </summary>
        public void CalcSaleIncome()
        {
            // Uses the same three branches as CreatePaymentInfo but stores the result on the item.
            // Any other payment property leaves SaleIncome unchanged.
            if (PatternInfo.PaymentProperty == (int)PaymentPropertyEnum.FreeOfSettlement)
            {
                SaleIncome = Ticket == null ? 0 : Ticket.SoldAmt;
            }
            else if (PatternInfo.PaymentProperty == (int)PaymentPropertyEnum.NormalSettlement)
            {
                SaleIncome = Amount;
            }
            else if (PatternInfo.PaymentProperty == (int)PaymentPropertyEnum.CommissionSettlement)
            {
                SaleIncome = decimal.Zero;
            }
        }
    }
}
