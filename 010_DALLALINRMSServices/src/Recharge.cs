/*
 * Wraps one member recharge record together with its payment pattern; the private constructor
 * loads both from storage and throws if either is missing, so every Recharge instance holds
 * non-null RechargeInfo and PaymentPattern. CreateRecharge checks the payment pattern, inserts the
 * record with status Unknown and, for third-platform or Lklpay bank-card payments, adds the online
 * pay row in the same transaction. The payment flows later call BeginRecharge, which sends a
 * MemberRechargeDTO to ROMRechargeProxy with up to 10 attempts and then writes the resulting
 * status and fail reason back to the record. RetryRecharge re-credits PreRecharge or Failed
 * records, and for barcode payments it resolves Unknown records by querying the payment.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Threading;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 充值
    /// </summary>
    public class Recharge
    {
        /// <summary>
        /// Copied into the DTO by BeginRecharge. Nothing in this class assigns it, so it stays 0
        /// unless a caller sets it before crediting.
        /// </summary>
        public int FormatMasterId
        {
            get; set;
        }
        /// <summary>
        /// 充值记录
        /// </summary>
        public MemRechargeRecordInfo RechargeInfo { get; private set; }
        /// <summary>
        /// 付款方式
        /// </summary>
        public PaymentPatternInfo PaymentPattern
        {
            get; private set;
        }
        /// <summary>
        /// 充值备注
        /// </summary>
        public string RechargeMemo
        {
            get
            {
                if (this.RechargeInfo != null)
                {
                    return this.RechargeInfo.Remark;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 是否微信或支付宝
        /// </summary>
        public bool IsWxAndAlipay
        {
            get
            {
                // True only for ThirdPlatFormPay with WXPay, AliPay or UnionPay, so UnionPay
                // records count here as well. Enum members are compared through GetHashCode
                // against the stored int codes.
                if (this.PaymentPattern.PaymentPatternType == PaymentPatternType.ThirdPlatFormPay.GetHashCode())
                {
                    if (this.PaymentPattern.ThirdPaymentType != ThirdPaymentType.WXPay.GetHashCode() &&
                        this.PaymentPattern.ThirdPaymentType != ThirdPaymentType.AliPay.GetHashCode()&&
                        this.PaymentPattern.ThirdPaymentType != ThirdPaymentType.UnionPay.GetHashCode())
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 是否拉卡拉支付
        /// </summary>
        public bool IsLklPay
        {
            get
            {
                // True only for BankCard with Lklpay. A BankCard record using LiandiCloudQr gives
                // false, so BeginRecharge does not mark it Failed and RetryRecharge rejects it.
                if (this.PaymentPattern.PaymentPatternType == PaymentPatternType.BankCard.GetHashCode())
                {
                    if (this.PaymentPattern.ThirdPaymentType != ThirdPaymentType.Lklpay.GetHashCode())
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 是否可以退费
        /// </summary>
        public bool IsCanReturnMoney
        {
            get
            {
                // True for Failed or PreRecharge, the two states that RetryRecharge re-credits
                // from. Successed and Unknown give false.
                return RechargeInfo.RechargeStatus == RechargeStatus.Failed.GetHashCode()
                    || RechargeInfo.RechargeStatus == RechargeStatus.PreRecharge.GetHashCode();
            }
        }

        /// <summary>
        /// Always reloads from storage by id. It throws BusinessException when the record is
        /// missing, when its PaymentPatternId is 0, or when that pattern does not exist.
        /// </summary>
        private Recharge(int rechargeId)
        {
            this.RechargeInfo = MemRechargeRecordBiz.Instance.GetById(rechargeId);
            if (this.RechargeInfo == null || this.RechargeInfo.PaymentPatternId == 0)
            {
                throw new BusinessException("找不到充值数据");
            }
            this.PaymentPattern = PaymentPatternBiz.Instance.GetById(this.RechargeInfo.PaymentPatternId);

            if (this.PaymentPattern == null)
            {
                throw new BusinessException("支付方式不存在！");
            }

        }

        /// <summary>
        /// 创建充值
        /// </summary>
        public static Recharge CreateRecharge(MemRechargeRecordInfo rechargeInfo)
        {
            // An already-saved record (id > 0) skips validation and insertion entirely. It is
            // reloaded from storage, so any unsaved changes on the passed object are ignored.
            if (rechargeInfo.MemRechargeRecordId > 0)
            {
                return new Recharge(rechargeInfo.MemRechargeRecordId);
            }

            PaymentPatternInfo pay = PaymentPatternBiz.Instance.GetById(rechargeInfo.PaymentPatternId);
            if (pay == null)
            {
                throw new BusinessException("支付方式不存在！");
            }

            // MemberCard and Voucher patterns cannot be used to recharge.
            if (pay.PaymentPatternType == (int)PaymentPatternType.MemberCard ||
pay.PaymentPatternType == (int)PaymentPatternType.MemberCard ||
pay.PaymentPatternType == (int)PaymentPatternType.Voucher ||
pay.PaymentPatternType == (int)PaymentPatternType.MemberCard)
            {
                throw new BusinessException("不支持的充值方式！");
            }
            else if (pay.PaymentPatternType == PaymentPatternType.ThirdPlatFormPay.GetHashCode())
            {
                if (pay.ThirdPaymentType != (int)ThirdPaymentType.WXPay &&
pay.ThirdPaymentType != (int)ThirdPaymentType.AliPay&&pay.ThirdPaymentType != (int)ThirdPaymentType.UnionPay)
                {
                    throw new BusinessException("不支持的充值方式！");
                }
            }
            else if (pay.PaymentPatternType == PaymentPatternType.BankCard.GetHashCode())
            {
                if (pay.ThirdPaymentType != ThirdPaymentType.Lklpay.GetHashCode()
                    && pay.ThirdPaymentType != ThirdPaymentType.LiandiCloudQr.GetHashCode())
                {
                    throw new BusinessException("不支持的充值方式！");
                }
            }

            Recharge recharge = null;
            //事务
            try
            {
                // The record insert and the online pay row are committed together, so a failure in
                // either leaves neither stored.
                DbUtil.DataManager.BeginTransaction();

                // The status is forced to Unknown whatever the caller set, marking the record as
                // not yet credited.
                rechargeInfo.RechargeStatus = RechargeStatus.Unknown.GetHashCode();//未充值
                MemRechargeRecordBiz.Instance.Add(rechargeInfo);
                // The reload uses the id left on rechargeInfo after Add. If no record is found
                // under that id, the constructor throws and the whole transaction rolls back.
                recharge = new Recharge(rechargeInfo.MemRechargeRecordId);

                if (pay.PaymentPatternType == PaymentPatternType.ThirdPlatFormPay.GetHashCode())
                {
                    RechargeWxAndAlipayPayFactory.CreatOnlinePay(recharge).AddOnlinePayInfo();
                }
                else if (pay.PaymentPatternType == PaymentPatternType.BankCard.GetHashCode())
                {
                    // Only Lklpay gets a pay row here. A LiandiCloudQr bank-card record is saved
                    // without one.
                    if (pay.ThirdPaymentType == ThirdPaymentType.Lklpay.GetHashCode())
                    {
                        RechargeLklPay lklpay = new RechargeLklPay(recharge);
                        lklpay.AddOnlinePayInfo();
                    }
                }
                DbUtil.DataManager.CommitTransaction();

            }
            catch (Exception ex)
            {
                // Every failure in the block is rolled back, logged with its full exception, and
                // rethrown as a MessageException carrying only the message.
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("创建充值错误！", ex);
                throw new MessageException(ex.Message);
            }
            if (recharge == null)
            {
                recharge = new Recharge(rechargeInfo.MemRechargeRecordId);
            }

            return recharge;
        }

        /// <summary>
        /// 创建充值
        /// </summary>
        /// <param name="rechargeId"></param>
        /// <returns></returns>
        public static Recharge CreateRecharge(int rechargeId)
        {
            // Loads an existing record by id and throws BusinessException if the record or its
            // payment pattern is missing.
            return new Recharge(rechargeId);
        }

        /// <summary>
        /// 创建充值记录
        /// </summary>
        /// <param name="memberId">会员ID</param>
        /// <param name="memberCardId">充值会员卡ID</param>
        /// <param name="amount">充值金额</param>
        /// <param name="presentType">赠送类型（1：实付赠送门店卡金额，2：实付赠送总部卡金额,3：充多少送多少）</param>
        /// <param name="presentAmount">赠送金额</param>
        /// <param name="ticketStrategyId">赠送卡券批次ID</param>
        /// <param name="ticketTypeId">赠送卡券类型ID</param>
        /// <param name="ticketCount">赠送卡券数量</param>
        /// <param name="rechargeStrategyId">充值方案ID</param>
        /// <param name="paymentPatternId">支付方式ID</param>
        /// <param name="memberName">会员名称</param>
        /// <param name="memberMobile">会员手机号</param>
        /// <param name="cardNumber">会员卡号</param>
        /// <returns></returns>
        public static MemRechargeRecordInfo CreateRechargeRecord(
            int memberId, int memberCardId, decimal amount,
            RechargePresentType presentType, decimal presentAmount, int ticketStrategyId, int ticketTypeId, int ticketCount, int rechargeStrategyId,
            int paymentPatternId
, string memberName, string memberMobile, string cardNumber
, int ticketPackageId = 0, string remark = "", int payType = 0, int salerId = 0)
        {
            // Builds an unsaved record with id 0, so CreateRecharge takes the insert path.
            // PaymentAmount equals amount and TotalAmount adds the gift, e.g. amount 100 with
            // presentAmount 20 gives 120. SerialNumber is a fresh GUID string, payType is stored
            // in IsStored (later sent as BusinessType), and staff and terminal ids come from
            // ServiceContext.Current, which must hold a user and a terminal.
            return new MemRechargeRecordInfo()
            {
                Amount = amount,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                FailReason = string.Empty,
                MemberCardId = memberCardId,
                MemberId = memberId,
                MemRechargeRecordId = 0,
                PaymentAmount = amount,
                PaymentPatternId = paymentPatternId,
                PresentAmount = presentAmount,
                PresentTicketNum = ticketCount,
                PresentTicketTypeId = ticketTypeId,
                PresentType = (int)presentType,
                RechargeStatus = RechargeStatus.Unknown.GetHashCode(),
                SerialNumber = Guid.NewGuid().ToString(),
                StatusCode = 1,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                TicketStrategyId = ticketStrategyId,
                TotalAmount = presentAmount + amount,
                UpdateBy = (int)ServiceContext.Current.User.StaffId,
                UpdateTime = RMSDateTime.Now,
                CardNumber = cardNumber,
                MemberMobile = memberMobile,
                MemberName = memberName,
                RechargeStrategyId = rechargeStrategyId,
                TicketPackageId = ticketPackageId,
                Remark = remark,
                IsStored = payType,
                SalerId = salerId
            };
        }
        /// <summary>
        /// 开始微信或支付宝充值
        /// </summary>
        /// <param name="barCode"></param>
        public void BeginWxOrAlipayRecharge(string barCode)
        {
            // Does nothing for payment patterns other than WXPay, AliPay or UnionPay. The
            // factory-created pay object starts the barcode charge; the shown subclasses run it on
            // a background task, so this returns before the payment completes.
            if (this.PaymentPattern.PaymentPatternType == PaymentPatternType.ThirdPlatFormPay.GetHashCode())
            {
                if (this.PaymentPattern.ThirdPaymentType != ThirdPaymentType.WXPay.GetHashCode() &&
                   this.PaymentPattern.ThirdPaymentType != ThirdPaymentType.AliPay.GetHashCode()&&
                    this.PaymentPattern.ThirdPaymentType != ThirdPaymentType.UnionPay.GetHashCode())
                {
                    return;
                }
                RechargeWxAndAlipayAbstractPay pay = RechargeWxAndAlipayPayFactory.CreatOnlinePay(this);
                pay.BeginOnlinePay(barCode);
            }
        }

        /// <summary>
        /// 手工发起基础充值
        /// </summary>
        /// <param name="pay"></param>
        /// <returns></returns>
        public string BeginRecharge(MemRechargeOnlinePayInfo pay)
        {
            // An empty errMsg marks success for the status update and the final throw below.
            string errMsg = string.Empty;
            string result = string.Empty;
            try
            {
                // A snapshot of the record is sent to the credit call. When pay is null,
                // PaySerialNum and TradeOrderNo are sent as empty strings.
                MemberRechargeDTO model = new MemberRechargeDTO
                {
                    Amount = this.RechargeInfo.Amount,
                    FormatMasterId = this.FormatMasterId,
                    MemberCardId = this.RechargeInfo.MemberCardId,
                    MemberId = this.RechargeInfo.MemberId,
                    MemRechargeRecordId = this.RechargeInfo.MemRechargeRecordId,
                    MemRechargeRecordNo = this.RechargeInfo.SerialNumber,
                    PaymentPatternId = this.RechargeInfo.PaymentPatternId,
                    PaySerialNum = pay == null ? string.Empty : pay.PaySerialNum,
                    PresentAmount = this.RechargeInfo.PresentAmount,
                    PresentType = this.RechargeInfo.PresentType,
                    StaffId = this.RechargeInfo.CreatedBy,
                    TerminalId = this.RechargeInfo.TerminalId,
                    TicketCount = this.RechargeInfo.PresentTicketNum,
                    TicketStrategyId = this.RechargeInfo.TicketStrategyId,
                    TicketTypeId = this.RechargeInfo.PresentTicketTypeId,
                    TradeOrderNo = pay == null ? string.Empty : pay.TradeOrderNo,
                    RechargeStrategyId = this.RechargeInfo.RechargeStrategyId,
                    RechargeMemo = this.RechargeMemo,
                    TicketPackageId = (uint)this.RechargeInfo.TicketPackageId,
                    BusinessType = (this.RechargeInfo.IsStored),
                    SalerId = this.RechargeInfo.SalerId,
                    InvoiceAmount = this.RechargeInfo.InvoiceAmount,
                    RechargeRewardActivityId = this.RechargeInfo.RechargeRewardActivityId
                };
                // Any exception is retried. The call is made at most 10 times with a 4-second
                // sleep after each of the first 9 failures, so the calling thread may wait up to
                // 36 seconds plus call time before the 10th failure is rethrown.
                int count = 1;
                while (true)
                {
                    try
                    {
                        result = ROMRechargeProxy.Instance.MemberRecharge(model);
                        // BusinessType 0 logs the amounts; any other value writes only the serial
                        // number.
                        if (model.BusinessType == 0)
                            LogUtil.WriteBizLog(
                                $"编号：{this.RechargeInfo.SerialNumber},充值成功，充值金额：{this.RechargeInfo.Amount}，赠送金额：{this.RechargeInfo.PresentAmount}");
                        else
                            LogUtil.WriteBizLog($"编号：{this.RechargeInfo.SerialNumber},充值成功");
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (count == 10)
                        {
                            throw ex;
                        }
                        else
                        {
                            Thread.Sleep(4000);

                            count++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is caught rather than thrown so that the status and fail reason are
                // still saved below.
                errMsg = ex.Message;
                LogUtil.Error("充值失败！", ex);
                this.RechargeInfo.FailReason = ex.Message;
                // Only Lklpay and WX/Ali/Union records are set to Failed, which lets RetryRecharge
                // re-credit them. Other records keep their current status, with only FailReason
                // set.
                if (this.IsLklPay || this.IsWxAndAlipay)
                {
                    this.RechargeInfo.RechargeStatus = RechargeStatus.Failed.GetHashCode();//线上使用储值支付充值失败，则这里修改为失败，方便后续重试
                }
            }
          
            if (string.IsNullOrWhiteSpace(errMsg))
            {
                this.RechargeInfo.FailReason = string.Empty;
                this.RechargeInfo.RechargeStatus = RechargeStatus.Successed.GetHashCode();//成功
            }
            try
            {
                // Saved on both success and failure. If the credit succeeded but this save fails,
                // a separate business log line records that, and the caller still receives an
                // exception.
                MemRechargeRecordBiz.Instance.Update(this.RechargeInfo);
            }
            catch (Exception ex)
            {
                LogUtil.Error("更新充值状态时失败！", ex);
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    LogUtil.WriteBizLog($"编号：{this.RechargeInfo.SerialNumber},充值成功，但更新线下数据时失败！");
                }
                throw new MessageException(ex.Message);
            }

            // The credit error is raised only after the status has been saved.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new MessageException(errMsg);
            }
            return result;
        }
        /// <summary>
        /// 退还充值的钱
        /// </summary>
        /// <param name="cancelTradeNo"></param>
        public void ReturnRechargeMoney(string cancelTradeNo)
        {
            // Always throws MessageException, whatever the record state or argument.
            throw new MessageException("不能退款");
        }

        /// <summary>
        /// 根据状态重试充值
        /// </summary>
        ///  <returns>充值记录ID</returns>
        public string RetryRecharge()
        {
            // Only PreRecharge, Failed and Unknown can be retried. Successed and any other status
            // are rejected.
            if (this.RechargeInfo.RechargeStatus != RechargeStatus.PreRecharge.GetHashCode()
                && this.RechargeInfo.RechargeStatus != RechargeStatus.Failed.GetHashCode()
                && this.RechargeInfo.RechargeStatus != RechargeStatus.Unknown.GetHashCode())
            {
                throw new BusinessException("当前状态不能再充值");
            }
            string result = string.Empty;
            if (this.IsLklPay)
            {
                // A not-recharged card-terminal recharge has no payment reported by the terminal,
                // so no credit is given.
                if (this.RechargeInfo.RechargeStatus == RechargeStatus.Unknown.GetHashCode())
                {
                    throw new BusinessException("当前状态不能再充值");
                }
                // Re-credits using the pay row loaded by the RechargeLklPay constructor. That row
                // may be null, in which case empty pay fields are sent.
                RechargeLklPay lklPay = new RechargeLklPay(this);
                result = this.BeginRecharge(lklPay.CurrentPayInfo);
            }
            else if (this.IsWxAndAlipay)
            {
                // Re-credits from the existing pay row without charging the barcode again.
                if (this.RechargeInfo.RechargeStatus == RechargeStatus.PreRecharge.GetHashCode() || this.RechargeInfo.RechargeStatus == RechargeStatus.Failed.GetHashCode())
                {
                    RechargeWxAndAlipayAbstractPay pay = RechargeWxAndAlipayPayFactory.CreatOnlinePay(this);
                    result = this.BeginRecharge(pay.CurrentPayInfo);
                }
                else if (this.RechargeInfo.RechargeStatus == RechargeStatus.Unknown.GetHashCode())
                {
                    // For Unknown, the payment itself is looked up. Success goes to
                    // DisposeSuccessResult and its return value is passed through; any other
                    // status, including still in progress, throws with the query's ErrMsg.
                    var onlinePay = RechargeWxAndAlipayPayFactory.CreatOnlinePay(this).QueryOnlinePay();
                    if (onlinePay.Status == OnlinePayResultStatus.Success)
                    {
                        return RechargeWxAndAlipayAbstractPay.DisposeSuccessResult(onlinePay, this);
                    }
                    else
                    {
                        throw new MessageException(onlinePay.ErrMsg);
                    }
                }
            }
            else
            {
                // Patterns that are neither Lklpay nor WX/Ali/Union cannot be retried.
                throw new BusinessException("当前状态不能再充值");
            }
            return result;
        }
    }
}
