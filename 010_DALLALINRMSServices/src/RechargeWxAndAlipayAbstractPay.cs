/*
 * Shared logic for scanned-code recharge payments. An instance holds the pay record of one
 * recharge. AddOnlinePayInfo creates and stores that record, and UpdateOnlinePayInfo saves status
 * changes. DisposeResult decides the outcome: it re-queries and recurses while the result is
 * Paying or Unknown, marks the record failed after 40 rounds, and on OK updates the record and
 * recharge in one database transaction, then calls BeginRecharge. Retry counters live in static
 * dictionaries keyed by pay record id, so they are shared by every instance. Each DisposeResult
 * call builds a fresh instance through the factory, which reloads the record.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Services.BarcodePay;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    public abstract class RechargeWxAndAlipayAbstractPay
    {
        /// <summary>
        /// Locks only _dicNotExistsOrderRetryCount; the other counter dictionary is locked on
        /// itself.
        /// </summary>
        private static object lockerTry = new object();
        /// <summary>
        /// Number of polling rounds per pay record id. A value of 100 is the cancel marker written
        /// by SetOverCount.
        /// </summary>
        private static Dictionary<long, int> _dicRetryCount = new Dictionary<long, int>();
        /// <summary>
        /// How many order-not-found failures each pay record has seen.
        /// </summary>
        static Dictionary<long, int> _dicNotExistsOrderRetryCount = new Dictionary<long, int>();
        /// <summary>
        /// 开始线下支付
        /// </summary>
        /// <param name="barCode"></param>
        public abstract void BeginOnlinePay(string barCode);

        /// <summary>
        /// 查询订单
        /// </summary>
        /// <returns></returns>
        public abstract OnlinePayResult QueryOnlinePay();

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <returns></returns>
        public abstract void CancelOnlinePay();

        public PaymentPatternInfo PaymentPattern { get; set; }

        public ThirdPaymentType PayType { get; set; }

        /// <summary>
        /// The recharge being paid; it supplies the amount and the record id that links the
        /// payment.
        /// </summary>
        public Recharge RechargeData { get; set; }

        /// <summary>
        /// 当前线下扫码支付支付信息
        /// </summary>
        public MemRechargeOnlinePayInfo CurrentPayInfo { get; set; }


        /// <summary>
        /// 增加线下扫码支付支付信息
        /// </summary>
        /// <returns></returns>
        public MemRechargeOnlinePayInfo AddOnlinePayInfo()
        {
            // A zero or negative amount is rejected. A second call on the same instance throws
            // because CurrentPayInfo is already set.
            if (RechargeData.RechargeInfo.PaymentAmount <= 0)
            {
                throw new MessageException("待收金额不能小于0");
            }
            if (CurrentPayInfo != null)
            {
                throw new BusinessException("付款数据已存在");
            }

            // Stores 1 for Ali, 2 for Wx or 12 for UnionPay, matching the factory's type codes and
            // the pay_type mapping below. BarcodePayType only yields these three, so 0 is never
            // stored.
            int payPlatform = 0;

            if (BarcodePayType == BarcodePayType.AliBarcodePay)
            {
                payPlatform = 1;
            }
            else if (BarcodePayType == BarcodePayType.WxBarcodePay)
            {
                payPlatform = 2;
            }
            else if (BarcodePayType == BarcodePayType.UnionPayBarcodePay)
            {
                payPlatform = 12;
            }

            // PaySerialNum is a GUID without hyphens, 32 hex characters, and is the serial sent to
            // the payment service.
            MemRechargeOnlinePayInfo entity = new MemRechargeOnlinePayInfo()
            {
                TradeMoney = RechargeData.RechargeInfo.PaymentAmount,
                PaySerialNum = Guid.NewGuid().ToString().Replace("-", ""),
                PayStatus = (int)PayStatus.Paying,
                SellerId = "",
                StatusCode = 1,
                TradeOrderNo = "",
                PayPlatform = payPlatform,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                ErrMsg = string.Empty,
                MemRechargeOnlinePayId = SnowFlakeUtil.GetId(),
                MemRechargeRecordId = RechargeData.RechargeInfo.MemRechargeRecordId,
                PaymentPatternId = PaymentPattern.PaymentPatternId,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                TradeTime = DateTime.Now,
                UpdateBy = (int)ServiceContext.Current.User.StaffId,
                UpdateTime = DateTime.Now
            };

            // The record is saved before it is assigned. If Add throws, CurrentPayInfo stays null
            // and the call can be retried.
            MemRechargeOnlinePayBiz.Instance.Add(entity);

            CurrentPayInfo = entity;

            return entity;
        }

        /// <summary>
        /// 更新线下扫码支付支付信息
        /// </summary>
        /// <returns></returns>
        public void UpdateOnlinePayInfo(PayStatus payStatus, string tradeNo, string errMsg = "")
        {
            if (CurrentPayInfo == null)
            {
                throw new MessageException("无支付记录");
            }
            CurrentPayInfo.PayStatus = (int)payStatus;
            // A blank tradeNo keeps the earlier trade number, so failure updates without a
            // transaction id do not erase it.
            CurrentPayInfo.TradeOrderNo = string.IsNullOrWhiteSpace(tradeNo) ? CurrentPayInfo.TradeOrderNo : tradeNo;
            // The error message is always overwritten, even with an empty string.
            CurrentPayInfo.ErrMsg = errMsg;
            MemRechargeOnlinePayBiz.Instance.Update(CurrentPayInfo);
        }

        /// <summary>
        /// 更新线下扫码支付支付信息
        /// </summary>
        /// <returns></returns>
        public void UpdateOnlinePayInfo(PayStatus payStatus, string errMsg = "")
        {
            // Calls the three-argument overload with an empty trade number.
            UpdateOnlinePayInfo(payStatus, string.Empty, errMsg);
        }

        /// <summary>
        /// 通用处理扫码付款结果
        /// </summary>
        /// <param name="result"></param>
        /// <param name="rechargeData"></param>
        protected static void DisposeResult(OnlinePayResult result, Recharge rechargeData)
        {
            OnlinePayResultStatus status = result.Status;
            // The instance is rebuilt from the database on every call, including each recursive
            // round.
            var onlinePay = RechargeWxAndAlipayPayFactory.CreatOnlinePay(rechargeData);
            // The first four order-not-found failures are treated as Paying.
            // GetNotExistsOrderRetryCount returns 0, 1, 2 and 3 before incrementing, so the fifth
            // failure is final. The counter only moves when the status is PayFail and the message
            // matches, because && stops at the first false condition.
            if (status == OnlinePayResultStatus.PayFail && result.ErrMsg.Contains("订单不存在")
                && GetNotExistsOrderRetryCount(onlinePay.CurrentPayInfo.MemRechargeOnlinePayId) < 4)
            {
                status = OnlinePayResultStatus.Paying;
            }
            switch (status)
            {
                case OnlinePayResultStatus.Unknow://交易结果未知
                case OnlinePayResultStatus.Paying://交易处理中
                    try
                    {
                        //更新待支付记录
                        if (status == OnlinePayResultStatus.Unknow)//交易结果未知
                        {
                            // Unknown results mark the record RevokeWaiting before polling goes
                            // on.
                            onlinePay.UpdateOnlinePayInfo(PayStatus.RevokeWaiting, "", result.ErrMsg);
                        }
                        if (onlinePay.CurrentPayInfo != null)//交易过去找原因
                        {
                            // The counter is incremented before it is read, so the first round is
                            // 1. Rounds 1 to 40 sleep and re-query, and round 41 fails the record.
                            // After a cancel the counter goes from 100 to 101, which hits the
                            // first branch.
                            AddRetryCount(onlinePay.CurrentPayInfo.MemRechargeOnlinePayId);
                            int retryCount = GetRetryCount(onlinePay.CurrentPayInfo.MemRechargeOnlinePayId);
                            if (retryCount >= 100)
                            {
                                //已经 撤单或冲正的 直接更新为失败
                                onlinePay.UpdateOnlinePayInfo(PayStatus.PayFail, result.TransactionId, "交易失败，如果有问题请重试");
                            }
                            else if (retryCount > 40)
                            {
                                onlinePay.UpdateOnlinePayInfo(PayStatus.PayFail, result.TransactionId, "交易失败，如果有问题请重试");
                            }
                            else
                            {
                                LogUtil.WriteBizLog($"第{retryCount}次尝试获取扫码付款结果");

                                //思路：睡眠1.5秒， 重新查询支付结果
                                System.Threading.Thread.Sleep(1500);
                                var resultTmp = onlinePay.QueryOnlinePay();
                                // Each round recurses with the new result, so an OK or failure
                                // ends the chain. The stack grows by one frame per round, at most
                                // about 41 frames.
                                DisposeResult(resultTmp, rechargeData);
                            }


                        }

                    }
                    catch (Exception ex)
                    {
                        // An exception here ends polling and leaves the record in its last saved
                        // state.
                        LogUtil.Error("处理接收扫码支付的微信或支付宝付款数据出错", ex);
                    }
                    break;
                case OnlinePayResultStatus.PayFail://交易失败
                case OnlinePayResultStatus.Closed:
                    // A closed order is recorded as a failure with the service's message.
                    onlinePay.UpdateOnlinePayInfo(PayStatus.PayFail, result.TransactionId, result.ErrMsg);
                    return;
                case OnlinePayResultStatus.OK:
                    LogUtil.WriteBizLog("支付标识：" + onlinePay.CurrentPayInfo.PaySerialNum + "；线上结果：成功；付款金额：" + onlinePay.CurrentPayInfo.TradeMoney.ToString());
                    try
                    {
                        DbUtil.DataManager.BeginTransaction();
                        // The record is re-read inside the transaction. The PaySuccess check means
                        // a repeated OK does not rewrite the record or the recharge status.
                        var currentTmp = MemRechargeOnlinePayBiz.Instance.GetByIdForUpdate(onlinePay.CurrentPayInfo.MemRechargeOnlinePayId);
                        if (currentTmp != null && currentTmp.PayStatus != (int)PayStatus.PaySuccess)
                        {
                            onlinePay.UpdateOnlinePayInfo(PayStatus.PaySuccess, result.TransactionId, string.Empty);
                            rechargeData.RechargeInfo.RechargeStatus = (int)RechargeStatus.Successed;

                            MemRechargeRecordBiz.Instance.Update(rechargeData.RechargeInfo, "RechargeStatus");
                            // Sets sync_status back to 0 on the pay row in the same transaction.
                            // The id is a long, so only digits are inserted into the SQL.
                            DbUtil.DataManager.IData.ExecuteNonQuery(string.Format($@"update mem_recharge_online_pay set sync_status=0 where mem_recharge_online_pay_id={onlinePay.CurrentPayInfo.MemRechargeOnlinePayId}"));

                        }
                        if (ShopConfig.Instance.EnableOnlinePayLog)
                        {
                            // pay_type maps platform 2 to Wechat and 1 to JHFAlipay; anything
                            // else, such as 12, maps to JHF. The entry is written whenever logging
                            // is enabled, whatever the status check found.
                            OnlinePayTradeLogBiz.Instance.Create(new OnlinePayTradeLogInfo
                            {
                                created_by = currentTmp.CreatedBy,
                                created_on = RMSDateTime.Now,
                                is_refund = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No,
                                order_no = currentTmp.PaySerialNum,
                                pay_platform = (int)DTO.OnlinePayType.JHF,
                                pay_trade_no = result.TransactionId,
                                pay_type = currentTmp.PayPlatform == 2 ? (int)DTO.OnlinePayType.Wechat : currentTmp.PayPlatform == 1 ? (int)DTO.OnlinePayType.JHFAlipay : (int)DTO.OnlinePayType.JHF,
                                refund_pay_trade_no = string.Empty,
                                shop_code = ShopConfig.Instance.ShopCode,
                                status_code = (int)DALLALIN.RMS.Business.StatusCodeEnum.Normal,
                                sync_status = (int)DTO.SyncStatusType.WaitSync,
                                trade_amount = currentTmp.TradeMoney,
                                trade_time = currentTmp.TradeTime

                            });

                        }
                        DbUtil.DataManager.CommitTransaction();
                    }
                    catch (Exception e)
                    {
                        // A rollback undoes the record, recharge and log writes together. The
                        // error is then rethrown as MessageException, so BeginRecharge is not
                        // reached.
                        DbUtil.DataManager.RollbackTransaction();
                        LogUtil.WriteBizLog("支付标识：" + onlinePay.CurrentPayInfo.PaySerialNum + "更新线下结果失败；原因：" + e.Message);
                        LogUtil.Error("更新支付失败！", e);
                        throw new MessageException(e.Message);
                    }

                    // Runs only after the commit, with the reloaded pay record.
                    rechargeData.BeginRecharge(onlinePay.CurrentPayInfo);

                    break;
            }
        }


        /// <summary>
        /// 通用处理扫码付款结果
        /// </summary>
        /// <param name="result"></param>
        /// <param name="rechargeData"></param>
        public static string DisposeSuccessResult(OnlinePayResult result, Recharge rechargeData)
        {
            // Same success handling as the OK branch of DisposeResult, with no sync_status reset,
            // and returns the string from BeginRecharge.
            var onlinePay = RechargeWxAndAlipayPayFactory.CreatOnlinePay(rechargeData);
            LogUtil.WriteBizLog("支付标识：" + onlinePay.CurrentPayInfo.PaySerialNum + "；线上结果：成功；付款金额：" + onlinePay.CurrentPayInfo.TradeMoney.ToString());

            try
            {
                DbUtil.DataManager.BeginTransaction();
                var currentTmp = MemRechargeOnlinePayBiz.Instance.GetByIdForUpdate(onlinePay.CurrentPayInfo.MemRechargeOnlinePayId);
                if (currentTmp != null && currentTmp.PayStatus != (int)PayStatus.PaySuccess)
            {
                onlinePay.UpdateOnlinePayInfo(PayStatus.PaySuccess, result.TransactionId, string.Empty);

                rechargeData.RechargeInfo.RechargeStatus = (int)RechargeStatus.Successed;

                MemRechargeRecordBiz.Instance.Update(rechargeData.RechargeInfo, "RechargeStatus");
                }
                if (ShopConfig.Instance.EnableOnlinePayLog)
                {
                    OnlinePayTradeLogBiz.Instance.Create(new OnlinePayTradeLogInfo
                    {
                        created_by = currentTmp.CreatedBy,
                        created_on = RMSDateTime.Now,
                        is_refund = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No,
                        order_no = currentTmp.PaySerialNum,
                        pay_platform = (int)DTO.OnlinePayType.JHF,
                        pay_trade_no = result.TransactionId,
                        pay_type = currentTmp.PayPlatform == 2 ? (int)DTO.OnlinePayType.Wechat : currentTmp.PayPlatform == 1 ? (int)DTO.OnlinePayType.JHFAlipay : (int)DTO.OnlinePayType.JHF,
                        refund_pay_trade_no = string.Empty,
                        shop_code = ShopConfig.Instance.ShopCode,
                        status_code = (int)DALLALIN.RMS.Business.StatusCodeEnum.Normal,
                        sync_status = (int)DTO.SyncStatusType.WaitSync,
                        trade_amount = currentTmp.TradeMoney,
                        trade_time = currentTmp.TradeTime

                    });
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception e)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.WriteBizLog("支付标识：" + onlinePay.CurrentPayInfo.PaySerialNum + "更新线下结果失败；原因：" + e.Message);
                LogUtil.Error("更新支付失败！", e);
                throw new MessageException(e.Message);
            }
            // Runs only when the transaction committed.
            return rechargeData.BeginRecharge(onlinePay.CurrentPayInfo);
        }

        /// <summary>
        /// AliPay maps to Ali and UnionPay to UnionPay. Any other PayType, including WeChat, maps
        /// to Wx.
        /// </summary>
        protected BarcodePayType BarcodePayType
        {
            get
            {
                if (this.PayType == ThirdPaymentType.AliPay)
                {
                    return BarcodePayType.AliBarcodePay;
                }
                else if (this.PayType == ThirdPaymentType.UnionPay)
                {
                    return BarcodePayType.UnionPayBarcodePay;
                }
                return BarcodePayType.WxBarcodePay;
            }
        }



        /// <summary>
        /// Returns 0 for an id with no rounds yet.
        /// </summary>
        public static int GetRetryCount(long onlinePayId)
        {
            if (_dicRetryCount.ContainsKey(onlinePayId))
            {
                return _dicRetryCount[onlinePayId];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the count before incrementing: the first call for an id stores 1 and returns 0.
        /// </summary>
        public static int GetNotExistsOrderRetryCount(long onlinePayId)
        {
            int retryCount = 0;
            lock (lockerTry)
            {
                if (_dicNotExistsOrderRetryCount.ContainsKey(onlinePayId))
                {
                    retryCount = _dicNotExistsOrderRetryCount[onlinePayId];
                    _dicNotExistsOrderRetryCount[onlinePayId]++;
                }
                else
                {
                    _dicNotExistsOrderRetryCount.Add(onlinePayId, 1);
                }
            }
            return retryCount;
        }

        /// <summary>
        /// Creates the entry at 1 on first use.
        /// </summary>
        public static void AddRetryCount(long onlinePayId)
        {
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

        /// <summary>
        /// Drops the counter, so later polling for this id starts again at round 1.
        /// </summary>
        public static void RemoveRetry(long onlinePayId)
        {
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                {
                    _dicRetryCount.Remove(onlinePayId);
                }
            }
        }

        /// <summary>
        /// Only an existing entry is set to 100, which makes the next DisposeResult round fail the
        /// record.
        /// </summary>
        public static void SetOverCount(long onlinePayId)
        {
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                {
                    _dicRetryCount[onlinePayId] = 100;
                }
            }
        }
    }
}
