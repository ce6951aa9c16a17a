/*
 * Holds the single online pay row of an Lklpay bank-card recharge. The constructor loads any
 * existing row for the recharge. AddOnlinePayInfo creates the row inside CreateRecharge's
 * transaction. BeginPay later records the terminal's trade number and either marks the payment
 * failed, or marks it Paying and the recharge PreRecharge in one transaction before calling
 * Recharge.BeginRecharge to credit the card. RetryRecharge builds this class again to re-credit
 * from the stored row.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.Services
{
    public class RechargeLklPay
    {
        /// <summary>
        /// Set once by the constructor; every update here goes through its RechargeInfo.
        /// </summary>
        private Recharge _recharge;
        public Recharge Recharge
        {
            get
            {
                return _recharge;
            }
        }
        /// <summary>
        /// 当前付款数据
        /// </summary>
        public MemRechargeOnlinePayInfo CurrentPayInfo { get; set; }

        public RechargeLklPay(Recharge recharge)
        {
            this._recharge = recharge;
            this.CurrentPayInfo = MemRechargeOnlinePayBiz.Instance.GetByRechargeId(recharge.RechargeInfo.MemRechargeRecordId);
        }


        public MemRechargeOnlinePayInfo AddOnlinePayInfo()
        {
            // Rejects both zero and negative amounts.
            if (_recharge.RechargeInfo.PaymentAmount <= 0)
            {
                throw new MessageException("待收金额不能小于0");
            }
            // Allows at most one pay row per recharge.
            if (CurrentPayInfo != null)
            {
                throw new BusinessException("付款数据已存在");
            }
            MemRechargeOnlinePayInfo info = new MemRechargeOnlinePayInfo()
            {
                TradeMoney = this._recharge.RechargeInfo.PaymentAmount,//付款金额
                PaySerialNum = Guid.NewGuid().ToString().Replace("-", ""),//支付标识
                PayStatus = PayStatus.PayStart.GetHashCode(),//付款状态，1未支付
                SellerId = "",//网营客户号
                StatusCode = 1,
                TradeOrderNo = "",
                PayPlatform = RecharePayPlatformType.LklPay.GetHashCode(),//付款来源，1公司小程序，2公司公众号，3门店扫码付
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                ErrMsg = string.Empty,
                MemRechargeOnlinePayId = SnowFlakeUtil.GetId(),
                MemRechargeRecordId = this._recharge.RechargeInfo.MemRechargeRecordId,//充值记录
                PaymentPatternId = this._recharge.PaymentPattern.PaymentPatternId,//付款方式
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                TradeTime = DateTime.Now,
                UpdateBy = (int)ServiceContext.Current.User.StaffId,
                UpdateTime = DateTime.Now,
            };

            // Starts no transaction of its own. When called from CreateRecharge, it runs inside
            // that method's transaction.
            MemRechargeOnlinePayBiz.Instance.Add(info);

            this.CurrentPayInfo = info;
            return info;
        }

        /// <summary>
        /// 开始付款
        ///  <param name="tradeNo">网营交易号</param>
        ///  <param name="usedPaymentType"><see cref="PaymentPatternType"/>受理方式，当超付时传原来的支付方式</param>
        /// </summary>
        /// <returns></returns>
        internal string BeginPay(string tradeNo, int usedPaymentType, string errorMsg)
        {
            if (CurrentPayInfo == null)
            {
                throw new BusinessException("付款数据不存在");
            }
            CurrentPayInfo.TradeOrderNo = tradeNo;
            CurrentPayInfo.UpdateBy = (int)ServiceContext.Current.User.StaffId;
            CurrentPayInfo.UpdateTime = RMSDateTime.Now;
            // A non-empty errorMsg saves the row as PayFail and returns an empty string. The
            // recharge status stays unchanged and no credit is made.
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                CurrentPayInfo.PayStatus = PayStatus.PayFail.GetHashCode();
                CurrentPayInfo.ErrMsg = errorMsg;
                MemRechargeOnlinePayBiz.Instance.Update(CurrentPayInfo);
            }
            else
            {
                CurrentPayInfo.UsedPaymentType = usedPaymentType;
                CurrentPayInfo.PayStatus = PayStatus.Paying.GetHashCode();//支付中
                CurrentPayInfo.ErrMsg = string.Empty;
                try
                {
                    // The Paying pay row and the PreRecharge recharge status are committed
                    // together. Update is given only the RechargeStatus field name.
                    DbUtil.DataManager.BeginTransaction();
                    MemRechargeOnlinePayBiz.Instance.Update(CurrentPayInfo);
                    _recharge.RechargeInfo.RechargeStatus = RechargeStatus.PreRecharge.GetHashCode();//创建中
                    MemRechargeRecordBiz.Instance.Update(_recharge.RechargeInfo, "RechargeStatus");
                    DbUtil.DataManager.CommitTransaction();
                }
                catch (Exception ex)
                {
                    DbUtil.DataManager.RollbackTransaction();
                    LogUtil.Error("充值错误-》RechargeLklPay.BeginPay", ex);
                    throw ex;
                }

                // The credit runs after the commit. If it fails, BeginRecharge sets the record to
                // Failed, because IsLklPay is true, so RetryRecharge can re-run it from this pay
                // row.
                return _recharge.BeginRecharge(CurrentPayInfo);
            }

            return string.Empty;
        }
        /// <summary>
        /// 撤销付款
        /// </summary>
        /// <param name="cancelTradeNo"></param>
        internal void Cancel(string cancelTradeNo)
        {
        }
    }
}
