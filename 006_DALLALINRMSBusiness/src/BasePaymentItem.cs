/*
 * Holds one payment line of a consumption and converts it to and from the stored
 * ConsumptionPaymentInfo record. The static Create(payment) looks up the payment pattern by
 * PaymentTypeId and passes its type to the other Create overload, which builds a class name,
 * resolves it by reflection and instantiates it. It then copies the stored fields back through
 * RestoreFromPayment. CreatePaymentInfo goes the other way and builds a new record from the item's
 * current properties. PatternInfo must be set before RestoreFromPayment, CreatePaymentInfo or
 * PatternType is used, since each of them reads it.
 */
using System;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;

using ServiceContext = DALLALIN.RMS.Business.Infrastructure.ServiceContext;

namespace DALLALIN.RMS.Business
{
    [Serializable]
    public abstract class BasePaymentItem : IPaymentItem
    {
        protected bool LoadROMDataFromCache;

        public string Name { get; set; }

        public PaymentPatternInfo PatternInfo { get; set; }

        /// <summary>
        /// Face value of the payment; it is read from and written to ActuallyPayMoney, and Validate
        /// and ChangeAmount compare it with Amount.
        /// </summary>
        public virtual decimal FaceAmount { get; set; }

        /// <summary>
        /// Amount applied to the bill; it maps to PaymentMoney in the stored record.
        /// </summary>
        public decimal Amount { get; set; }
        public long PaymentId { get; set; }

        public DateTime CreatedOn { get; set; }

        public int CreatedBy { get; set; }

        public int TicketId { get; set; }

        public int IsFromOnline { get; set; }

        public int OnlinePayOrderId { get; set; }

        public long ConsumptionId { get; set; }
        /// <summary>
        /// Stored as the record's SaleIncome only when the pattern's PaymentProperty is 3;
        /// otherwise CreatePaymentInfo works out that value itself.
        /// </summary>
        public decimal SaleIncome { get; set; }
        public decimal PrincipalAmount { get; set; }
        public bool IsDeposit { get; set; }

