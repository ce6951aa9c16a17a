/*
 * Base class shared by the Alipay, WeChat and UnionPay recharge payments; it creates and updates
 * the online pay record and turns payment results into final record states. Subclasses call
 * AddOnlinePayInfo, then pass each result to DisposeResult. DisposeResult polls via
 * QueryOnlinePay, sleeping between attempts and calling itself again, until a result is final or
 * the retry limit is hit. Each pass builds a fresh instance through CreditOnlinePayFactory, so
 * counters cannot live on the instance. Instead they live in static dictionaries keyed by
 * MemCreditOnlinePayId, shared by every instance and thread. A success is written inside a
 * database transaction that rolls back on any failure.
 */
using Garlavex.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.BarcodePay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 第三方在线充值支付抽象类
    /// </summary>
    public abstract class CreditOnlineAbstractPay
    {
        #region 处理重试
        /// <summary>
        /// Lock object for _dicNotExistsOrderRetryCount only. _dicRetryCount is locked on the
        /// dictionary itself.
        /// </summary>
        private static object lockerTry = new object();
        /// <summary>
        /// Polling passes per pay record id. CancelOnlinePay sets an entry to 100 to end polling.
        /// </summary>
        private static Dictionary<int, int> _dicRetryCount = new Dictionary<int, int>();
        /// <summary>
        /// Counts how many times a PayError containing the order-missing text has been checked for
        /// each record id.
        /// </summary>
        private static Dictionary<int, int> _dicNotExistsOrderRetryCount = new Dictionary<int, int>();
        #endregion
        #region 属性
        /// <summary>
        /// 付款类型
        /// </summary>
        public PaymentPatternInfo PaymentPattern { get; set; }
        /// <summary>
        /// 付款类型
        /// </summary>
        public BarcodePayType PayType { get; set; }
        /// <summary>
        /// 充值记录
        /// </summary>
        public MemCreditPayRecordInfo CreditRecordInfo { get; set; }
        /// <summary>
        /// 支付记录
        /// </summary>
        public MemCreditOnlinePayInfo CurrentPayInfo { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// 新增线上支付记录
        /// </summary>
        /// <param name="payAmount"></param>
        /// <returns></returns>
        public MemCreditOnlinePayInfo AddOnlinePayInfo(decimal payAmount)
        {
            // Maps the pay type to the stored platform code, using the same 1, 2 and 12 values the
            // factory reads from ThirdPaymentType. Any other type stays 0.
            int onlinePayType = 0;
            if (BarcodePayType == BarcodePayType.AliBarcodePay)
            {
                onlinePayType = 1;
            }
            else if (BarcodePayType == BarcodePayType.WxBarcodePay)
            {
                onlinePayType = 2;
            }
            else if (BarcodePayType == BarcodePayType.UnionPayBarcodePay)
            {
                onlinePayType = 12;
            }

            // CreditRecordInfo and PaymentPattern are dereferenced here, so they must be set
            // first, as the factory does. PaySerialNum is a GUID with its dashes removed: 32 hex
            // characters.
            var info = new MemCreditOnlinePayInfo
            {
                TradeMoney = payAmount,
                PaySerialNum = Guid.NewGuid().ToString().Replace("-", ""),
                PayStatus = (int)PayStatus.PayStart,
                SellerId = "",
                StatusCode = 1,
                TradeOrderNo = "",
                PayPlatform = onlinePayType,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                ErrMsg = string.Empty,
                MemCreditOnlinePayId = 0,
                RecordId = CreditRecordInfo.RecordId,
                PaymentPatternId = PaymentPattern.PaymentPatternId,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                TradeTime = DateTime.Now,
                UpdateBy = (int)ServiceContext.Current.User.StaffId,
                UpdateTime = DateTime.Now,
            };

            // CurrentPayInfo is set only after Add returns, so a failed insert leaves the previous
            // value in place.
            CreditPayBiz.Instance.Add(info);
            CurrentPayInfo = info;
            return info;
        }
        /// <summary>
        /// 修改线上支付记录
        /// </summary>
        /// <param name="payStatus"></param>
        /// <param name="tradeNo"></param>
        /// <param name="errMsg"></param>
        public void UpdateOnlinePayInfo(PayStatus payStatus, string tradeNo, string errMsg = "")
        {
            // Every status change goes through here and needs a record created by AddOnlinePayInfo
            // or assigned by DisposeResult.
            if (CurrentPayInfo == null)
            {
                throw new MessageException("无支付记录");
            }
            CurrentPayInfo.PayStatus = (int)payStatus;
            // A blank trade number keeps the stored TradeOrderNo, so a later call without a number
            // does not erase one already saved.
            CurrentPayInfo.TradeOrderNo = string.IsNullOrWhiteSpace(tradeNo) ? CurrentPayInfo.TradeOrderNo : tradeNo;
            // Always overwritten, so the empty default clears any earlier error text.
            CurrentPayInfo.ErrMsg = errMsg;
            CreditPayBiz.Instance.Update(CurrentPayInfo);
        }
        /// <summary>
        /// 修改线上支付记录
        /// </summary>
        /// <param name="payStatus"></param>
        /// <param name="errMsg"></param>
        public void UpdateOnlinePayInfo(PayStatus payStatus, string errMsg = "")
        {
            // Passes an empty trade number, which leaves TradeOrderNo unchanged.
            UpdateOnlinePayInfo(payStatus, string.Empty, errMsg);
        }

        /// <summary>
        /// 处理支付结果
        /// </summary>
        /// <param name="result"></param>
        public void DisposeResult(OnlinePayResult result, MemCreditPayRecordInfo info, PaymentPatternInfo paymentInfo, MemCreditOnlinePayInfo creditOnlinePayInfo)
        {
            // A local copy, because the order-missing rule below may replace the status without
            // altering the result object.
            var resultStatus = result.Status;
            var pay = CreditOnlinePayFactory.CreatOnlinePay(info, paymentInfo);
            // The new instance gets the caller's record so its updates and queries target the same
            // row and serial number.
            pay.CurrentPayInfo = creditOnlinePayInfo;
            //处理特殊状态，特殊情况，通道返回订单不存在时，有时候是通过扫码枪立即扫描二维码，有时候是打开付款显示二维码是立即小票打印，导致报订单不存在
            if (resultStatus == OnlinePayResultStatus.PayError && result.ErrMsg.Contains("订单不存在") && GetNotExistsOrderRetryCount(pay.CurrentPayInfo.MemCreditOnlinePayId) < 4)
            {
                // GetNotExistsOrderRetryCount returns the count before incrementing it, and it
                // runs only when the first two conditions hold. Its returns are 0, 1, 2, 3, so
                // four order-missing errors are retried as Exception. On the fifth, 4 < 4 fails
                // and the PayError stands.
                resultStatus = OnlinePayResultStatus.Exception;
            }
            // Exception and PaySuccessWaiting keep polling. PayError and AsyncPay mark the record
            // failed. PaySuccess commits the success. Any other status changes nothing.
            switch (resultStatus)
            {
                case OnlinePayResultStatus.PaySuccessWaiting:
                case OnlinePayResultStatus.Exception:
                    try
                    {
                        if (resultStatus == OnlinePayResultStatus.PaySuccessWaiting)
                        {
                            // A blank trade number keeps the stored one, and the status is set to
                            // Paying while polling continues.
                            pay.UpdateOnlinePayInfo(PayStatus.Paying, "", result.ErrMsg);
                        }
                        if (pay.CurrentPayInfo != null)
                        {
                            // The counter is incremented before it is read, so the first pass sees
                            // 1. Starting fresh, passes 1 to 40 query again, and pass 41 marks the
                            // record failed.
                            AddRetryCount(pay.CurrentPayInfo.MemCreditOnlinePayId);
                            int retryCount = GetRetryCount(pay.CurrentPayInfo.MemCreditOnlinePayId);
                            // A count of 100 or more only arises after CancelOnlinePay sets the
                            // entry to 100. That check and the over-40 check both end polling with
                            // PayFail.
                            if (retryCount >= 100)
                            {
                                pay.UpdateOnlinePayInfo(PayStatus.PayFail, result.TransactionId, "交易失败，如果有问题请重试");
                                return;
                            }
                            else if (retryCount > 40)
                            {
                                pay.UpdateOnlinePayInfo(PayStatus.PayFail, result.TransactionId, "交易失败，如果有问题请重试");
                                return;
                            }
                            LogUtil.WriteBizLog(string.Format("第{0}次尝试获取扫码付款结果", retryCount));
                            // With 40 passes, the waits add up to about 60 seconds, plus the time
                            // each query takes.
                            Thread.Sleep(1500);
                            OnlinePayResult payResult = pay.QueryOnlinePay();
                            // Each recursive call uses a new instance, but the retry count carries
                            // over because it is keyed by record id in a static dictionary.
                            DisposeResult(payResult, info, paymentInfo, creditOnlinePayInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors raised while polling, including failed queries or updates, are
                        // logged and end this chain without changing the record further.
                        LogUtil.Error("处理接收扫码支付的微信或支付宝付款数据出错", ex);
                    }

                    break;
                case OnlinePayResultStatus.PayError:
                case OnlinePayResultStatus.AsyncPay:
                    // A final failure: the record keeps the transaction id and error message from
                    // the result.
                    pay.UpdateOnlinePayInfo(PayStatus.PayFail, result.TransactionId, result.ErrMsg);
                    break;
                case OnlinePayResultStatus.PaySuccess:
                    LogUtil.WriteBizLog("支付标识：" + pay.CurrentPayInfo.PaySerialNum + "；线上结果：成功；付款金额：" + pay.CurrentPayInfo.TradeMoney.ToString());
                    try
                    {
                        // The status update, the sync_status reset and the optional trade log are
                        // committed together or rolled back together.
                        DbUtil.DataManager.BeginTransaction();
                        // The row is re-read by id, so the stored status is checked instead of the
                        // in-memory copy.
                        MemCreditOnlinePayInfo lockedPayInfo = CreditPayBiz.Instance.GetByIdForUpdate(pay.CurrentPayInfo.MemCreditOnlinePayId);
                        // If the stored status is already PaySuccess, it is not written again. The
                        // trade log below still runs.
                        if (lockedPayInfo != null && lockedPayInfo.PayStatus != (int)PayStatus.PaySuccess)
                        {

                            pay.UpdateOnlinePayInfo(PayStatus.PaySuccess, result.TransactionId, string.Empty);
                            // Run through the same DataManager as the transaction, by record id.
                            DbUtil.DataManager.IData.ExecuteNonQuery($"update mem_credit_online_pay set sync_status=0 where mem_credit_online_pay_id={pay.CurrentPayInfo.MemCreditOnlinePayId}");
                        }
                        //记录支付日志，考虑支付成功后订单信息丢失情况，支付比扣款先完成；
                        if (ShopConfig.Instance.EnableOnlinePayLog)
                        {
                            // pay_type comes from PayPlatform: 2 gives 2, 1 gives 1, and anything
                            // else, such as UnionPay's 12, gives 3.
                            var dal = OnlinePayTradeLogBiz.Instance;
                            // lockedPayInfo is dereferenced here without a null check, so a missing row
                            // throws and the transaction is rolled back.
                            dal.Create(new OnlinePayTradeLogInfo()
                            {
                                created_by=lockedPayInfo.CreatedBy,
                                created_on= RMSDateTime.Now,
                                is_refund=0,
                                order_no=lockedPayInfo.PaySerialNum,
                                pay_platform=3,
                                pay_trade_no=result.TransactionId,
                                pay_type=lockedPayInfo.PayPlatform==2?2: lockedPayInfo.PayPlatform == 1 ?1:3,
                                refund_pay_trade_no=string.Empty,
                                shop_code= ShopConfig.Instance.ShopCode,
                                status_code=1,
                                sync_status=0,
                                trade_amount=lockedPayInfo.TradeMoney,
                                trade_time= lockedPayInfo.TradeTime
                            });
                        }
                        DbUtil.DataManager.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        // Undoes every write made since BeginTransaction, then logs the error.
                        DbUtil.DataManager.RollbackTransaction();
                        LogUtil.WriteBizLog("支付标识：" + pay.CurrentPayInfo.PaySerialNum + "更新线下结果失败；原因：" + ex.Message);
                        LogUtil.Error("更新支付失败！", ex);                        
                        // Rethrown so the caller sees the failure. In BeginOnlinePay's task, it is
                        // caught and logged.
                        throw new MessageException(ex.Message);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 支付类型转换
        /// </summary>
        protected BarcodePayType BarcodePayType
        {
            get
            {
                // Returns PayType exactly as the factory set it.
                return PayType;
            }
        }

        #region 获取重试处理 

        /// <summary>
        /// 获取指定订单重试执行次数
        /// </summary>
        /// <param name="onlinePayId"></param>
        /// <returns></returns>
        public static int GetRetryCount(int onlinePayId)
        {
            // Reads without taking a lock, and returns 0 for an id that has no entry yet.
            if (_dicRetryCount.ContainsKey(onlinePayId))
            {
                return _dicRetryCount[onlinePayId];
            }
            return 0;
        }

        /// <summary>
        /// 获取指定订单解析订单不存在重试次数
        /// </summary>
        /// <param name="onlinePayId"></param>
        /// <returns></returns>
        public static int GetNotExistsOrderRetryCount(int onlinePayId)
        {
            // A read-and-increment under one lock, so two threads cannot get the same count.
            int count = 0;
            lock (lockerTry)
            {
                if (_dicNotExistsOrderRetryCount.ContainsKey(onlinePayId))
                {
                    count = _dicNotExistsOrderRetryCount[onlinePayId];
                    _dicNotExistsOrderRetryCount[onlinePayId]++;
                }
                else
                {
                    // A first call stores 1 and returns 0, so the first check always falls under
                    // the limit of 4.
                    _dicNotExistsOrderRetryCount.Add(onlinePayId, 1);
                }
            }
            return count;
        }

        /// <summary>
        /// 增加指定订单重试执行次数
        /// </summary>
        /// <param name="onlinePayId"></param>
        public static void AddRetryCount(int onlinePayId)
        {
            // A missing id starts at 1. Otherwise the count goes up by one.
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                {
                    _dicRetryCount[onlinePayId]++;
                }
                else
                {
                    _dicRetryCount[onlinePayId] = 1;
                }
            }
        }

        public static void RemoveRetry(int onlinePayId)
        {
            // Deletes the id's count, so a later AddRetryCount starts again at 1.
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                {
                    _dicRetryCount.Remove(onlinePayId);
                }
            }
        }

        /// <summary>
        /// 将其他也设置为重试
        /// </summary>
        public static void SetOverCount(int onlinePayId)
        {
            lock (_dicRetryCount)
            {
                // Applies only when an entry already exists. The next AddRetryCount then gives
                // 101, which meets the 100 limit in DisposeResult.
                if (_dicRetryCount.ContainsKey(onlinePayId))
                {
                    _dicRetryCount[onlinePayId] = 100;
                }
            }
        }
        #endregion
        #endregion

        #region 抽象方法
        /// <summary>
        /// 开始线上支付
        /// </summary>
        /// <param name="barCode"></param>
        /// <param name="payAmount"></param>
        /// <returns></returns>
        public abstract MemCreditOnlinePayInfo BeginOnlinePay(string barCode, decimal payAmount);

        /// <summary>
        /// 查询支付结果
        /// </summary>
        /// <returns></returns>
        public abstract OnlinePayResult QueryOnlinePay();
        /// <summary>
        /// 撤销订单
        /// </summary>
        public abstract void CancelOnlinePay();
        #endregion
    }
}
