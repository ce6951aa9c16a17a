/*
 * Represents a member-card payment line carrying card and member ids and a principal amount. Sale
 * income is derived from the payment pattern's PaymentProperty through CallSaleIncome, and
 * CreatePaymentInfo recomputes it before writing the record. Restoring copies the amounts and ids.
 * For the non-empty load types, it also looks up the member trade to fill the member number, card
 * number and name.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;


namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class MemberCardPaymentItem : BasePaymentItem
    {
        public MemberCardViewModel Card { get; set; }
        public int MemberCardId { get; set; }
        public int MemberId { get; set; }
        public string MemberNumber { get; set; }
        public string MemberName { get; set; }
        public string MemberCardNumber { get; set; }

        public override void Validate()
        {
            base.Validate();
            if (PatternType != PaymentPatternType.MemberCard)
            {
                throw new BusinessException("付款错误！");
            }
        }

        /// <summary>
        /// SaleIncome is recalculated from PatternInfo, PrincipalAmount and Amount on every call,
        /// so any value set on the item earlier is overwritten.
        /// </summary>
        public override DALLALIN.RMS.DTO.DataModel.ConsumptionPaymentInfo CreatePaymentInfo()
        {
            DTO.DataModel.ConsumptionPaymentInfo payment = base.CreatePaymentInfo();
            payment.MemberCardId = MemberCardId;
            payment.MemberId = MemberId;
            //扣费本金扣费本金额
            payment.PrincipalAmount = PrincipalAmount;
            CalcSaleIncome();
            payment.SaleIncome = SaleIncome;
            return payment;
        }

        //两处计算SaleIncome需保持一致
        public void CalcSaleIncome()
        {
            SaleIncome = CallSaleIncome(PatternInfo, PrincipalAmount, Amount);
        }

        //两处计算SaleIncome需保持一致
        public static decimal CallSaleIncome(
            DTO.DataModel.PaymentPatternInfo paymentInfo,
            decimal principalAmount, decimal paymentAmount)
        {
            // Example with principal 80 and payment 100: FreeOfSettlement returns 80,
            // NormalSettlement returns 100, CommissionSettlement returns 0, and any other property
            // falls back to 100.
            if (paymentInfo.PaymentProperty == (int)PaymentPropertyEnum.FreeOfSettlement)
            {
                return principalAmount;
            }
            else if (paymentInfo.PaymentProperty == (int)PaymentPropertyEnum.NormalSettlement)
            {
                return paymentAmount;
            }
            else if (paymentInfo.PaymentProperty == (int)PaymentPropertyEnum.CommissionSettlement)
            {
                return decimal.Zero;
            }

            return paymentAmount;
        }

        //两处计算SaleIncome需保持一致
        public static decimal CallSaleIncome(int paymentTypeId, decimal principalAmount, decimal paymentAmount)
        {
            // Looks the pattern up by id. An unknown id falls back to the payment amount, as does
            // an unrecognized property; otherwise the results match the overload above.
            var paymentInfo = PaymentPatternBiz.Instance.GetById(paymentTypeId);

            if (paymentInfo == null)
            {
                return paymentAmount;
            }
            else if (paymentInfo.PaymentProperty == (int)PaymentPropertyEnum.FreeOfSettlement)
            {
                return principalAmount;
            }
            else if (paymentInfo.PaymentProperty == (int)PaymentPropertyEnum.NormalSettlement)
            {
                return paymentAmount;
            }
            else if (paymentInfo.PaymentProperty == (int)PaymentPropertyEnum.CommissionSettlement)
            {
                return decimal.Zero;
            }

            return paymentAmount;
        }

        public override void RestoreFromPayment(ConsumptionPaymentInfo payment, LoadROMDataType dataLoadType)
        {
            // FromEmpty copies the stored amounts and ids after the base restore but skips the
            // member trade lookup, so member number, card number and name stay unset.
            if (dataLoadType == LoadROMDataType.FromEmpty)
            {
                base.RestoreFromPayment(payment);

                this.SaleIncome = payment.SaleIncome;
                this.PrincipalAmount = payment.PrincipalAmount;
                this.MemberCardId = payment.MemberCardId;
                this.MemberId = payment.MemberId;
            }
            else
            {
                this.LoadROMDataFromCache = false;

                if (dataLoadType == LoadROMDataType.FromCache)
                {
                    this.LoadROMDataFromCache = true;

                }

                // This call is virtual, so a subclass that overrides the single-argument restore
                // runs its own version here.
                RestoreFromPayment(payment);
            }
        }

        public override void RestoreFromPayment(ConsumptionPaymentInfo payment)
        {
            base.RestoreFromPayment(payment);
            this.SaleIncome = payment.SaleIncome;
            this.MemberCardId = payment.MemberCardId;
            this.MemberId = payment.MemberId;
            this.PrincipalAmount = payment.PrincipalAmount;

            // Only a positive card id triggers the trade lookup by ConsumptionId and PaymentId. A
            // missing trade leaves the member fields unchanged.
            if (payment.MemberCardId > 0)
            {
                var tradeInfo = ConsumptionMemberTradeBiz.Instance.GetConsumptionMemberTrade(payment.ConsumptionId, payment.PaymentId);
                if (tradeInfo != null)
                {
                    this.MemberNumber = tradeInfo.MemberNumber;
                    this.MemberCardNumber = tradeInfo.MemberCardNo;
                    this.MemberName = tradeInfo.MemberName;
                }
            }
        }
    }
}
