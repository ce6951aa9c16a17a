/*
 * Represents a credit payment line tied to a credit customer and a creditor. Restoring from a
 * stored payment copies the credit fields, then resolves Customer and Creditor: first from
 * ROMDataCache when cache loading was requested, then from ROMCreditProxy if still null. When no
 * creditor is found, it builds one from the customer. CreatePaymentInfo writes the resolved
 * Customer and Creditor back into the payment record.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class CreditPaymentItem : BasePaymentItem
    {
        public CreditCustomerModel Customer { get; set; }
        public MemberCreditorModel Creditor { get; set; }
        public string CreditUserName { get; set; }
        public string CreditCustomerName { get; set; }
        public int CreditDetailId { get; set; }
        public int MemberId { get; set; }
        public int CreditorId { get; set; }
        public int IsMember { get; set; }

        public override void Validate()
        {
            base.Validate();
            if (PatternType != PaymentPatternType.Credit)
            {
                throw new BusinessException("付款错误！");
            }
        }

        /// <summary>
        /// The load type only decides LoadROMDataFromCache. FromCache sets it to true and any other
        /// non-empty type sets it to false. FromEmpty skips this class's override, so no credit
        /// fields are copied and no lookup happens.
        /// </summary>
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
            CreditUserName = payment.CreditUserName;
            CreditCustomerName = payment.CreditCustomerName;
            CreditDetailId = payment.CreditDetailId;
            MemberId = payment.MemberId;
            IsMember = payment.IsMemberCredit;
            CreditorId = payment.CreditorId;
            // Customer is not cleared first. With the cache flag off, an item that already holds a
            // Customer keeps it and skips the proxy. With the flag on, the cache result replaces
            // it, and a null from the cache falls through to the proxy.
            if (payment.MemberId > 0)
            {
                if (this.LoadROMDataFromCache)
                {
                    Customer = ROMDataCache.GetCreditCustomer(payment.MemberId,payment.IsMemberCredit);
                }
                if (Customer == null)
                    Customer = ROMCreditProxy.Instance.GetCreditCustomerById(payment.MemberId, payment.IsMemberCredit);
            }
            if (payment.CreditorId > 0)
            {
                if (this.LoadROMDataFromCache)
                {
                    Creditor = ROMDataCache.GetCrditCustomerUser(payment.CreditorId,payment.IsMemberCredit);
                }
                if (Creditor == null)
                    Creditor = ROMCreditProxy.Instance.GetCreditorInfo(payment.CreditorId,payment.IsMemberCredit);
            }
            // A missing creditor falls back to one named after the customer with MemberCreditorID
            // 0. CreatePaymentInfo then writes CreditorId 0 and the customer's name as
            // CreditUserName.
            if (Creditor == null && Customer != null)
            {
                Creditor = new MemberCreditorModel()
                {
                    CreditorName = Customer.Name,
                    MemberCreditorID = 0,
                };
            }
        }

        /// <summary>
        /// Reads Customer and Creditor without null checks, so both must be set. MemberId and
        /// IsMemberCredit come from Customer, not from the item's MemberId and IsMember properties.
        /// </summary>
        public override ConsumptionPaymentInfo CreatePaymentInfo()
        {
            ConsumptionPaymentInfo payment = base.CreatePaymentInfo();
            //赋值挂账客户相关信息
            payment.MemberId = Customer.Id;
            payment.IsMemberCredit = Customer.IsMember;
            payment.CreditorId = Creditor.MemberCreditorID;
            payment.CreditUserName = Creditor.CreditorName;
            payment.CreditCustomerName = Customer.Name;
            payment.CreditDetailId = CreditDetailId;
            return payment;
        }
    }
}
