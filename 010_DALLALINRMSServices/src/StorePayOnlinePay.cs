/*
 * Runs a barcode-paid stored-value recharge for a member card. It records the pending recharge and
 * its online-payment row in one transaction, then charges the scanned code on a background task
 * and keeps resolving the result until it succeeds, fails or is given up. An instance either comes
 * from CreateStorePayOnlinePay, which creates the rows and starts payment, or from the id
 * constructor, which reloads an unfinished recharge. DisposeResult drives the outcome: it polls
 * through QueryOnlinePay, recurses, and writes status through UpdateOnlinePayInfo. Static
 * per-payment counters, shared by every instance and thread, limit polling and retries and let
 * CancelOnlinePay stop a running loop.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Services.BarcodePay;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 一码付交易类
    /// </summary>
    public class StorePayOnlinePay
    {
        /// <summary>
        /// Defaults to WeChat. CreatedOnlinePay overwrites it with the type detected from the
        /// barcode, and the id constructor overwrites it with the stored PayPlatform.
        /// </summary>
        BarcodePayType _payType = BarcodePayType.WxBarcodePay;
        /// <summary>
        /// 支付类型
        /// </summary>
        public BarcodePayType PayType
        {
            get
            {
                return _payType;
            }
        }

        /// <summary>
        /// 线上充值数据
        /// </summary>
        public MemRechargeOnlinePayInfo OnlinePayInfo { get; private set; }

        /// <summary>
        /// 充值记录
        /// </summary>
        public MemRechargeRecordInfo RechargeRecordInfo { get; private set; }

        /// <summary>
        /// Cached on the first read of PaymentPattern and never refreshed, so it reflects whatever
        /// PayType was at that first read.
        /// </summary>
        PaymentPatternInfo _paymentPattern;
        /// <summary>
        /// 当前支付方式
        /// </summary>
        public PaymentPatternInfo PaymentPattern
        {
            get
            {
                // Looks up the configured third-party payment pattern whose ThirdPaymentType
                // matches PayType, and throws a MessageException if none is configured. For a pay
                // type outside the three handled here nothing is looked up, so null is returned.
                if (_paymentPattern == null)
                {
                    if (PayType == BarcodePayType.WxBarcodePay)
                    {
                        _paymentPattern = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && o.ThirdPaymentType == (int)ThirdPaymentType.WXPay);
                        if (_paymentPattern == null)
                        {
                            throw new MessageException("未找到微信支付方式");
                        }
                    }
                    else if (PayType == BarcodePayType.AliBarcodePay)
                    {
                        _paymentPattern = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && o.ThirdPaymentType == (int)ThirdPaymentType.AliPay);
                        if (_paymentPattern == null)
                        {
                            throw new MessageException("未找到支付宝支付方式");
                        }
                    }
                    else if (PayType == BarcodePayType.UnionPayBarcodePay)
                    {
                        _paymentPattern = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && o.ThirdPaymentType == (int)ThirdPaymentType.JHFUnion);
                        if (_paymentPattern == null)
                        {
                            throw new MessageException("未找到云闪付支付方式");
                        }
                    }
                }
                return _paymentPattern;
            }
        }

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public static StorePayOnlinePay CreateStorePayOnlinePay(MemberCardViewModel card, string barCode, long consumptionId, StoreValueModel storeValueRule)
        {
            // Uses the rule's SelfMoney as the paid amount, GiveMoney as the bonus and Sign as the
            // remark stored on the online-pay row. By the time this returns, the background
            // payment task has already been started.
            StorePayOnlinePay cRechargeOnlinePay = new StorePayOnlinePay();
            cRechargeOnlinePay.CreatedOnlinePay(barCode, card, storeValueRule.SelfMoney, storeValueRule.GiveMoney, storeValueRule.Sign, consumptionId);
            return cRechargeOnlinePay;
        }

        /// <summary>
        /// 私有构造函数
        /// </summary>
        private StorePayOnlinePay()
        {

        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="onlinePayId"></param>
        public StorePayOnlinePay(long onlinePayId)
        {
            // Reloads an existing payment: first the online-pay row by id, then its recharge
            // record. A missing row, or a recharge already marked Successed, throws, so only
            // unfinished recharges can be resumed.
            OnlinePayInfo = MemRechargeOnlinePayBiz.Instance.GetById(onlinePayId);
            if (OnlinePayInfo == null)
            {
                throw new MessageException("找不到充值记录！");
            }
            RechargeRecordInfo = MemRechargeRecordBiz.Instance.GetById(OnlinePayInfo.MemRechargeRecordId);
            if (RechargeRecordInfo == null)
            {
                throw new MessageException("找不到充值记录！");
            }
            if (RechargeRecordInfo.RechargeStatus == (int)RechargeStatus.Successed)
            {
                throw new MessageException("充值已完成");
            }
            // PayPlatform holds the int written from PayType at creation, cast back so
            // PaymentPattern and the queries use the same channel.
            _payType = (BarcodePayType)OnlinePayInfo.PayPlatform;
        }
        #endregion

        #region 创建线上一码付收款

        /// <summary>
        /// 创建线上一码付交易
        /// </summary>
        /// <param name="barCode"></param>
        /// <param name="card"></param>
        /// <param name="rechargeAmt"></param>
        /// <param name="giveAmt"></param>
        /// <param name="signData"></param>
        void CreatedOnlinePay(string barCode, MemberCardViewModel card, decimal rechargeAmt, decimal giveAmt, string signData, long consumptionId)
        {
            // Zero or negative amounts are rejected before anything is written.
            if (rechargeAmt <= 0)
            {
                throw new MessageException("充值金额错误！");
            }

            // The pay type comes from the scanned code itself, not from the caller.
            BarcodePayType payType = AbstactOnLinePay.GetWxBarcode(barCode);
            if (payType == BarcodePayType.None)
            {
                throw new MessageException("未能识别的支付码！");
            }
            // Must be set before PaymentPattern is first read below. Otherwise the cached pattern
            // would be chosen for the default WeChat type.
            _payType = payType;
            #region 信息添加到数据库

            try
            {
                // Both inserts share one transaction, so a recharge record is not left without its
                // online-pay row, or the reverse.
                DbUtil.DataManager.BeginTransaction();

                MemRechargeRecordInfo recordInfo = new MemRechargeRecordInfo();
                recordInfo.Amount = rechargeAmt;
                recordInfo.CardNumber = card.CardNumber;
                recordInfo.ConsumptionId = consumptionId;
                recordInfo.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                recordInfo.CreatedOn = RMSDateTime.Now;
                recordInfo.FailReason = string.Empty;
                recordInfo.IsStored = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes;
                recordInfo.MemberCardId = card.MemberCardId;
                recordInfo.MemberId = card.MemberId;
                recordInfo.MemberMobile = card.Mobile;
                recordInfo.MemberName = card.MemberName;
                recordInfo.MemRechargeRecordId = 0;
                recordInfo.PaymentAmount = rechargeAmt;
                recordInfo.PaymentPatternId = PaymentPattern.PaymentPatternId;
                recordInfo.PresentAmount = giveAmt;
                recordInfo.PresentTicketNum = 0;
                recordInfo.PresentTicketTypeId = 0;
                recordInfo.PresentType = (int)RechargePresentType.None;
                // The record starts as PreRecharge and becomes Successed only in DisposeResult's
                // success branch.
                recordInfo.RechargeStatus = (int)RechargeStatus.PreRecharge;
                recordInfo.RechargeStrategyId = 0;
                recordInfo.SerialNumber = CommonUtil.GuidToLongID().ToString();
                recordInfo.StatusCode = (int)StatusCodeEnum.OK;
                recordInfo.TerminalId = 0;
                recordInfo.TicketStrategyId = 0;
                // Total credited value is paid plus bonus; for example, 100 paid and 20 given
                // gives 120.
                recordInfo.TotalAmount = rechargeAmt + giveAmt;
                recordInfo.UpdateBy = 0;
                recordInfo.UpdateTime = RMSDateTime.Now;
                recordInfo.FansId = card.FansId;///消费者ID
                MemRechargeRecordBiz.Instance.Add(recordInfo);

                MemRechargeOnlinePayInfo onlinePayInfo = new MemRechargeOnlinePayInfo();
                onlinePayInfo.TradeMoney = rechargeAmt;
                onlinePayInfo.PaySerialNum = CommonUtil.GuidToLongID().ToString();
                onlinePayInfo.PayStatus = (int)PayStatus.PayStart;
                onlinePayInfo.SellerId = "";
                onlinePayInfo.StatusCode = (int)StatusCodeEnum.OK;
                onlinePayInfo.TradeOrderNo = "";
                onlinePayInfo.PayPlatform = (int)PayType;
                onlinePayInfo.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                onlinePayInfo.CreatedOn = RMSDateTime.Now;
                onlinePayInfo.ErrMsg = string.Empty;
                // MemRechargeOnlinePayId keys the static retry counters. PaySerialNum is the
                // serial that the charge and the loop queries are sent under.
                onlinePayInfo.MemRechargeOnlinePayId = SnowFlakeUtil.GetId();
                // Read after the record has been added, which is why the record insert comes
                // first.
                onlinePayInfo.MemRechargeRecordId = recordInfo.MemRechargeRecordId;
                onlinePayInfo.PaymentPatternId = PaymentPattern.PaymentPatternId;
                onlinePayInfo.TerminalId = ServiceContext.Current.RequestTerminal.TerminalId;
                onlinePayInfo.TradeTime = System.DateTime.Now;
                onlinePayInfo.UpdateBy = (int)ServiceContext.Current.User.StaffId;
                onlinePayInfo.UpdateTime = System.DateTime.Now;
                onlinePayInfo.UsedPaymentType = (int)UsedPaymentType.ConsumptionAndRecharge; ;
                onlinePayInfo.Remark = signData;
                MemRechargeOnlinePayBiz.Instance.Add(onlinePayInfo);

                DbUtil.DataManager.CommitTransaction();

                // The properties are set only after commit. If an insert fails they stay null, and
                // the exception is rethrown before any payment is attempted.
                OnlinePayInfo = onlinePayInfo;
                RechargeRecordInfo = recordInfo;
            }
            catch (System.Exception ex)
            {
                LogUtil.Error("小额储值：创建交易错误", ex);
                DbUtil.DataManager.RollbackTransaction();
                throw ex;
            }
            #endregion

            try
            {
                // Charges the full trade money as one payment, with the order expiring 30 minutes
                // from now.
                BarCodePayModel cBarcodePayModel = new BarCodePayModel()
                {
                    BarCode = barCode,
                    ExpireTime = RMSDateTime.Now.AddMinutes(30),
                    GoosNum = 1,
                    Money = OnlinePayInfo.TradeMoney,
                    PayAmount = OnlinePayInfo.TradeMoney,
                    OperatorId = ServiceContext.Current.User.StaffId.ToString(),
                    SellerId = OnlinePayInfo.SellerId,
                    SerialNum = OnlinePayInfo.PaySerialNum,
                    StoreId = ServiceContext.Current.Shop.ShopCode,
                    TerminalId = ServiceContext.Current.RequestTerminal.TerminalId.ToString(),
                    GoodsDetail = new List<GoodDetailInfo>()
                };

                // Runs on a separately started Task, so this method returns without waiting for
                // the payment result. Exceptions inside the task are caught and turned into a
                // result.
                System.Action action =
                  () =>
                  {
                      OnlinePayResult cOnlinePayResult = null;
                      try
                      {
                          LogUtil.WriteBizLog("小额储值：扫码开始支付：cardNo=" + RechargeRecordInfo.CardNumber + "；支付金额：" + OnlinePayInfo.TradeMoney.ToString() + "；支付码：" + barCode + "；支付标识：" + OnlinePayInfo.PaySerialNum);
                          // After the charge call, the aggregated-payment merchant data from the
                          // result is saved to the online-pay row through JhfPayInfoSaver.
                          cOnlinePayResult = BarcodePayService.BarCodePay(cBarcodePayModel, PayType, PaymentAccountApplyScene.WindowsPOSRecharge, 0);
                          ///更新聚合支付信息
                          JhfPayInfoSaver.TrySave(cOnlinePayResult,
                                                  () => MemRechargeOnlinePayBiz.Instance.UdpateJHFPayInfo(OnlinePayInfo, cOnlinePayResult.JHFMerchantCode, cOnlinePayResult.JHFAesKey, cOnlinePayResult.JHFPrivateKey),
                                                  () => "小额储值：保存商户信息异常：" + OnlinePayInfo.PaySerialNum);
                          LogUtil.WriteBizLog("小额储值：扫码支付标识：" + OnlinePayInfo.PaySerialNum + "；结果：" + cOnlinePayResult.Status.ToString());
                      }
                      catch (System.Exception ex)
                      {
                          LogUtil.Error("小额储值：扫码支付异常", ex);
                          LogUtil.WriteBizLog("小额储值：扫码支付异常：" + OnlinePayInfo.PaySerialNum + ex.Message);///有可能是无网络导致
                          // A message recognised as a network error becomes Unknown, so
                          // DisposeResult keeps polling instead of failing a payment that may have
                          // gone through. Any other error becomes Failed.
                          if (ex.Message.IsNetError())
                          {
                              cOnlinePayResult = OnlinePayResult.Get(OnlinePayResultStatus.Unknown, "", ex.Message);
                          }
                          else
                          {
                              cOnlinePayResult = OnlinePayResult.Get(OnlinePayResultStatus.Failed, "", ex.Message);
                          }
                      }
                      LogUtil.WriteBizLog("小额储值：扫码支付标识：" + OnlinePayInfo.PaySerialNum + "；结果：" + cOnlinePayResult.Status.ToString());
                      try
                      {
                          // DisposeResult can hold this task for a long time, because each Unknown
                          // or Paying result sleeps 1.5 s and polls again.
                          DisposeResult(cOnlinePayResult);
                      }
                      catch (System.Exception ex)
                      {
                          LogUtil.WriteBizLog("处理扫码支付异常：" + OnlinePayInfo.PaySerialNum + ex.ToString());
                      }
                  };
                Task task = new Task(action);
                task.Start();
            }
            catch (System.Exception ex)
            {
                LogUtil.Error("小额储值：创建交易错误", ex);
                throw;
            }
        }
        #endregion

        #region 轮训查询线上一码付结果
        /// <summary>
        /// 轮训查询线上一码付结果
        /// </summary>
        /// <returns></returns>
        public OnlinePayResult QueryOnlinePay()
        {
            try
            {
                // Polls by the PaySerialNum sent with the original charge, on the same pay type
                // and recharge scene.
                return BarcodePayService.BarCodeLoopQuery(OnlinePayInfo.PaySerialNum, PayType, PaymentAccountApplyScene.WindowsPOSRecharge, 0); ;
            }
            catch (System.Exception ex)
            {
                LogUtil.Error("小额储值：支付宝支付异常", ex);
                // Exceptions do not escape. Network-like messages come back as Unknown so polling
                // can continue, and all others come back as Failed.
                return new OnlinePayResult()
                {
                    ErrMsg = ex.Message,///有可能是无网络导致
                    Status = ex.Message.IsNetError() ? OnlinePayResultStatus.Unknown : OnlinePayResultStatus.Failed
                };
            }
        }
        #endregion

        #region 取消线上一码付交易
        /// <summary>
        /// 取消线上一码付结果
        /// </summary>
        public void CancelOnlinePay()
        {

            try
            {
                // Sets the shared counter to 100, so the next pass through DisposeResult's polling
                // branch reaches 101 and marks the payment failed with "已取消！". It does nothing if
                // polling has not yet counted this payment, and any error is ignored.
                SetOverCount(OnlinePayInfo.MemRechargeOnlinePayId);///弃单
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region 处理线上一码付交易的结果
        /// <summary>
        /// 更新一码付交易信息
        /// </summary>
        /// <param name="payStatus"></param>
        /// <param name="trade_no"></param>
        /// <param name="errMsg"></param>
        public void UpdateOnlinePayInfo(PayStatus payStatus, string trade_no, string errMsg = "")
        {
            // Writes through a clone, then copies only PayStatus and TradeOrderNo back to the
            // shared instance, so no other field of it changes here. A blank trade_no keeps the
            // stored order number, while errMsg always replaces the stored one, so the default
            // empty string clears it.
            MemRechargeOnlinePayInfo onlinePayInfo = OnlinePayInfo.DeepClone();///在多线程中使用前克隆出一个
            onlinePayInfo.PayStatus = (int)payStatus;
            onlinePayInfo.TradeOrderNo = string.IsNullOrWhiteSpace(trade_no) ? onlinePayInfo.TradeOrderNo : trade_no;
            onlinePayInfo.ErrMsg = errMsg;
            MemRechargeOnlinePayBiz.Instance.Update(onlinePayInfo);
            OnlinePayInfo.PayStatus = onlinePayInfo.PayStatus;
            OnlinePayInfo.TradeOrderNo = onlinePayInfo.TradeOrderNo;
        }

        #region 线上支付回调结果处理
        /// <summary>
        ///线上支付回调结果处理
        /// </summary>
        public void DisposeResult(OnlinePayResult result)
        {
            // Works on a local copy of the status, so the "订单不存在" downgrade below leaves the
            // result object unchanged.
            OnlinePayResultStatus status = result.Status;
            //线上支付回调时 若出现该订单不存在，则重试3次
            if (status == OnlinePayResultStatus.Failed && result.ErrMsg.Contains("订单不存在"))
            {
                // The counter returns its value before incrementing, giving 0, 1, 2 and 3 on the
                // first four "订单不存在" failures. Those four are treated as Unknown and polled again,
                // and the fifth is handled as a real failure.
                if (StorePayOnlinePay.GetNotExistsOrderRetryCount(OnlinePayInfo.MemRechargeOnlinePayId) < 4)
                {
                    status = OnlinePayResultStatus.Unknown;
                }
            }

            switch (status)
            {
                case OnlinePayResultStatus.Unknown:
                case OnlinePayResultStatus.Paying:
                    {
                        try
                        {
                            // Only Paying updates the row. Unknown leaves the stored status as it
                            // is while polling continues.
                            if (status == OnlinePayResultStatus.Paying)
                            {
                                UpdateOnlinePayInfo(PayStatus.Paying, "", result.ErrMsg);//用户输入密码
                            }
                            AddRetryCount(OnlinePayInfo.MemRechargeOnlinePayId);
                            // Worked limits: counts 1 to 50 poll again after 1.5 s, which gives at
                            // most 50 queries and about 75 s of waiting. Counts 51 to 99 fail as
                            // unreachable. A count of 100 or more, as after CancelOnlinePay sets
                            // 100, is reported as cancelled.
                            int retry = GetRetryCount(OnlinePayInfo.MemRechargeOnlinePayId);
                            if (retry >= 100)
                            {
                                UpdateOnlinePayInfo(PayStatus.PayFail, result.TransactionId, "已取消！");
                                break;
                            }
                            else if (retry > 50)
                            {
                                UpdateOnlinePayInfo(PayStatus.PayFail, result.TransactionId, "无法获取支付结账！");
                                break;
                            }
                            else
                            {
                                LogUtil.WriteBizLog(string.Format("小额储值：第{0}次尝试获取扫码付款结果", retry));
                                System.Threading.Thread.Sleep(1500);
                                OnlinePayResult newResult = QueryOnlinePay();
                                // This is recursion, not a loop: each poll adds a stack frame,
                                // bounded by the counter limits above.
                                DisposeResult(newResult);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            LogUtil.Error("小额储值：处理接收扫码支付的微信或支付宝付款数据出错", ex);
                        }
                    }
                    break;
                case OnlinePayResultStatus.Failed:
                case OnlinePayResultStatus.Invalid:
                    {
                        // Failed and Invalid both mark the payment failed, keeping any transaction
                        // id the result carries.
                        UpdateOnlinePayInfo(PayStatus.PayFail, result.TransactionId, result.ErrMsg);//失败
                    }
                    break;
                case OnlinePayResultStatus.Success:
                    {
                        LogUtil.WriteBizLog("小额储值：支付标识：" + OnlinePayInfo.PaySerialNum + "；线上结果：成功；付款金额：" + OnlinePayInfo.TradeMoney.ToString());
                        try
                        {
                            try
                            {
                                DbUtil.DataManager.BeginTransaction();
                                // Re-reads the row with a lock inside the transaction. If its
                                // status is already past PayStart, Paying and PayFail (for example
                                // PaySuccess), the transaction is committed untouched and the
                                // recharge is not applied twice. A missing row does not stop the
                                // update.
                                MemRechargeOnlinePayInfo memRechargeOnlinePayInfo = MemRechargeOnlinePayBiz.Instance.GetByIdForUpdate(OnlinePayInfo.MemRechargeOnlinePayId);
                                if (memRechargeOnlinePayInfo != null && memRechargeOnlinePayInfo.PayStatus != (int)PayStatus.PayStart && memRechargeOnlinePayInfo.PayStatus != (int)PayStatus.Paying && memRechargeOnlinePayInfo.PayStatus != (int)PayStatus.PayFail)
                                {
                                    DbUtil.DataManager.CommitTransaction();
                                    return;
                                }

                                // A row earlier marked PayFail, for example by the 50-attempt
                                // limit, is still upgraded to success here.
                                UpdateOnlinePayInfo(PayStatus.PaySuccess, result.TransactionId);//状态成功

                                RechargeRecordInfo.RechargeStatus = (int)RechargeStatus.Successed;////充值完成
                                // Only the RechargeStatus column of the record is written.
                                MemRechargeRecordBiz.Instance.Update(RechargeRecordInfo, "RechargeStatus");

                                DbUtil.DataManager.CommitTransaction();
                            }
                            catch (System.Exception exCms)
                            {
                                LogUtil.WriteBizLog("小额储值：支付标识：" + OnlinePayInfo.PaySerialNum + "；线下结果：失败；原因：" + exCms.Message);
                                DbUtil.DataManager.RollbackTransaction();
                                // A database failure rolls back, waits 100 ms and re-runs the same
                                // success result, while the record's retry count stays below 100.
                                RetryDisposeResult(result);
                            }
                        }
                        catch (System.Exception cex)
                        {
                            // Catches failures raised from the inner handler itself, such as a
                            // failed rollback or a failed retry, and retries the same result
                            // again.
                            LogUtil.WriteBizLog("小额储值：支付标识：" + OnlinePayInfo.PaySerialNum + "；线下结果：失败；原因：" + cex.Message);
                            LogUtil.Error("小额储值：支付失败", cex);
                            RetryDisposeResult(result);
                        }
                    }
                    break;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Handles the same success result again after 100 ms, while the record's retry count
        /// stays below 100.
        /// </summary>
        private void RetryDisposeResult(OnlinePayResult result)
        {
            // Shares the polling counter, so earlier polls and success retries together count
            // toward the 100 limit. For example, after 30 polls, retries run while the count is 31
            // to 99, so at most 69 more attempts follow. At 100 it stops without changing the
            // stored state.
            AddRetryCount(OnlinePayInfo.MemRechargeOnlinePayId);
            if (GetRetryCount(OnlinePayInfo.MemRechargeOnlinePayId) < 100)
            {
                System.Threading.Thread.Sleep(100);
                DisposeResult(result);
            }
        }

        #region 重试
        /// <summary>
        /// Per-payment counters keyed by MemRechargeOnlinePayId. They are static, so every instance
        /// and background task in the process sees the same counts. _dicNotExistsOrderRetryCount is
        /// guarded by lockerTry, and _dicRetryCount by locking on the dictionary itself.
        /// </summary>
        static object lockerTry = new object();
        static Dictionary<long, int> _dicRetryCount = new Dictionary<long, int>();
        static Dictionary<long, int> _dicNotExistsOrderRetryCount = new Dictionary<long, int>();

        /// <summary>
        ///  获取某订单重试次数
        /// </summary>
        /// <param name="onlinePayId"></param>
        /// <returns></returns>
        public static int GetRetryCount(long onlinePayId)
        {
            // Reads without taking the dictionary lock. An id that was never counted yields 0.
            if (_dicRetryCount.ContainsKey(onlinePayId))
            {
                return _dicRetryCount[onlinePayId];
            }
            return 0;
        }

        /// <summary>
        ///  获取某订单支付宝报错重试次数
        /// </summary>
        /// <param name="onlinePayId"></param>
        /// <returns></returns>
        public static int GetNotExistsOrderRetryCount(long onlinePayId)
        {
            // Returns the count seen before this call and then records one more, so each call both
            // reads and advances the counter.
            int retry = 0;
            lock (lockerTry)
            {
                if (_dicNotExistsOrderRetryCount.ContainsKey(onlinePayId))
                {
                    retry = _dicNotExistsOrderRetryCount[onlinePayId];
                    _dicNotExistsOrderRetryCount[onlinePayId]++;
                }
                else
                {
                    _dicNotExistsOrderRetryCount.Add(onlinePayId, 1);//第一次
                }
            }
            return retry;
        }
        /// <summary>
        /// 订单为弃单
        /// </summary>
        /// <param name="onlinePayId"></param>
        public static void SetOverCount(long onlinePayId)
        {
            // Only raises an existing entry; a payment not yet counted is left without one.
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                {
                    _dicRetryCount[onlinePayId] = 100;//弃单
                }
            }
        }

        /// <summary>
        ///  增加某订单重试次数
        /// </summary>
        /// <param name="onlinePayId"></param>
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
                    // The first count for a payment is 1.
                    _dicRetryCount[onlinePayId] = 1;//第一次
                }
            }
        }

        /// <summary>
        /// 移除订单
        /// </summary>
        /// <param name="onlinePayId"></param>
        public static void RemoveRetry(long onlinePayId)
        {
            // Drops the counter, so a later count for the same id restarts from 1. The "订单不存在"
            // counter is not touched.
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                {
                    _dicRetryCount.Remove(onlinePayId);
                }
            }
        }
        #endregion
    }
}
