/*
 * Print data sources for member-card receipts. DefaultDataSource extends BaseDataSource with one
 * flat set of card, member, balance, score, operator, audit and payment fields. Each receipt kind
 * subclasses it, and most subclasses add nothing. Only the exchange-dish and credit-pay kinds add
 * lists, and their item types also derive from DefaultDataSource, so every line item carries the
 * whole field set. All types are marked Serializable, so a field added here must be of a
 * serializable type.
 */
using DALLALIN.RMS.DTO;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// 默认数据(拆分 兼容)
    /// </summary>
    [Serializable]
    public class DefaultDataSource : BaseDataSource
    {
        public decimal AdjustAmount { get; set; }
        public decimal AdjustPresentAmount { get; set; }
        public decimal AdjustPrincipalAmount { get; set; }
        public string AdjustScoreMemo { get; set; }
        public string BalanceAdjustReason { get; set; }
        /// <summary>
        /// The DateTime fields in this class are non-nullable, so one left unset holds
        /// DateTime.MinValue rather than null, and a template that prints it shows that value
        /// unless the caller fills it.
        /// </summary>
        public DateTime BeginDate { get; set; }
        public decimal CardBalance { get; set; }        
        public string CardName { get; set; }
        public string CardNo { get; set; }
        public string CardReturnReason { get; set; }
        public string CardSendMemo { get; set; }
        public string CardState { get; set; }
        public string CardStateAdjustReason { get; set; }
        public string CardType { get; set; }
        public decimal CostMoney { get; set; }
        public decimal CostScore { get; set; }
        public decimal CostTotalScore { get; set; }
        public string Mobile { get; set; }
        public decimal DiscountAmount { get; set; }
        public string ExchangeDish { get; set; }
        /// <summary>
        /// ExchangeNum is decimal, not int, so a fractional quantity such as 0.5 can be carried,
        /// whereas TicketCount below is an int.
        /// </summary>
        public decimal ExchangeNum { get; set; }
        public decimal ExchangeScore { get; set; }        
        public string ExchangeUnit { get; set; }
        public DateTime LossTime { get; set; }
        public string Member { get; set; }        
        public string MemberName { get; set; }
        public string MemberNo { get; set; }
        public string OldCardName { get; set; }
        public string OldCardNo { get; set; }
        public string OldTranFlowNo { get; set; }
        public decimal OpenAmount { get; set; }        
        public string Operator { get; set; }
        public string OrgNo { get; set; }
        public string OrgName { get; set; }
        public string OperatorOrg { get; set; }
        public string OperatorPersonName { get; set; }
        public string OperatorPersonNo { get; set; }        
        public DateTime OperatorTime { get; set; }
        public string Picture { get; set; }
        public decimal PresentAmount { get; set; }
        public decimal PresentBalance { get; set; }
        public decimal PrincipalBalance { get; set; }
        public decimal RechargeAmout { get; set; }
        public string RechargeMemo { get; set; }
        public decimal RechargeTotalAmout { get; set; }
        public decimal ReturnBalance { get; set; }        
        public decimal SaleAmount { get; set; }
        public decimal SettlementAmount { get; set; }
        public string SettlementName { get; set; }
        public string SettlementNo { get; set; }
        public decimal TotalScore { get; set; }
        public string TranFlowNo { get; set; }
        public decimal ValidAmount { get; set; }
        public DateTime ValidDate { get; set; }
        public decimal ValidScore { get; set; }
        public string TicketTypeName { get; set; }
        /// <summary>
        /// TicketCount defaults to 0, so a receipt built without setting it reads as zero tickets
        /// rather than as missing.
        /// </summary>
        public int TicketCount { get; set; }
        public decimal TotalMoney { get; set; }
        public decimal PayMoney { get; set; }
        public decimal CouponMoney { get; set; }
        public string AuditorNo { get; set; }
        public string AuditorName { get; set; }
        public DateTime AuditTime { get; set; }
        public DateTime BusinessDate { get; set; }
        public decimal RemainAmount { get; set; }
        public string PayMemberName { get; set; }
        public string PayCardSerialNumber { get; set; }
        public string PaymentPatternName { get; set; }
        public decimal PaymentMoney { get; set; }
        public string ConsumptionSerial { get; set; }        
        public DateTime ConsumptionTime { get; set; }       
        public decimal CreditMoney { get; set; }        
        public decimal CreditPay { get; set; }
        public decimal CreditCoupon { get; set; }
    }
    
    /// <summary>
    /// The empty subclasses differ only by type, so adding or changing a field in DefaultDataSource
    /// changes every one of them at once.
    /// </summary>
    [Serializable]
    public class MemberCardIssuanceDataSource: DefaultDataSource
    {
    }
    [Serializable]
    public class MemberCardRechargeDataSource : DefaultDataSource
    {
    }
    [Serializable]
    public class MemberCardAdjustBalanceDataSource : DefaultDataSource
    {        
    }
    [Serializable]
    public class MemberCardAdjustScoreDataSource : DefaultDataSource
    {
    }
    [Serializable]
    public class MemberCardExchangeDishDataSource : DefaultDataSource
    {
        /// <summary>
        /// DishList is null until assigned, so code that walks it must check for null before
        /// iterating.
        /// </summary>
        public List<ExchangeDishDataSource> DishList { get; set; }
    }
    /// <summary>
    /// Per-dish item type for DishList; because it inherits DefaultDataSource, each dish line can
    /// also carry card and member fields, which the caller may leave unset.
    /// </summary>
    [Serializable]
    public class ExchangeDishDataSource : DefaultDataSource
    {        
    }
    [Serializable]
    public class MemberCardExchangeAmountDataSource : DefaultDataSource
    {
    }
    [Serializable]
    public class MemberCardRepairDataSource : DefaultDataSource
    {
    }
    [Serializable]
    public class MemberCardChangeDataSource : DefaultDataSource
    {
    }
    [Serializable]
    public class MemberCardReturnDataSource : DefaultDataSource
    {
    }
    /// <summary>
    /// Credit-pay receipt: it adds the paying card's phone and balances plus two item lists, and it
    /// inherits PayMemberName and PayCardSerialNumber from DefaultDataSource.
    /// </summary>
    [Serializable]
    public class MemberCardCreditPayDataSource : DefaultDataSource
    {
        public string PayMemberPhone { get; set; }
        /// <summary>
        /// CreditList and PaymentPatternList start null, like DishList, and must be created by
        /// whoever fills the object.
        /// </summary>
        public List<CreditDetailDataSource> CreditList { get; set; }
        public List<PaymentPatternDataSource> PaymentPatternList { get; set; }
        /// <summary>
        /// Nothing here derives PayCardBalanceAfterPay from PayCardBalance and PayCardPayMoney;
        /// each of the three is set on its own by whoever fills the object, so they stay consistent
        /// only if the caller keeps them so.
        /// </summary>
        public decimal PayCardBalance { get; set; }
        public decimal PayCardPayMoney { get; set; }
        public decimal PayCardBalanceAfterPay { get; set; }
    }
    [Serializable]
    public class CreditDetailDataSource : DefaultDataSource
    {        
    }
    [Serializable]
    public class PaymentPatternDataSource : DefaultDataSource
    {       
    }
}
