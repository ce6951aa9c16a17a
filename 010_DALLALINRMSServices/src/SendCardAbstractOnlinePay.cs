/*
 * Card-issue barcode payment base class: it stores a MemRechargeOnlinePayInfo row for a scanned
 * payment, then drives that row to a final status from the results that subclasses get from the
 * payment service. DisposeResult is the hub. For pending or unknown results it sleeps 1.5 seconds
 * and queries again through the subclass's callback QueryOnlinePay, which calls DisposeResult
 * again until a final status or a retry cap is reached. A success is written under a row lock
 * inside a database transaction. Retry counts are kept in static dictionaries keyed by
 * MemRechargeOnlinePayId, so every instance and thread shares them, and SetOverCount lets a caller
 * end a pending loop on its next pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Infrastructure;
using Evt.Framework.Common;
using DALLALIN.RMS.Services.BarcodePay;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 发卡扫码付抽象类
    /// </summary>
    public abstract class SendCardAbstractOnlinePay
    {
        /// <summary>
        /// lockerTry guards only _dicNotExistsOrderRetryCount; _dicRetryCount is locked on the
        /// dictionary itself in AddRetryCount, SetOverCount and RemoveRetry.
        /// </summary>
        private static object lockerTry = new object();
        /// <summary>
        /// 记录当前扫码支付对象重试的次数
        /// </summary>
        private static Dictionary<long, int> _dicRetryCount = new Dictionary<long, int>();

        /// <summary>
        /// key为  onlinePayId，value为可重试的次数
        /// </summary>
        private static Dictionary<long, int> _dicNotExistsOrderRetryCount = new Dictionary<long, int>();
        /// <summary>
        /// 支付方式项目
        /// </summary>
        private PaymentPatternInfo _paymentPattern;

        /// <summary>
        /// 创建扫码支付
        /// </summary>
        /// <param name="barCode"></param>
        /// <returns></returns>
        public abstract MemRechargeOnlinePayInfo CreatedOnlinePay(string barCode, decimal totalObligationAmount,string cardNo);
        /// <summary>
        /// 查询扫码支付
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="callBackMethod"></param>
        public abstract void QueryOnlinePay(MemRechargeOnlinePayInfo pay, Action<OnlinePayResult> callBackMethod);

        /// <summary>
        /// 取消扫码支付
        /// </summary>
        /// <param name="pay"></param>
        public abstract void CancelOnlinePay(MemRechargeOnlinePayInfo pay);
       
        /// <summary>
        /// 查询扫码支付
        /// </summary>
        /// <param name="pay"></param>
        /// <returns></returns>
        public abstract OnlinePayResult QueryOnlinePay(MemRechargeOnlinePayInfo pay);

        /// <summary>
        /// 支付方式类型
        /// </summary>
        public BarcodePayType PayType { get; set; }

        /// <summary>
        /// 支付方式项目
        /// </summary>
        public PaymentPatternInfo PaymentPattern
        {
            // Lazily resolves and caches the pattern from PayType on first read; changing PayType
            // later does not re-resolve. For a PayType other than the three handled here, the
            // getter returns null and looks again on every read.
            get
            {
                if (_paymentPattern == null)
                {
                    if (PayType == BarcodePayType.WxBarcodePay)
                    {//微信扫码

                        // List.Find returns the first pattern matching both type values, or null
                        // when none match, which triggers the throw below.
                        _paymentPattern = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == 128 && o.ThirdPaymentType == 2);

                        if (_paymentPattern == null)
                        {
                            throw new MessageException("未找到微信支付方式");
                        }
                    }
                    else if (PayType == BarcodePayType.AliBarcodePay)
                    {//支付宝扫码

                        _paymentPattern = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == 128 && o.ThirdPaymentType == 1);
                        if (_paymentPattern == null)
                        {
                            throw new MessageException("未找到支付宝支付方式");
                        }
                    }
                    else if (PayType == BarcodePayType.UnionPayBarcodePay)
                    {//云闪付

                        _paymentPattern = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == 128 && o.ThirdPaymentType == 12);
                        if (_paymentPattern == null)
                        {
                            throw new MessageException("未找到云闪付支付方式");
                        }
                    }
                }
                return _paymentPattern;
            }
        }

        /// <summary>
        /// 创建付款信息
        /// </summary>
        /// <returns></returns>
        protected MemRechargeOnlinePayInfo AddOnlinePayInfo(decimal totalObligationAmount,string cardNo)
        {
            // Zero is rejected as well as negatives, so a stored row always has TradeMoney greater
            // than 0.
            if (totalObligationAmount <= 0)
            {
                throw new MessageException("待收金额不能小于0");
            }

            // PaySerialNum, a 32-character hyphen-free GUID, is the serial sent to the payment
            // service and the key RemoveOnlinePayInfo uses to find consumption data.
            // MemRechargeOnlinePayId keys the retry dictionaries. Reading PaymentPattern here can
            // throw MessageException before anything is stored. The card number is kept in Remark.
            MemRechargeOnlinePayInfo model = new MemRechargeOnlinePayInfo
            {
                TradeMoney = totalObligationAmount,
                PaySerialNum = Guid.NewGuid().ToString().Replace("-", ""),
                PayStatus = (int)PayStatus.PayStart,
                SellerId = "",
                StatusCode = 1, //成功状态码
                TradeOrderNo = "",
                PayPlatform = (int)PayType,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                ErrMsg = string.Empty,
                MemRechargeOnlinePayId = SnowFlakeUtil.GetId(),
                MemRechargeRecordId = 0,
                PaymentPatternId = PaymentPattern.PaymentPatternId,
                TerminalId = ServiceContext.Current.RequestTerminal.TerminalId,
                TradeTime = DateTime.Now,
                UpdateBy = (int)ServiceContext.Current.User.StaffId,
                UpdateTime = DateTime.Now,
                UsedPaymentType = 4,//发卡
                Remark  = cardNo
            };

            // The row is persisted before it is returned, so the subclass's background task and
            // every later UpdateOnlinePayInfo act on a stored row.
            MemRechargeOnlinePayBiz.Instance.Add(model);
            return model;
        }

        /// <summary>
        /// 更新扫码支付数据
        /// </summary>
        /// <param name="payInfo"></param>
        public void UpdateOnlinePayInfo(MemRechargeOnlinePayInfo payInfo, PayStatus payStatus, string trade_no, string errMsg = "")
        {
            // The update goes through a deep clone, so if Update throws, payInfo keeps its old
            // status. Only PayStatus and TradeOrderNo are copied back, not ErrMsg. A blank
            // trade_no keeps the existing number; for example, a cancel passed "" leaves an
            // earlier trade number in place.
            MemRechargeOnlinePayInfo updateInfo = ObjectCopyUtil.DeepClone(payInfo);
            updateInfo.PayStatus = (int)payStatus;
            updateInfo.TradeOrderNo = string.IsNullOrWhiteSpace(trade_no) ? updateInfo.TradeOrderNo : trade_no;
            updateInfo.ErrMsg = errMsg;

            MemRechargeOnlinePayBiz.Instance.Update(updateInfo);
            payInfo.PayStatus = updateInfo.PayStatus;
            payInfo.TradeOrderNo = updateInfo.TradeOrderNo;
        }

        /// <summary>
        /// 移除扫码支付数据
        /// </summary>
        /// <param name="payInfo"></param>
        /// <param name="cancelError"></param>
        public void RemoveOnlinePayInfo(MemRechargeOnlinePayInfo payInfo, bool cancelError = false)
        {
            // A null payInfo is a no-op.
            if (payInfo != null)
            {
                //扫码支付对象存活期内又没有生成付款明细
                ConsumptionOnlinePayInfo consumptionOnlinePay = null;
                // A consumption online-pay record with the same serial and a positive PaymentId
                // has its consumption payment deleted before the status change.
                consumptionOnlinePay = ConsumptionOnlinePayBiz.Instance.GetByOutTradeNo(payInfo.PaySerialNum);
                if (consumptionOnlinePay != null)
                {
                    if (consumptionOnlinePay.PaymentId > 0)
                    {
                        ConsumptionPaymentBiz.Instance.DeleteByPaymentId(consumptionOnlinePay.PaymentId);
                    }
                }
                // cancelError chooses PayFail; otherwise the row becomes PayCancel.
                if (!cancelError)
                {
                    //关闭付款状态
                    UpdateOnlinePayInfo(payInfo, PayStatus.PayCancel, string.Empty);
                }
                else
                {
                    //支付发生错误
                    UpdateOnlinePayInfo(payInfo, PayStatus.PayFail, string.Empty);
                }
            }
        }

        /// <summary>
        /// 处理在线支付的结果
        /// </summary>
        /// <param name="result"></param>
        /// <param name="pay"></param>
        public void DisposeResult(OnlinePayResult result, MemRechargeOnlinePayInfo pay)
        {
            OnlinePayResultStatus status = result.Status;
            if (status == OnlinePayResultStatus.Error)
            {
                // An "order does not exist" error is treated as unknown, and so polled again,
                // while the counter returns less than 4. That counter returns its value before
                // incrementing: 0, 1, 2, 3 on the first four calls, so four such errors are
                // retried and the fifth falls through as Error.
                if (result.ErrMsg.Contains("订单不存在"))
                {
                    //有时候会订单不存在
                    if (GetNotExistsOrderRetryCount(pay.MemRechargeOnlinePayId) < 4)
                    {
                        //微信平台的问题，订单不存在，继续获取状态
                        status = OnlinePayResultStatus.TheOutcomeIsUnknown;
                    }
                }
            }

            switch (status)
            {
                case OnlinePayResultStatus.UserPaying:
                case OnlinePayResultStatus.TheOutcomeIsUnknown:
                    #region 重试机制
                    try
                    {
                        // Only UserPaying writes the Paying status; an unknown outcome leaves the
                        // stored status unchanged.
                        if (status == OnlinePayResultStatus.UserPaying)
                        {
                            UpdateOnlinePayInfo(pay, PayStatus.Paying, "", result.ErrMsg);
                        }
                        // This counter is shared with RetryDisposeResult and SetOverCount, so
                        // every pass through either path raises it by one.
                        AddRetryCount(pay.MemRechargeOnlinePayId);
                        int retryCount = GetRetryCount(pay.MemRechargeOnlinePayId);
                        //这是在外面关闭扫码支付时，设置的超出100次，结束循环
                        if (retryCount >= 100)
                        {
                            this.UpdateOnlinePayInfo(pay, PayStatus.PayCancel, result.TransactionId, "已取消！");
                        }
                        else if (retryCount > 50)
                        {
                            // Counts 51 to 99 mean about 50 queries, each 1.5 seconds apart
                            // (roughly 75 seconds plus query time), have passed without a final
                            // result, so the row is cancelled and the loop stops.
                            this.UpdateOnlinePayInfo(pay, PayStatus.PayCancel, result.TransactionId, "无法获取支付结账！");
                        }
                        else
                        {
                            LogUtil.WriteBizLog($"发卡：第{retryCount}次尝试获取扫码付款结果");
                            //等待1.5秒再捕获
                            System.Threading.Thread.Sleep(1500);
                            // The subclasses call the callback synchronously, so each retry nests
                            // another DisposeResult call on the same thread, bounded by the cap
                            // above.
                            this.QueryOnlinePay(pay, (r) =>
                            {
                                this.DisposeResult(r, pay);
                            });
                        }

                    }
                    catch (Exception ex)
                    {
                        // Exceptions here are only logged; the row keeps its last status and
                        // polling ends.
                        LogUtil.Error("发卡：处理接收扫码支付的微信或支付宝付款数据出错", ex);
                    }
                    #endregion
                    break;
                case OnlinePayResultStatus.Error:
                case OnlinePayResultStatus.Cancel:
                    // Error, including the "order does not exist" case after its four retries, and
                    // Cancel are both stored as PayCancel with the platform message.
                    UpdateOnlinePayInfo(pay, PayStatus.PayCancel, result.TransactionId, result.ErrMsg);
                    break;
                case OnlinePayResultStatus.Success:
                    #region 支付完成
                    LogUtil.WriteBizLog($"发卡：支付标识：{pay.PaySerialNum}；线上结果：成功；付款金额：{pay.TradeMoney}");
                    try
                    {
                        try
                        {
                            // GetByIdForUpdate inside the transaction locks the row, so concurrent
                            // success handlers run one after another. A row already past start,
                            // paying and cancelled, such as PaySuccess from an earlier pass, is
                            // committed untouched, so repeated successes are written once. A
                            // cancelled row is still overwritten with success.
                            DbUtil.DataManager.BeginTransaction();
                            MemRechargeOnlinePayInfo cpInfo = MemRechargeOnlinePayBiz.Instance.GetByIdForUpdate(pay.MemRechargeOnlinePayId);
                            if (cpInfo != null && cpInfo.PayStatus != (int)PayStatus.PayStart && cpInfo.PayStatus != (int)PayStatus.Paying && cpInfo.PayStatus != (int)PayStatus.PayCancel)
                            {
                                //已支付完成，则提交本次事务
                                DbUtil.DataManager.CommitTransaction();
                                return;
                            }
                            //生成付款信息
                            UpdateOnlinePayInfo(pay, PayStatus.PaySuccess, result.TransactionId);


                            // sync_status is reset inside the same transaction, so it commits or
                            // rolls back together with the success status.
                            DbUtil.DataManager.IData.ExecuteNonQuery($"update mem_recharge_online_pay set sync_status=0 where mem_recharge_online_pay_id={pay.MemRechargeOnlinePayId}");
                            DbUtil.DataManager.CommitTransaction();

                        }
                        catch (Exception ex)
                        {
                            LogUtil.WriteBizLog($"发卡：支付标识：{pay.PaySerialNum}；线下结果：失败；原因：{ex.Message}");
                            DbUtil.DataManager.RollbackTransaction();
                            // Retries Success handling after a rollback with the same result,
                            // while the record's retry count stays below 100.
                            RetryDisposeResult(result, pay);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches failures that escape the inner handler, such as a failing
                        // BeginTransaction or RollbackTransaction, and retries the same way.
                        LogUtil.WriteBizLog($"发卡：支付标识：{pay.PaySerialNum}；线下结果：失败；原因：{ex.Message}");
                        LogUtil.Error("发卡：支付失败", ex);
                        RetryDisposeResult(result, pay);
                    }
                    #endregion
                    break;
                default:
                    break;
            }
        }

    
        /// <summary>
        /// Handles the same success result again after 100 ms, while the record's retry count
        /// stays below 100.
        /// </summary>
        private void RetryDisposeResult(OnlinePayResult result, MemRechargeOnlinePayInfo pay)
        {
            // The shared counter means the retries left depend on how many polling passes already
            // ran. For example, after 10 polls, failures retry at counts 11 to 99, which is 89
            // more attempts, and stop when the count reaches 100.
            AddRetryCount(pay.MemRechargeOnlinePayId);
            if (GetRetryCount(pay.MemRechargeOnlinePayId) < 100)
            {
                //等待0.1秒再捕获
                System.Threading.Thread.Sleep(100);
                DisposeResult(result, pay);
            }
        }

        /// <summary>
        /// 获取当前MemRechargeOnlinePayInfo.MemRechargeOnlinePayId已经重试次数
        /// </summary>
        /// <param name="onlinePayId"></param>
        /// <returns></returns>
        public static int GetRetryCount(long onlinePayId)
        {
            // An id with no entry counts as 0 retries.
            if (_dicRetryCount.ContainsKey(onlinePayId))
            {
                return _dicRetryCount[onlinePayId];
            }
            return 0;
        }

        /// <summary>
        /// 获取当前OnlinePayId."微信平台的问题，订单不存在，继续获取状态"  这种情况已经循环的次数
        /// </summary>
        /// <param name="onlinePayId"></param>
        /// <returns></returns>
        public static int GetNotExistsOrderRetryCount(long onlinePayId)
        {
            // Returns the count before this call and then increments it; the first call stores 1
            // and returns 0.
            int retryCount = 0;
            lock(lockerTry)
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
        /// 设置订单超出次数
        /// </summary>
        /// <param name="onlinePayId"></param>
        public static void SetOverCount(long onlinePayId)
        {
            // Only an existing entry is raised; an id that has not yet had a pending result is
            // left untouched.
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                {
                    _dicRetryCount[onlinePayId] = 100;
                }
            }
        }

        /// <summary>
        /// 增加当前MemRechargeOnlinePayInfo.MemRechargeOnlinePayId的重试次数
        /// </summary>
        /// <param name="onlinePayId"></param>
        public static void AddRetryCount(long onlinePayId)
        {
            // The first call for an id stores 1.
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
        /// 移除重试机制
        /// </summary>
        /// <param name="onlinePayId"></param>
        public static void RemoveRetry(long onlinePayId)
        {
            // Only _dicRetryCount is cleared; the order-not-exists counter for the same id is
            // kept.
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                {
                    _dicRetryCount.Remove(onlinePayId);
                }
            }
        }
    }
}
