/*
 * Represents a voucher payment line that may be backed by a system ticket. Restoring copies the
 * amount, authorizer, remark, ticket id, face amount, ticket pattern and principal from the stored
 * payment, and takes the display name from PatternInfo. When a ticket id is present, it loads the
 * Ticket from ROMDataCache or ROMTicketProxy. The loaded Ticket then feeds TickMapping and the
 * sale income and principal produced by CreatePaymentInfo and CalcSaleIncome.
 * CalcTimesTicketSaleIncome applies the same rules to several uses of one ticket.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;


namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class VoucherPaymentItem : BasePaymentItem
    {

        public override bool IsTicketPay
        {
            get
            {
                 // Depends on PatternInfo.IsSystem being 1, not on whether a ticket was loaded, so
                 // a system voucher whose lookup failed still reports true with a null TicketData.
                 if (PatternInfo != null && PatternInfo.IsSystem == 1)
                {
                    return true;
                }

                return false;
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
            get { return TicketPattern; }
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
                // Returns an empty mapping, not null, when no ticket is present. Otherwise each
                // read builds a new mapping with a fresh SnowFlakeUtil id and PaymentId 0.
                if (Ticket == null || this.TicketId == 0)
                {
                    return new ConsumptionPaymentTicketMappingInfo();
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

        public override void Validate()
        {
            // Checks only for the Voucher pattern; the base Validate is not called here.
            if (PatternType != PaymentPatternType.Voucher)
            {
                throw new BusinessException("付款错误！");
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

        public override void RestoreFromPayment(ConsumptionPaymentInfo payment)
        {
            base.RestoreFromPayment(payment);
            Amount = payment.PaymentMoney;
            AuthorUserId = payment.Authorizer;
            // PatternInfo is read without a null check, so it must be set by this point.
            Name = PatternInfo.PaymentPatternName;
            Remark = payment.Remark;
            TicketId = payment.TicketId;
            FaceAmount = payment.ActuallyPayMoney;

            TicketPattern = payment.TicketPattern;

            PrincipalAmount = payment.PrincipalAmount;

            // A TicketId of 0 or below skips the lookup and leaves Ticket as it was.
            if (TicketId > 0)
            {
                GetTickets();
            }

        }

        public void GetTickets()
        {
            try
            {
                // Ticket is not cleared first. With the cache flag off, an already loaded Ticket
                // is kept and the proxy is skipped. A null from the cache falls through to the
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
                // Errors are logged and swallowed, and Ticket is left as it stood.
                DALLALIN.RMS.Infrastructure.LogUtil.Error("获取票券信息异常", exp);
            }
        }

        /// <summary>
        /// Reads Ticket.SoldAmt for the principal, or keeps the item's own PrincipalAmount when no
        /// Ticket is loaded. SaleIncome follows the same rules as CalcSaleIncome.
        /// </summary>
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
            // Example with Amount 100 and Ticket.SoldAmt 80: FreeOfSettlement gives 80 (0 with no
            // ticket), NormalSettlement gives 100 and CommissionSettlement gives 0. Any other
            // property keeps the base record's value.
            if (PatternInfo.PaymentProperty == (int)PaymentPropertyEnum.FreeOfSettlement)
            {
                payment.SaleIncome = Ticket == null ? 0m : Ticket.SoldAmt;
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
            // TicketPattern is written even when TicketId is 0. In the example, the principal is
            // 80 with a ticket, or the restored PrincipalAmount without one.
            payment.TicketPattern = TicketPattern;
            payment.PrincipalAmount = Ticket == null ? PrincipalAmount : Ticket.SoldAmt;
            return payment;

        }

        public void CalcSaleIncome()
        {
            // Stores the same three results on the item. Any other property leaves SaleIncome
            // unchanged.
            if (PatternInfo.PaymentProperty == (int)PaymentPropertyEnum.FreeOfSettlement)
            {
                SaleIncome = Ticket == null ? 0m : Ticket.SoldAmt;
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

         public static decimal CalcTimesTicketSaleIncome(int paymentTypeId,TickPaymentModel ticket, int times, decimal payAmount)
        {
             // The pattern from GetById is read without a null check, so a null result throws
             // here.
             var payPatternInfo = PaymentPatternBiz.Instance.GetById(paymentTypeId);
             if (payPatternInfo.PaymentProperty == (int)PaymentPropertyEnum.FreeOfSettlement)
            {
                // Free settlement scales the ticket's sold amount by the use count: SoldAmt 30 and
                // times 3 give 90, and a null ticket gives 0.
                return ticket == null ? 0 : ticket.SoldAmt * times;
            }
             else if (payPatternInfo.PaymentProperty == (int)PaymentPropertyEnum.NormalSettlement)
            {
                return  payAmount;
            }
             else if (payPatternInfo.PaymentProperty == (int)PaymentPropertyEnum.CommissionSettlement)
            {
                return  decimal.Zero;
            }

             // An unrecognized property returns 0 here, whereas
             // MemberCardPaymentItem.CallSaleIncome returns the payment amount.
             return decimal.Zero;
        }
    }
}