        /// <summary>
        /// Returns zero unless the pattern allows change (IsChange non-zero) and FaceAmount exceeds
        /// Amount. For example, FaceAmount 100 and Amount 87.456 leave 12.544, which is passed to
        /// CommonUtil.ToFixed with two places.
        /// </summary>
        public virtual decimal ChangeAmount
        {
            get
            {
                if (PatternInfo == null || PatternInfo.IsChange == 0)
                    return 0.00M;

                decimal change = FaceAmount - Amount;
                if (change <= 0)
                    return 0.00M;

                return CommonUtil.ToFixed(change, 2);  //有小数问题，要做四舍五入处理
            }
        }
        /// <summary>
        /// Starts as an empty string, so Remark is not null until something assigns it.
        /// </summary>
        private string _remark = string.Empty;
        public virtual string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
            }
        }

        /// <summary>
        /// 在方案即将结账之前校验
        /// </summary>
        public virtual void Validate()
        {
            // 验证：付款面额不能小于支付金额
            if (this.FaceAmount < this.Amount)
                throw new MessageException("支付面额不能小于实际支付金额。");
        }
        /// <summary>
        /// 还原支付方案
        /// </summary>
        public virtual void RestoreFromPayment(ConsumptionPaymentInfo payment, LoadROMDataType dataLoadType)
        {
            // This overload ignores the load type and uses the plain restore; subclasses that
            // override it can act on the value.
            RestoreFromPayment(payment);
        }

        /// <summary>
        /// Copies the stored payment fields onto this item. PatternInfo must already be set because
        /// Name is taken from it. IsDeposit becomes true for any stored value above zero.
        /// </summary>
        public virtual void RestoreFromPayment(ConsumptionPaymentInfo payment)
        {
            this.Amount = payment.PaymentMoney;
            this.FaceAmount = payment.ActuallyPayMoney;
            this.AuthorUserId = payment.Authorizer;
            this.Name = this.PatternInfo.PaymentPatternName;
            this.Remark = payment.Remark;
            this.TicketId = payment.TicketId;
            this.OnlinePayOrderId = payment.OnlinePayOrderId;
            this.IsFromOnline = payment.IsFromOnline;
            this.PaymentId = payment.PaymentId;
            this.ConsumptionId = payment.ConsumptionId;
            this.PrincipalAmount = payment.PrincipalAmount;
            this.IsDeposit = payment.IsDeposit > 0;
        }

        public uint FixedTicketNumber { get; set; }

        public virtual ConsumptionPaymentInfo CreatePaymentInfo()
        {
            decimal moneyForStatistics = Amount;
            if (PatternInfo.PaymentProperty == 2)//优惠类支付方式
            {
                moneyForStatistics = 0;
            }
            else if (PatternInfo.PaymentProperty == 3)
            {
                moneyForStatistics = SaleIncome;
            }
            // PaymentId is kept when positive, otherwise a new snowflake id is drawn. ChangeMoney
            // is always 0 and StatusCode 1. SaleIncome depends on PaymentProperty: 2 stores 0, 3
            // stores SaleIncome, and any other value stores Amount. For example, Amount 50 with
            // property 2 stores SaleIncome 0.
            return new ConsumptionPaymentInfo()
            {
                ActuallyPayMoney = FaceAmount,
                Authorizer = AuthorUserId,
                ChangeMoney = 0,
                ConsumptionId = ConsumptionId,
                CreatedBy = CreatedBy,
                CreatedOn = CreatedOn,
                IsInvoice = PatternInfo.IsInvoice,
                MemberCardId = 0,
                MemberId = 0,
                PaymentId = PaymentId > 0 ? PaymentId : SnowFlakeUtil.GetId(),
                PaymentMoney = Amount,
                PaymentTypeId = PatternInfo.PaymentPatternId,
                Remark = Remark,
                StatusCode = 1,
                SaleIncome = moneyForStatistics,
                IsFromOnline = IsFromOnline,
                OnlinePayOrderId = OnlinePayOrderId,
                PrincipalAmount = PrincipalAmount,
                FixedTicketNumber = FixedTicketNumber,
                TicketId = TicketId,
                IsDeposit = IsDeposit ? 1 : 0
            };
        }

        /// <summary>
        /// Chooses a concrete class under DALLALIN.RMS.Business from the pattern type and, for
        /// third-party and bank-card patterns, the third-party sub-type. Type.GetType with a name
        /// that is not assembly-qualified only searches the calling assembly and the core library.
        /// A null result ends in BusinessException.
        /// </summary>
        public static IPaymentItem Create(PaymentPatternType patternType, int thirdPaymentType)
        {
            Type realType = null;
            if (patternType == PaymentPatternType.ThirdPlatFormPay)
            {
                if (thirdPaymentType == (int)ThirdPaymentType.WXPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.WxPayPaymentItem");// WxPayPaymentItem;
                }
                else if (thirdPaymentType == (int)ThirdPaymentType.AliPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.AliPayPaymentItem");// AliPayPaymentItem;
                }
                else if (PaymentPatternBiz.Instance.IsThirdCouponPay(thirdPaymentType))
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.GrouponPaymentItem");// GrouponPaymentItem;
                }
                else if (thirdPaymentType == (int)ThirdPaymentType.MTTakeoutPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.MTTakeoutPaymentItem");
                }
                else if (thirdPaymentType == (int)ThirdPaymentType.WeMallTakeoutPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.WeMallTakeoutPaymentItem");
                }
                else if (thirdPaymentType == (int)ThirdPaymentType.ElmTakeoutPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.ElmTakeoutPaymentItem");
                }
                else if (thirdPaymentType == (int)ThirdPaymentType.DyTakeoutPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.DyTakeoutPaymentItem");
                }
                else if (thirdPaymentType == (int)ThirdPaymentType.JdTakeoutPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.JdTakeoutPaymentItem");
                }
                else if (thirdPaymentType == (int)ThirdPaymentType.CustomPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.ThirdCustomPaymentItem");
                }

                // These two checks sit outside the else-if chain above, so a match here replaces
                // whatever realType the chain set.
                if (thirdPaymentType == (int)ThirdPaymentType.UnionPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.UnionPayPaymentItem"); //银联
                }

                if (thirdPaymentType == (int)ThirdPaymentType.CrossMemberPay)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.CrossMerCardPaymentItem");
                }
            }
            else if (patternType == PaymentPatternType.BankCard)
            {
                // A bank card with a non-zero sub-type maps to OnlineBankPaymentItem. With zero it
                // falls back to the enum name, so BankCard becomes
                // DALLALIN.RMS.Business.BankCardPaymentItem.
                if (thirdPaymentType != 0)
                {
                    realType = Type.GetType("DALLALIN.RMS.Business.OnlineBankPaymentItem");
                }
                else
                {
                    realType = Type.GetType(string.Format("DALLALIN.RMS.Business.{0}PaymentItem", patternType.ToString()));
                }
            }
            else
            {
                // Other pattern types use the enum member's name, so each one needs a class named
                // "<Name>PaymentItem" in this namespace.
                realType = Type.GetType(string.Format("DALLALIN.RMS.Business.{0}PaymentItem", patternType.ToString()));
            }

            if (realType == null)
            {
                throw new BusinessException("无法找到已付款的付款方式类型！");
            }
            // Activator needs a public parameterless constructor; the as cast gives null if the
            // found type does not implement IPaymentItem.
            return Activator.CreateInstance(realType) as IPaymentItem;
        }

        /// <summary>
        /// 创建已付款方案（用于餐厅还原持久化中的支付方案）
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        public static IPaymentItem Create(ConsumptionPaymentInfo payment)
        {
            // A null record or an unknown PaymentTypeId returns null instead of throwing.
            if (payment == null)
                return null;
            PaymentPatternInfo ppi = PaymentPatternBiz.Instance.GetById(payment.PaymentTypeId);
            if (ppi == null)
                return null;
            IPaymentItem pi = Create((PaymentPatternType)ppi.PaymentPatternType, ppi.ThirdPaymentType);
            pi.Name = ppi.PaymentPatternName;
            pi.FaceAmount = payment.ActuallyPayMoney;
            pi.Amount = payment.PaymentMoney;
            pi.AuthorUserId = payment.Authorizer;
            pi.PatternInfo = ppi;
            // PatternInfo has to be assigned before this call, since the base restore reads the
            // pattern name. The restore then overwrites Name, the amounts and the authorizer from
            // the same record, so overriding subclasses still start with these preset.
            pi.RestoreFromPayment(payment);
            return pi;
        }


        public virtual void Refresh()
        {

        }

        public virtual IPaymentItem Clone()
        {
            return this.DeepClone();
        }

        /// <summary>
        /// Defaults for ordinary payments; subclasses that carry voucher data override these
        /// members.
        /// </summary>
        public virtual bool IsTicketPay { get { return false; } }

        public virtual TickPaymentModel TicketData { get { return null; } }

        public int AuthorUserId { get; set; }
        /// <summary>
        /// Throws BusinessException when PatternInfo is missing, whereas ChangeAmount returns 0 in
        /// the same case.
        /// </summary>
        public PaymentPatternType PatternType
        {
            get
            {
                if (PatternInfo == null)
                    throw new BusinessException("未获取到付款方式");
                return (PaymentPatternType)PatternInfo.PaymentPatternType;
            }
        }

        public virtual int TicketPatternType
        {
            get { return 0; }
        }

        public virtual int TicketUseTimes { get; set; }
    }
}
