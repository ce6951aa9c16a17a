/*
 * Drives barcode payments for a whole bill. Each subclass creates, queries and cancels the remote
 * order for its platform, while this base class keeps the local online-pay record, classifies
 * barcodes and turns query results into local state. AddOnlinePayInfo stores a new record stamped
 * with PayType. Results then go to DisposeResult, which re-queries after a pause through a fresh
 * instance from OnlinePayFactory, cancels the record, or books a payment line on the bill's
 * consumption inside a transaction. Re-queries and failed bookings call DisposeResult again,
 * bounded by per-record counters in static dictionaries shared by every instance.
 */
using System;
using DALLALIN.RMS.BusinessLogicCommon;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.Infrastructure.Util;
using System.Threading;     //锁

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 线上支付实现基类
    /// 
    /// </summary>
    public abstract class AbstactOnLinePay
    {
        /// <summary>
        /// Cache for PaymentPattern, filled on the first successful lookup and then returned
        /// without another query, so changing PayType afterwards does not change it.
        /// </summary>
        PaymentPatternInfo _paymentPattern;  // 支付方式


        /// <summary>
        /// Selects the pattern PaymentPattern looks up and is stored as PayPlatform on each record
        /// AddOnlinePayInfo creates, so it must be set before either is used.
        /// </summary>
        public BarcodePayType PayType { get; set; }
        public PaymentPatternInfo PaymentPattern
        {
            get
            {
                // Resolves the pattern for PayType from the full pattern list, pairing
                // PaymentPatternType 128 with ThirdPaymentType 2 for WeChat, 1 for Alipay and 12
                // for UnionPay. A missing pattern throws MessageException, so reading this fails
                // early when the shop lacks the method. If PayType is none of the three, nothing
                // is cached and null is returned, so the lookup runs again on the next read.
                if (_paymentPattern != null) return _paymentPattern;

                if (PayType == BarcodePayType.WxBarcodePay)
                {
                    _paymentPattern = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == 128 && o.ThirdPaymentType == 2);
                    if (_paymentPattern == null)
                    {
                        throw new MessageException("未找到微信支付方式");
                    }
                }
                else if (PayType == BarcodePayType.AliBarcodePay)
                {
                    _paymentPattern = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == 128 && o.ThirdPaymentType == 1);
                    if (_paymentPattern == null)
                    {
                        throw new MessageException("未找到支付宝支付方式");
                    }
                }
                else if (PayType == BarcodePayType.UnionPayBarcodePay)
                {
                    _paymentPattern = PaymentPatternBiz.Instance.FindPaymentPatternList().Find(o => o.PaymentPatternType == 128 && o.ThirdPaymentType == 12);
                    if (_paymentPattern == null)
                    {
                        throw new MessageException("未找到云闪付支付方式");
                    }
                }
                return _paymentPattern;
            }
        }

        /// <summary>
        /// Lock for the not-exists counter. Both static dictionaries below are keyed by
        /// ConsumptionOnlinePayId and shared across all instances and pay types. _dicRetryCount
        /// bounds re-queries and re-bookings in DisposeResult, while _dicNotExistsOrderRetryCount
        /// separately counts "order does not exist" errors. They use different locks: lockerTry for
        /// the latter and the dictionary itself for the former.
        /// </summary>
        static object lockerTry = new object();
        /// <summary>
        /// 计算每个在线支付记录已重试次数
        /// </summary>
        static Dictionary<long, int> _dicRetryCount = new Dictionary<long, int>();

        /// <summary>
        /// 订单不存在重试次数
        /// </summary>
        static Dictionary<long, int> _dicNotExistsOrderRetryCount = new Dictionary<long, int>();

        /// <summary>
        /// 生成预支付线上支付实例
        /// </summary>
        /// <param name="barCode"></param>
        /// <param name="totalObligationAmount"></param>
        /// <param name="wholeBillId"></param>
        /// <param name="tableId"></param>
        /// <param name="goods"></param>
        /// <returns></returns>
        public abstract ConsumptionOnlinePayInfo CreatedOnlinePay(string barCode, decimal totalObligationAmount,long wholeBillId, int tableId,List<GoodDetailInfo> goods);

        /// <summary>
        /// (异步)
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="callBackMethod"></param>
        public abstract void QueryOnlinePay(ConsumptionOnlinePayInfo pay, Action<OnlinePayResult> callBackMethod);

        /// <summary>
        /// 取消线上支付
        /// </summary>
        /// <param name="pay"></param>
        public abstract void CancelOnlinePay(ConsumptionOnlinePayInfo pay);

        /// <summary>
        /// 同步查询线上支付订单状态
        /// </summary>
        /// <param name="pay"></param>
        /// <returns></returns>
        public abstract OnlinePayResult QueryOnlinePay(ConsumptionOnlinePayInfo pay);


        /// <summary>
        /// 添加扫码支付记录
        /// </summary>
        /// <param name="totalObligationAmount">总应付金额</param>
        /// <param name="wholeBillId">整单ID</param>
        /// <param name="tableId">餐台ID</param>
        /// <returns></returns>
        protected ConsumptionOnlinePayInfo AddOnlinePayInfo(decimal totalObligationAmount,long wholeBillId, int tableId)
        {
            // Zero and negative amounts are rejected before anything is stored; for example, 0
            // throws MessageException.
            if (totalObligationAmount <= 0)
            {
                throw new MessageException("待收金额不能小于0");
            }
            // New records start with no consumption (ConsumptionId 0), blank trade number and key
            // fields, and a PaySerialNum made from a new GUID with dashes removed (32 hex
            // characters). That serial is the key later passed to GetByOutTradeNo and
            // ExistsPaymentByPaySerialNum. Creator and terminal come from ServiceContext.Current,
            // so this needs a request context that carries a user and a terminal.
            ConsumptionOnlinePayInfo pay = new ConsumptionOnlinePayInfo
            {
                ConsumptionOnlinePayId = SnowFlakeUtil.GetId(),
                ConsumptionId = 0,
                OrderWholeBillId = wholeBillId,
                MainTableId = tableId,
                TradeMoney = totalObligationAmount,
                PaySerialNum = Guid.NewGuid().ToString().Replace("-", ""),
                PayStatus = 1,
                SellerId = "",
                StatusCode = 1,
                TradeOrderNo = "",
                JhfMerchantCode = "",
                JhfAesKey = "",
                JhfPrivateKey = "",
                PayPlatform = (int)PayType,
                CreatedBy = (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                TerminalId =ServiceContext.Current.RequestTerminal.TerminalId
            };
            // The record is stored before it is returned, so the lookups by serial in
            // DisposeResult and RemoveOnlinePayInfo can find it.
            ConsumptionOnlinePayBiz.Instance.Add(pay);
            return pay;
        }

        /// <summary>
        /// 更新线上支付记录
        /// </summary>
        /// <param name="payInfo"></param>
        /// <param name="payStatus"></param>
        public void UpdateOnlinePayInfo(ConsumptionOnlinePayInfo payInfo, PayStatus payStatus, string trade_no, long paymentId,long consumptionId,long wholeBillId,string errMsg ="")
        {
            // Changes are made on a deep copy that is saved. Only PayStatus, TradeOrderNo and
            // PaymentId are written back to the caller's object, so ConsumptionId,
            // OrderWholeBillId, ErrMsg and CheckStatus on the caller's instance keep their old
            // values.
            ConsumptionOnlinePayInfo pay = payInfo.DeepClone();
            pay.PayStatus = (int)payStatus;
            // A blank trade_no keeps the stored trade number and a paymentId of 0 keeps the stored
            // payment id, so callers pass "" or 0 to leave them alone. ConsumptionId,
            // OrderWholeBillId and ErrMsg are always overwritten, and ErrMsg is cleared when
            // errMsg is omitted.
            pay.TradeOrderNo = string.IsNullOrWhiteSpace(trade_no) ? pay.TradeOrderNo : trade_no;
            pay.PaymentId = paymentId == 0 ? pay.PaymentId : paymentId;
            pay.ConsumptionId = consumptionId;
            pay.OrderWholeBillId = wholeBillId;
            pay.ErrMsg = errMsg;
            // On success a CheckStatus of 3 is moved to 4; every other check state is left as it
            // is.
            if (payStatus == PayStatus.PaySuccess && pay.CheckStatus == 3)
            {
                pay.CheckStatus = 4;
            }
            ConsumptionOnlinePayBiz.Instance.Update(pay);
            payInfo.PayStatus = pay.PayStatus;
            payInfo.TradeOrderNo = pay.TradeOrderNo;
            payInfo.PaymentId = pay.PaymentId;
        }


        /// <summary>
        /// 更新扫码支付记录
        /// </summary>
        /// <param name="payInfo"></param>
        /// <param name="cancelError">是否存在已取消</param>
        public void RemoveOnlinePayInfo(ConsumptionOnlinePayInfo payInfo,bool cancelError=false)
        {
            if (payInfo != null)
            {
                // Re-reads the stored record by serial, so the payment to delete comes from the
                // database rather than the caller's copy. No payment is deleted when none was
                // linked (PaymentId 0).
                ConsumptionOnlinePayInfo pay = ConsumptionOnlinePayBiz.Instance.GetByOutTradeNo(payInfo.PaySerialNum);
                if (pay != null && pay.PaymentId > 0)
                {
                    ConsumptionPaymentBiz.Instance.DeleteByPaymentId(pay.PaymentId);
                }

                // The record's own payment, consumption and bill ids are passed back in, so only
                // the status changes and ErrMsg is cleared. The status is PayCancel normally and
                // CancelError when cancelError is true.
                if (!cancelError)
                {
                    UpdateOnlinePayInfo(payInfo, PayStatus.PayCancel, string.Empty, payInfo.PaymentId, payInfo.ConsumptionId, payInfo.OrderWholeBillId);
                }
                else
                {
                    UpdateOnlinePayInfo(payInfo, PayStatus.CancelError, string.Empty, payInfo.PaymentId, payInfo.ConsumptionId, payInfo.OrderWholeBillId);
                }
            }
        }




        /// <summary>
        /// 处理查询线上支付结果失败
        /// </summary>
        /// <param name="result"></param>
        /// <param name="pay"></param>
        public void DisposeResult(OnlinePayResult result, ConsumptionOnlinePayInfo pay)
        {


            // Works on a copy of the status, so an "order does not exist" error can be routed to a
            // re-query without changing result itself.
            var tempresult = result.Status;

            // An Error containing "订单不存在" is treated as a Query while fewer than four such errors
            // have been counted before. The counter call increments as it reads: calls returning
            // 0, 1, 2 and 3 re-query, and the fifth call returns 4, so the error falls through to
            // the Error case and the record is cancelled.
            if (tempresult == OnlinePayResultStatus.Error && result.ErrMsg.Contains("订单不存在"))
            {
                if (GetNotExistsOrderRetryCount(pay.ConsumptionOnlinePayId) < 4)
                    tempresult = OnlinePayResultStatus.Query;
            }

            // UnKnow and Query re-query, Error and SureUnPaid cancel the record, and Success books
            // the payment. Any other status does nothing.
            switch (tempresult)
            {
                //结果未知或需重新查询
                case OnlinePayResultStatus.UnKnow:
                case OnlinePayResultStatus.Query:
                    {
                        //重试
                        try
                        {
                            // Only an unknown result marks the record PayFail with the error text
                            // before re-querying; a Query result leaves the record unchanged.
                            // PayFail is one of the states the success branch accepts, so a later
                            // success can still be booked.
                            if (tempresult == OnlinePayResultStatus.UnKnow)
                            {
                                //更新线上支付记录
                                UpdateOnlinePayInfo(pay, PayStatus.PayFail, "", pay.PaymentId, pay.ConsumptionId, pay.OrderWholeBillId,result.ErrMsg);
                            }

                            new ConsumptionSettle(pay.OrderWholeBillId, LoadROMDataType.FromROM,"");
                            AbstactOnLinePay newPayment = null;
                            // A new instance for the platform stored on the record performs the
                            // query, not this instance. An unrecognised PayPlatform leaves
                            // newPayment null, which ends the loop without changing the record.
                            if (pay.PayPlatform == (int)BarcodePayType.AliBarcodePay)
                            {
                                newPayment = OnlinePayFactory.CreatOnlinePay(BarcodePayType.AliBarcodePay, pay.MainTableId);
                            }
                            else if (pay.PayPlatform == (int)BarcodePayType.WxBarcodePay)
                            {
                                newPayment = OnlinePayFactory.CreatOnlinePay(BarcodePayType.WxBarcodePay, pay.MainTableId);
                            }

                            if (pay.PayPlatform == (int)BarcodePayType.UnionPayBarcodePay)
                            {
                                newPayment = OnlinePayFactory.CreatOnlinePay(BarcodePayType.UnionPayBarcodePay, pay.MainTableId);
                            }


                            if (newPayment != null && pay != null)
                            {
                                //增加重试次数
                                AddRetryCount(pay.ConsumptionOnlinePayId);
                                // The count covers both re-queries and failed bookings from
                                // RetryDisposeResult, since both use _dicRetryCount. Re-querying
                                // continues through count 50, and at 51 the record is cancelled
                                // with "无法获取支付结账！". A count of 100 or more cancels with "已取消！";
                                // for example, SetOverCount sets 100 and the next increment gives
                                // 101. Both cancels pass the result's TransactionId as the trade
                                // number.
                                int count = GetRetryCount(pay.ConsumptionOnlinePayId);
                                //重于次数大于100
                                if (count >= 100)
                                {
                                    UpdateOnlinePayInfo(pay, PayStatus.PayCancel, result.TransactionId, pay.PaymentId, pay.ConsumptionId, pay.OrderWholeBillId, "已取消！");
                                    break;
                                }
                                //重试次数大于50
                                else if (count > 50)
                                {
                                    UpdateOnlinePayInfo(pay, PayStatus.PayCancel, result.TransactionId, pay.PaymentId, pay.ConsumptionId, pay.OrderWholeBillId, "无法获取支付结账！");
                                    break;
                                }

                                LogUtil.WriteBizLog($"第{count}次尝试获取扫码付款结果");
                                // Waits 1.5 s before each query, so 50 re-queries take at least 75
                                // s of blocking on the calling thread.
                                Thread.Sleep(1500);
                                // The callback feeds each new result back into DisposeResult on
                                // this instance with the same record object, continuing the loop
                                // until a final status or the count limit. An exception while
                                // starting the query is logged by the catch below and ends the
                                // loop.
                                newPayment.QueryOnlinePay(pay, delegate (OnlinePayResult r)
                                {
                                    this.DisposeResult(r, pay);
                                });
                            }

                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("处理接收扫码支付的微信或支付宝付款数据出错", ex);
                        }
                    }
                    break;

                // A definite failure, or an "order does not exist" error past its four re-queries,
                // cancels the record with the result's error text and transaction id.
                case OnlinePayResultStatus.Error:
                case OnlinePayResultStatus.SureUnPaid:
                    {
                        //更新线上支付记录
                        UpdateOnlinePayInfo(pay, PayStatus.PayCancel, result.TransactionId, pay.PaymentId, pay.ConsumptionId, pay.OrderWholeBillId, result.ErrMsg);
                    }
                    break;


                //支付成功
                case OnlinePayResultStatus.Success:
                    {

                        LogUtil.WriteBizLog("支付标识：" + pay.PaySerialNum + "；线上结果：成功；付款金额：" + pay.TradeMoney);
                        try
                        {
                            // The bill's settlement is loaded first. Its consumption id is what
                            // the new payment line and the record are linked to, and its payment
                            // items supply the matching payment pattern.
                            ConsumptionSettle settle = new ConsumptionSettle(pay.OrderWholeBillId, LoadROMDataType.FromROM, "");

                            // Two checks run before any transaction. A stored record in a state
                            // other than Paying, PayFail or PayCancel counts as already handled,
                            // and an existing payment carrying this serial counts as already
                            // booked. Both leave the switch without writing anything, the trade
                            // log included.
                            ConsumptionOnlinePayInfo payInfo = ConsumptionOnlinePayBiz.Instance.GetByOutTradeNo(pay.PaySerialNum);
                            //如果状态不对，则退出。如果已经生成消费记录，则退出
                            if (payInfo != null && payInfo.PayStatus != (int)PayStatus.Paying
                                && payInfo.PayStatus != (int)PayStatus.PayFail
                                && payInfo.PayStatus != (int)PayStatus.PayCancel)
                            {
                                break;
                            }
                            if (ConsumptionPaymentBiz.Instance.ExistsPaymentByPaySerialNum(pay.PaySerialNum))
                            {
                                break;
                            }
                            // Alipay records are booked through AliPayPaymentItem, and every other
                            // platform goes through the WeChat/UnionPay branch below.
                            if (pay.PayPlatform == (int)BarcodePayType.AliBarcodePay)
                            {
                                var payment = settle.PaymentItems.Find(o => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PaymentPattern.ThirdPaymentType == 1);
                                if (payment == null)
                                {
                                    LogUtil.WriteBizLog("支付标识：" + pay.PaySerialNum + "；线下结果：失败；原因：未找到付款方式！");
                                }
                                // SaleIncome, FaceAmount and Amount all equal the requested
                                // TradeMoney. A different received amount is applied later, after
                                // the payment info is built.
                                var alipay = new AliPayPaymentItem()
                                {
                                    SaleIncome = pay.TradeMoney,
                                    IsFromOnline = 0,
                                    OnlinePayOrderId = 0,
                                    PatternInfo = payment.PaymentPattern,
                                    CreatedOn = RMSDateTime.Now,
                                    CreatedBy = pay.CreatedBy,
                                    ConsumptionId = settle.Consumption.ConsumptionId,
                                    FaceAmount = pay.TradeMoney,
                                    TicketId = 0,
                                    Amount = pay.TradeMoney
                                };

                                var paymentInfo = alipay.CreatePaymentInfo();
                                try
                                {
                                    // The record is re-read for update inside the transaction and
                                    // its status checked again. A handler arriving after another
                                    // has already set PaySuccess commits nothing and leaves.
                                    DbUtil.DataManager.BeginTransaction();
                                    var payInfodata = ConsumptionOnlinePayBiz.Instance.GetForUpdate(pay.ConsumptionOnlinePayId);
                                    //查询是否已经处理支付结果，如果是已支付可直接退出
                                    if (payInfodata.PayStatus == (int)PayStatus.PaySuccess)
                                    {
                                        DbUtil.DataManager.CommitTransaction();
                                        break;
                                    }

                                    //支付记录已经被更改，则不处理付款
                                    if (payInfodata != null && payInfodata.PayStatus != (int)PayStatus.PaySuccess)
                                    {
                                        // When the platform reports a positive received amount
                                        // that differs from the payment's actual amount, the
                                        // payment is booked at the received amount. For example,
                                        // TradeMoney 100 with ReceiptAmount 95 books 95, while
                                        // ReceiptAmount 0 keeps 100.
                                        bool amountChanged = result.ReceiptAmount > 0 && result.ReceiptAmount != paymentInfo.ActuallyPayMoney;
                                        if (amountChanged)
                                        {
                                            paymentInfo.ActuallyPayMoney = paymentInfo.PaymentMoney = result.ReceiptAmount;
                                        }
                                        // The payment's Remark carries the record's serial, tying
                                        // the payment row to the online-pay record.
                                        paymentInfo.Remark = payInfodata.PaySerialNum;
                                        paymentInfo.ConsumptionId = settle.Consumption.ConsumptionId;
                                        ConsumptionPaymentBiz.Instance.Add(paymentInfo);
                                        // Links the record to the new payment and the settlement's
                                        // consumption and marks it PaySuccess, which makes the
                                        // status checks above stop any later handling.
                                        UpdateOnlinePayInfo(pay, PayStatus.PaySuccess, result.TransactionId, paymentInfo.PaymentId, settle.Consumption.ConsumptionId, pay.OrderWholeBillId, "");

                                        //实付金额和支付金额同时变化
                                        if (amountChanged)
                                        {
                                            // The difference is stored as a coupon detail of
                                            // CouponType 1 tied to the payment; with TradeMoney
                                            // 100 and ReceiptAmount 95 its Amount is 5. The order
                                            // amount is then recalculated through
                                            // UpdateOrderAmount.
                                            ConsumptionCouponDetailInfo coupon = new ConsumptionCouponDetailInfo
                                            {
                                                Amount = pay.TradeMoney - result.ReceiptAmount,
                                                ConsumptionId = paymentInfo.ConsumptionId,
                                                CouponType = 1,
                                                CreatedOn = RMSDateTime.Now,
                                                PaymentId = paymentInfo.PaymentId,
                                                StatusCode = 1,
                                            };

                                            Business.ConsumptionBiz.Instance.AddConsumptionCoupons(coupon);
                                            ConsumptionOrder.UpdateOrderAmount(settle.MainOrder.Order.OrderId);
                                        }
                                        //更新消费记录
                                        else
                                        {

                                            // With the amount unchanged, the consumption's
                                            // SyncStatus is reset to 0 and only that column is
                                            // saved.
                                            settle.Consumption.SyncStatus = 0;
                                            ConsumptionBiz.Instance.UpdateConsumption(settle.Consumption, "SyncStatus");
                                        }

                                    }
                                    DbUtil.DataManager.CommitTransaction();
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.WriteBizLog("支付标识：" + pay.PaySerialNum + "；线下结果：失败；原因：" + ex.Message);
                                    // After rollback the same success result is handled again from
                                    // the start after 100 ms, while the record's retry count stays
                                    // below 100. The status checks above keep a payment that did
                                    // commit from being booked twice.
                                    DbUtil.DataManager.RollbackTransaction();
                                    RetryDisposeResult(result, pay);
                                }
                            }
                            else
                            {
                                Business.BasePaymentItem item;

                                // thirdType picks the settlement payment item: 2 for WeChat and 12
                                // otherwise. Unlike the Alipay branch, a missing item is logged
                                // and the switch is left without booking, retrying or cancelling.
                                bool isWx = pay.PayPlatform == (int)BarcodePayType.WxBarcodePay;
                                int thirdType = isWx ? 2 : 12;
                                SettlePayment payment = settle.PaymentItems.Find(o => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PaymentPattern.ThirdPaymentType == thirdType);
                                if (payment == null)
                                {
                                    LogUtil.WriteBizLog("支付标识：" + pay.PaySerialNum + "；线下结果：失败；原因：未找到付款方式！");
                                    break;
                                }
                                if (isWx)
                                {
                                    item = new Business.WxPayPaymentItem()
                                    {
                                        SaleIncome = pay.TradeMoney,
                                        IsFromOnline = 0,
                                        OnlinePayOrderId = 0,
                                        PatternInfo = payment.PaymentPattern,
                                        CreatedOn = RMSDateTime.Now,
                                        CreatedBy = pay.CreatedBy,
                                        ConsumptionId = settle.Consumption.ConsumptionId,
                                        FaceAmount = pay.TradeMoney,
                                        TicketId = 0,
                                        Amount = pay.TradeMoney
                                    };
                                }
                                else
                                {
                                    item = new Business.UnionPayPaymentItem()
                                    {
                                        SaleIncome = pay.TradeMoney,
                                        IsFromOnline = 0,
                                        OnlinePayOrderId = 0,
                                        PatternInfo = payment.PaymentPattern,
                                        CreatedOn = RMSDateTime.Now,
                                        CreatedBy = pay.CreatedBy,
                                        ConsumptionId = settle.Consumption.ConsumptionId,
                                        FaceAmount = pay.TradeMoney,
                                        TicketId = 0,
                                        Amount = pay.TradeMoney
                                    };
                                }

                                // The consumption id is set again on the built payment info. This
                                // branch makes no received-amount adjustment.
                                var paymentInfo = item.CreatePaymentInfo();
                                paymentInfo.ConsumptionId = settle.Consumption.ConsumptionId;
                                try
                                {
                                    // Same steps as the Alipay branch: re-read the record for
                                    // update and leave on PaySuccess. Otherwise add the payment,
                                    // mark the record PaySuccess and reset the consumption's
                                    // SyncStatus to 0, all before commit. A failure rolls back and
                                    // re-runs the success handling through RetryDisposeResult.
                                    DbUtil.DataManager.BeginTransaction();
                                    var payInfodata = ConsumptionOnlinePayBiz.Instance.GetForUpdate(pay.ConsumptionOnlinePayId);
                                    if (payInfodata.PayStatus == (int)PayStatus.PaySuccess)
                                    {
                                        DbUtil.DataManager.CommitTransaction();
                                        break;
                                    }

                                    //支付记录已经被更改，则不处理付款
                                    if (payInfodata != null && payInfodata.PayStatus != (int)PayStatus.PaySuccess)
                                    {
                                        paymentInfo.Remark = payInfodata.PaySerialNum;
                                        ConsumptionPaymentBiz.Instance.Add(paymentInfo);
                                        UpdateOnlinePayInfo(pay, PayStatus.PaySuccess, result.TransactionId, paymentInfo.PaymentId, settle.Consumption.ConsumptionId, pay.OrderWholeBillId, "");

                                        settle.Consumption.SyncStatus = 0;
                                        ConsumptionBiz.Instance.UpdateConsumption(settle.Consumption, "SyncStatus");

                                    }
                                    DbUtil.DataManager.CommitTransaction();
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.WriteBizLog("支付标识：" + pay.PaySerialNum + "；线下结果：失败；原因：" + ex.Message);
                                    DbUtil.DataManager.RollbackTransaction();
                                    RetryDisposeResult(result, pay);
                                }
                            }

                            //完结线上支付记录
                            if (Business.Infrastructure.ShopConfig.Instance.EnableOnlinePayLog)
                            {
                                // Written only when the shop enables online-pay logging, and
                                // skipped by the breaks above. pay_type maps WeChat to 2, Alipay
                                // to 1 and anything else to 3, and order_no is the record's
                                // serial.
                                OnlinePayTradeLogBiz.Instance.Create(new OnlinePayTradeLogInfo
                                {
                                    created_by = pay.CreatedBy,
                                    created_on = RMSDateTime.Now,
                                    is_refund = 0,
                                    order_no = pay.PaySerialNum,
                                    pay_platform = 1,
                                    pay_trade_no = pay.TradeOrderNo,
                                    pay_type = (pay.PayPlatform == (int)BarcodePayType.WxBarcodePay ? 2 :
                                                (pay.PayPlatform == (int)BarcodePayType.AliBarcodePay ? 1 :
                                                    3)),
                                    refund_pay_trade_no = string.Empty,
                                    shop_code = Business.Infrastructure.ShopConfig.Instance.ShopCode,
                                    status_code = 1,
                                    sync_status = 0,
                                    trade_amount = pay.TradeMoney,
                                    trade_time = pay.TradeTime
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches failures outside the inner transactions, such as loading the
                            // settlement or reading the record by serial.
                            LogUtil.WriteBizLog("支付标识：" + pay.PaySerialNum + "；线下结果：失败；原因：" + ex.Message);
                            LogUtil.Error("支付失败", ex);

                            // Only this message ends the record as cancelled. Any other failure
                            // re-runs the success handling after 100 ms, while the record's
                            // retry count stays below 100.
                            if (ex.Message.Contains("订单状态已发生变化"))
                            {
                                UpdateOnlinePayInfo(pay, PayStatus.PayCancel, result.TransactionId, pay.PaymentId, pay.ConsumptionId, pay.OrderWholeBillId, result.ErrMsg);
                            }
                            else
                            {
                                RetryDisposeResult(result, pay);
                            }
                        }

                        break;

                    }

            }
        }

        /// <summary>
        /// Handles the same success result again after 100 ms, while the record's retry count
        /// stays below 100.
        /// </summary>
        private void RetryDisposeResult(OnlinePayResult result, ConsumptionOnlinePayInfo pay)
        {
            // Increments before checking, so the call that brings the record's count to 100, or
            // any call after SetOverCount, stops without retrying and leaves the record's status
            // unchanged.
            AddRetryCount(pay.ConsumptionOnlinePayId);
            if (GetRetryCount(pay.ConsumptionOnlinePayId) < 100)
            {
                System.Threading.Thread.Sleep(100);
                DisposeResult(result, pay);
            }
        }

        #region 重试次数相关

        /// <summary>
        /// 获取在线支付记录已重试次数
        /// </summary>
        public static int GetRetryCount(long onlinePayId)
        {
            // Reads without a lock and returns 0 for a record that was never counted.
            if (_dicRetryCount.ContainsKey(onlinePayId))
                return _dicRetryCount[onlinePayId];
            else
                return 0;
        }


        /// <summary>
        /// 获取在线订单不存在已重试次数
        /// </summary>
        public static int GetNotExistsOrderRetryCount(long onlinePayId)
        {
            // Returns the count from before this call and then increments it, so the first call
            // for a record returns 0 and stores 1. Each call counts as one error.
            int count = 0;
            lock (lockerTry)
            {
                if (_dicNotExistsOrderRetryCount.ContainsKey(onlinePayId))
                {
                    count = _dicNotExistsOrderRetryCount[onlinePayId];
                    _dicNotExistsOrderRetryCount[onlinePayId]++;//增加重试次数
                }
                else
                {
                    _dicNotExistsOrderRetryCount.Add(onlinePayId, 1);
                }
            }
            return count;
        }


        /// <summary>
        /// 设置重试次数超过100（暂停重试）
        /// </summary>
        public static void SetOverCount(long onlinePayId)
        {
            // Only raises a record that already has a count. A record never counted stays absent,
            // so its next AddRetryCount starts at 1. Setting 100 makes DisposeResult's next
            // re-query cancel the record (count 101) and stops RetryDisposeResult.
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                    _dicRetryCount[onlinePayId] = 100;
            }
        }

        /// <summary>
        /// 增加在线支付记录重试次数
        /// </summary>
        public static void AddRetryCount(long onlinePayId)
        {
            // Locks on the dictionary itself, the same lock as SetOverCount, so the two never
            // interleave. The first call for a record stores 1.
            lock (_dicRetryCount)
            {
                if (_dicRetryCount.ContainsKey(onlinePayId))
                    _dicRetryCount[onlinePayId]++;
                else
                    _dicRetryCount[onlinePayId] = 1;
            }
        }

        #endregion

        /// <summary>
        /// 通过条码号判断支付方式（微信 支付宝 云闪付）
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static BarcodePayType GetWxBarcode(string barcode)
        {
            // Blank or non-numeric input is logged and yields 0, the same value returned for an
            // unrecognised number below.
            if (string.IsNullOrWhiteSpace(barcode) || !CommonUtil.IsNumber(barcode))
            {
                LogUtil.Debug("扫码支付条码:" + barcode + "，格式非法");
                return 0;
            }

            // Prefix and length decide the platform. WeChat is 1 plus one more digit plus 16–22
            // digits (18–24 in all). Alipay is 25–29 or 30 plus 14–22 digits (16–24 in all).
            // UnionPay is 62 plus exactly 17 digits (19 in all). The prefixes do not overlap, so
            // the order of checks does not change the result: a 19-digit code starting 62 is
            // UnionPay, and a 17-digit one starting 62 matches nothing.
            if (Regex.IsMatch(barcode, @"^1[0-9]\d{16,22}$"))
            {
                LogUtil.Debug("扫码支付条码:" + barcode + ",识别为微信支付");
                return BarcodePayType.WxBarcodePay;
            }
            else if (Regex.IsMatch(barcode, @"^(2[5-9]|30)\d{14,22}$"))
            {
                LogUtil.Debug("扫码支付条码:" + barcode + ",识别为支付宝支付");
                return BarcodePayType.AliBarcodePay;
            }
            else if (Regex.IsMatch(barcode, @"^(62)\d{17}$"))
            {
                LogUtil.Debug("扫码支付条码:" + barcode + ",识别为云闪付支付");
                return BarcodePayType.UnionPayBarcodePay;
            }
            LogUtil.Debug("扫码支付条码:" + barcode + "，无法识别所属支付方式");
            return 0;
        }
    }
}
