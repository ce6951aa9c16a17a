/*
 * Two near-identical subclasses that differ only in log text and in whether GoodsDetail is set;
 * the payment channel comes from the inherited PayType property, not from the class.
 * CreatedOnlinePay stores the row through the base class and builds the charge request from that
 * row and the current service context. It then starts a background task that charges through
 * BarcodePayService.BarCodePay, saves merchant details from the reply, and hands the result to
 * DisposeResult, which may keep polling through QueryOnlinePay. The row is returned before the
 * charge completes. Both query overloads turn an exception into TheOutcomeIsUnknown for network
 * errors and Error otherwise, and CancelOnlinePay only pushes the shared retry counter to its cap.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Infrastructure;
using Evt.Framework.Common;
using System.Threading.Tasks;
using DALLALIN.RMS.Services.BarcodePay;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 支付宝
    /// </summary>
    public class AliSendCardOnlinePay : SendCardAbstractOnlinePay
    {
        /// <summary>
        /// 创建扫码支付;
        /// </summary>
        /// <param name="barCode"></param>
        /// <returns></returns>
        public override MemRechargeOnlinePayInfo CreatedOnlinePay(string barCode, decimal totalObligationAmount,string cardNo)
        {
            // Any failure before the task starts, such as the amount check, a missing payment
            // pattern or a missing context value, is logged and rethrown as a MessageException
            // with the same message.
            try
            {
                LogUtil.Info("发卡：输入条码" + barCode);
                // The row is stored first, so a later failure in this method leaves a PayStart row
                // behind.
                MemRechargeOnlinePayInfo payInfo = this.AddOnlinePayInfo(totalObligationAmount, cardNo);

                // The request expires 30 minutes from now, charges the full TradeMoney as both
                // Money and PayAmount, and carries PaySerialNum so later queries can find the same
                // order.
                BarCodePayModel payModel = new BarCodePayModel()
                {
                    BarCode = barCode,
                    ExpireTime = RMSDateTime.Now.AddMinutes(30),
                    GoosNum = 1,
                    Money = payInfo.TradeMoney,
                    PayAmount = payInfo.TradeMoney,
                    OperatorId = ServiceContext.Current.User.StaffId.ToString(),
                    SellerId = payInfo.SellerId,
                    SerialNum = payInfo.PaySerialNum,
                    StoreId = ServiceContext.Current.Shop.ShopCode,
                    TerminalId = ServiceContext.Current.RequestTerminal.TerminalId.ToString(),
                    GoodsDetail = new List<GoodDetailInfo>()
                };
                // payInfo is passed as task state and cast back inside. Because it is the same
                // object returned to the caller, status changes written by UpdateOnlinePayInfo on
                // the background thread show up on the caller's object.
                Task task = new Task(
                        (data) =>
                        {
                            MemRechargeOnlinePayInfo onlinePayInfo = data as MemRechargeOnlinePayInfo;
                            OnlinePayResult payResult = null;
                            try
                            {
                                LogUtil.WriteBizLog($"发卡：支付宝扫码开始支付：cardNo={cardNo}；支付金额：{totalObligationAmount.ToString()}；支付码：{barCode}；支付标识：{onlinePayInfo.PaySerialNum}");
                                // Charges under the WindowsPOSRecharge scene with the channel
                                // given by PayType.
                                payResult = BarcodePayService.BarCodePay(payModel, this.PayType, PaymentAccountApplyScene.WindowsPOSRecharge);
                                // The first delegate writes the merchant code and keys from the
                                // result to the row; the second supplies the log text.
                                JhfPayInfoSaver.TrySave(payResult,
                                                        () => MemRechargeOnlinePayBiz.Instance.UdpateJHFPayInfo(onlinePayInfo, payResult.JHFMerchantCode, payResult.JHFAesKey, payResult.JHFPrivateKey),
                                                        () => $"发卡：保存支付宝商户信息异常：{onlinePayInfo.PaySerialNum}");
                                LogUtil.WriteBizLog($"发卡：支付宝扫码支付标识：{onlinePayInfo.PaySerialNum}；结果：{payResult.Status.ToString()}");

                            }
                            catch (Exception e)
                            {
                                LogUtil.Error("发卡：支付宝扫码支付异常", e);
                                LogUtil.WriteBizLog($"发卡：支付宝扫码支付异常：{onlinePayInfo.PaySerialNum}{e.Message}");
                                //网络错误
                                if (CommonUtil.IsNetError(e.Message))
                                {
                                    // A network-looking error becomes TheOutcomeIsUnknown, so
                                    // DisposeResult keeps polling instead of cancelling; any other
                                    // error becomes Error, which cancels the row.
                                    payResult = OnlinePayResult.Get(OnlinePayResultStatus.TheOutcomeIsUnknown, "", e.Message);
                                }
                                else
                                {
                                    payResult = OnlinePayResult.Get(OnlinePayResultStatus.Error, "", e.Message);
                                }
                            }
                            LogUtil.WriteBizLog($"发卡：支付宝扫码支付标识：{onlinePayInfo.PaySerialNum}；结果：{payResult.Status.ToString()}");
                            try
                            {
                                // Exceptions from DisposeResult are only logged here, so they do
                                // not surface from the task.
                                this.DisposeResult(payResult, onlinePayInfo);
                            }
                            catch (Exception e)
                            {
                                LogUtil.WriteBizLog($"处理支付宝扫码支付异常：{onlinePayInfo.PaySerialNum}{e.ToString()}");
                            }
                        }
                        , payInfo);
                // The task runs on a thread-pool thread, so the 1.5-second polling sleeps do not
                // block this caller.
                task.Start();
                // Returned while still in PayStart; the final status arrives later on this same
                // object.
                return payInfo;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
                throw new MessageException(ex.Message);
            }
        }

        /// <summary>
        /// 查询扫码支付
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="callBackMethod"></param>
        public override void QueryOnlinePay(MemRechargeOnlinePayInfo pay, Action<OnlinePayResult> callBackMethod)
        {
            try
            {
                // Queries by PaySerialNum, then calls the callback synchronously on this thread,
                // which lets DisposeResult continue its retry chain.
                OnlinePayResult result = BarcodePayService.BarCodeLoopQuery(pay.PaySerialNum, this.PayType, PaymentAccountApplyScene.WindowsPOSRecharge);
                callBackMethod(result);
            }
            catch (Exception ex)
            {
                LogUtil.Error("发卡：支付宝支付异常", ex);
                // A failed query still calls the callback, with TheOutcomeIsUnknown for network
                // errors and Error otherwise, and an empty transaction id.
                callBackMethod(OnlinePayResult.Get(CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.TheOutcomeIsUnknown : OnlinePayResultStatus.Error, "", ex.Message));
            }
        }

        /// <summary>
        /// 查询扫码支付
        /// </summary>
        /// <param name="pay"></param>
        public override OnlinePayResult QueryOnlinePay(MemRechargeOnlinePayInfo pay)
        {
            try
            {
                // Returns the result directly instead of through a callback; on exception, the
                // returned object carries only ErrMsg and Status.
                return BarcodePayService.BarCodeLoopQuery(pay.PaySerialNum, this.PayType, PaymentAccountApplyScene.WindowsPOSRecharge);
            }
            catch (Exception ex)
            {
                LogUtil.Error("发卡：支付宝支付异常", ex);
                return new OnlinePayResult()
                {
                    ErrMsg = ex.Message,
                    Status = CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.TheOutcomeIsUnknown : OnlinePayResultStatus.Error
                };
            }
        }

        /// <summary>
        /// 取消扫码支付
        /// </summary>
        /// <param name="pay"></param>
        public override void CancelOnlinePay(MemRechargeOnlinePayInfo pay)
        {
            // A null payment is ignored.
            if (pay == null)
            {
                return;
            }
            try
            {
                // Only the shared counter is changed: no call goes to the payment service and the
                // row is not updated here. A running loop cancels the row on its next pending
                // pass, and any exception is swallowed.
                SendCardAbstractOnlinePay.SetOverCount(pay.MemRechargeOnlinePayId);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// 微信
    /// </summary>
    public class WXSendCardOnlinePay : SendCardAbstractOnlinePay
    {
        /// <summary>
        /// 创建扫码支付
        /// </summary>
        /// <param name="barCode"></param>
        /// <returns></returns>
        public override MemRechargeOnlinePayInfo CreatedOnlinePay(string barCode, decimal totalObligationAmount, string cardNo)
        {
            // Same wrapping as in AliSendCardOnlinePay: a failure before the task starts is logged
            // and rethrown as MessageException.
            try
            {
                LogUtil.Info("发卡：输入条码" + barCode);
                // The row is stored before the request is built, so later failures leave a
                // PayStart row.
                MemRechargeOnlinePayInfo payInfo = this.AddOnlinePayInfo(totalObligationAmount, cardNo);
                // Identical to the other request except that GoodsDetail is left unset.
                BarCodePayModel payModel = new BarCodePayModel()
                {
                    BarCode = barCode,
                    ExpireTime = RMSDateTime.Now.AddMinutes(30),
                    GoosNum = 1,
                    Money = payInfo.TradeMoney,
                    PayAmount = payInfo.TradeMoney,
                    OperatorId = ServiceContext.Current.User.StaffId.ToString(),
                    SellerId = payInfo.SellerId,
                    SerialNum = payInfo.PaySerialNum,
                    StoreId = ServiceContext.Current.Shop.ShopCode,
                    TerminalId = ServiceContext.Current.RequestTerminal.TerminalId.ToString()
                };

                // payInfo is passed as state, so the caller's returned object receives status
                // updates from the background task.
                Task task = new Task(
                        (data) =>
                        {
                            MemRechargeOnlinePayInfo onlinePayInfo = data as MemRechargeOnlinePayInfo;
                            OnlinePayResult payResult = null;
                            try
                            {
                                LogUtil.WriteBizLog($"发卡：微信扫码支付开始支付：cardNo={cardNo}；支付金额：{totalObligationAmount.ToString()}；支付码：{barCode}；支付标识：{onlinePayInfo.PaySerialNum}");
                                // Same charge call as the other class; the channel is decided by
                                // PayType, not by this class.
                                payResult = BarcodePayService.BarCodePay(payModel, this.PayType, PaymentAccountApplyScene.WindowsPOSRecharge);
                                JhfPayInfoSaver.TrySave(payResult,
                                                        () => MemRechargeOnlinePayBiz.Instance.UdpateJHFPayInfo(onlinePayInfo, payResult.JHFMerchantCode, payResult.JHFAesKey, payResult.JHFPrivateKey),
                                                        () => $"发卡：保存微信商户信息异常：{onlinePayInfo.PaySerialNum}");

                            }
                            catch (Exception e)
                            {
                                LogUtil.Error("发卡：微信扫码支付异常", e);
                                LogUtil.WriteBizLog($"发卡：微信扫码支付异常：{onlinePayInfo.PaySerialNum}{e.Message}");
                                //网络错误
                                if (CommonUtil.IsNetError(e.Message))
                                {
                                    // Network-looking errors poll again through DisposeResult;
                                    // other errors become Error and cancel the row.
                                    payResult = OnlinePayResult.Get(OnlinePayResultStatus.TheOutcomeIsUnknown, "", e.Message);
                                }
                                else
                                {
                                    payResult = OnlinePayResult.Get(OnlinePayResultStatus.Error, "", e.Message);
                                }
                            }
                            LogUtil.WriteBizLog($"发卡：微信扫码支付标识：{onlinePayInfo.PaySerialNum}；结果：{payResult.Status.ToString()}");
                            try
                            {
                                // DisposeResult exceptions are only logged and stay inside the
                                // task.
                                this.DisposeResult(payResult, onlinePayInfo);
                            }
                            catch (Exception e)
                            {
                                LogUtil.WriteBizLog($"发卡：处理微信扫码支付异常：{onlinePayInfo.PaySerialNum}{e.Message}");
                            }
                        }
                        , payInfo);
                // Starts the charge on a thread-pool thread; this method does not wait for it.
                task.Start();
                return payInfo;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
                throw new MessageException(ex.Message);
            }
        }

        /// <summary>
        /// 查询扫码支付
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="callBackMethod"></param>
        public override void QueryOnlinePay(MemRechargeOnlinePayInfo pay, Action<OnlinePayResult> callBackMethod)
        {
            try
            {
                // The callback runs synchronously on this thread, continuing DisposeResult's retry
                // chain.
                OnlinePayResult result = BarcodePayService.BarCodeLoopQuery(pay.PaySerialNum, this.PayType, PaymentAccountApplyScene.WindowsPOSRecharge);

                callBackMethod(result);
            }
            catch (Exception ex)
            {
                LogUtil.Error("发卡：微信刷卡支付异常", ex);
                callBackMethod(OnlinePayResult.Get(CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.TheOutcomeIsUnknown : OnlinePayResultStatus.Error, "", ex.Message));
            }
        }

        /// <summary>
        /// 查询扫码支付
        /// </summary>
        /// <param name="pay"></param>
        public override OnlinePayResult QueryOnlinePay(MemRechargeOnlinePayInfo pay)
        {
            try
            {
                // Same mapping as the other class: an exception returns a result with only ErrMsg
                // and Status set.
                return BarcodePayService.BarCodeLoopQuery(pay.PaySerialNum, this.PayType, PaymentAccountApplyScene.WindowsPOSRecharge);
            }
            catch (Exception ex)
            {
                LogUtil.Error("发卡：支付宝支付异常", ex);
                return new OnlinePayResult()
                {
                    ErrMsg = ex.Message,
                    Status = CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.TheOutcomeIsUnknown : OnlinePayResultStatus.Error
                };
            }
        }

        /// <summary>
        /// 取消扫码支付
        /// </summary>
        /// <param name="pay"></param>
        public override void CancelOnlinePay(MemRechargeOnlinePayInfo pay)
        {
            // A null payment is ignored.
            if (pay == null)
            {
                return;
            }
            try
            {
                // Only raises the shared retry counter to 100, so the polling loop cancels the row
                // on its next pending pass; exceptions are swallowed.
                SendCardAbstractOnlinePay.SetOverCount(pay.MemRechargeOnlinePayId);
            }
            catch (Exception)
            {
            }
        }
    }
}
