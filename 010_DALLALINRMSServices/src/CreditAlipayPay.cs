/*
 * Starts an Alipay barcode recharge payment and handles its outcome in the background.
 * BeginOnlinePay writes a pay record through the base class, builds the request model on the
 * calling thread, then starts an unawaited task that sends the charge, classifies any exception
 * and passes the result to DisposeResult for polling and database updates. QueryOnlinePay is the
 * single-query step that DisposeResult repeats. CancelOnlinePay only pushes the shared retry
 * counter to its limit. All three methods depend on CurrentPayInfo, which AddOnlinePayInfo sets.
 */
using System;
using System.Threading.Tasks;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Services.BarcodePay;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using Garlavex.Framework.Common;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 支付宝扫码支付
    /// </summary>
    public class CreditAlipayPay : CreditOnlineAbstractPay
    {
        /// <summary>
        /// Returns the new pay record right away with PayStart status. The final status is written
        /// later by the background task, so callers must read it from the record or from
        /// QueryOnlinePay.
        /// </summary>
        public override MemCreditOnlinePayInfo BeginOnlinePay(string barCode, decimal payAmount)
        {
            try
            {
                LogUtil.Info("输入条码" + barCode);
                // Inserts the record and sets CurrentPayInfo. The model below reads
                // CurrentPayInfo, so this call must come first.
                var payInfo = this.AddOnlinePayInfo(payAmount);

                // Built before the task starts, so the operator, shop and terminal values come
                // from the calling thread's ServiceContext. The expiry is 30 minutes after now,
                // and both amounts equal the record's TradeMoney.
                var model = new BarCodePayModel
                {
                    BarCode = barCode,
                    ExpireTime = RMSDateTime.Now.AddMinutes(30),
                    GoosNum = 1,
                    Money = payInfo.TradeMoney,
                    PayAmount = payInfo.TradeMoney,
                    OperatorId = ServiceContext.Current.User.StaffId.ToString(),
                    SellerId = CurrentPayInfo.SellerId,
                    SerialNum = CurrentPayInfo.PaySerialNum,
                    StoreId = ServiceContext.Current.Shop.ShopCode,
                    TerminalId = ServiceContext.Current.RequestTerminal.TerminalId.ToString()
                };
                // The task's state argument is this instance, so aliPay and this are the same
                // object. The task is never awaited, and its exceptions are caught inside it.
                var thr = new Task((data) =>
                {
                    var aliPay = data as CreditOnlineAbstractPay;
                    OnlinePayResult result = null;
                    try
                    {

                        LogUtil.WriteBizLog("开始支付,支付金额：" + payAmount.ToString() + "；支付码：" + barCode + "；支付标识：" + aliPay.CurrentPayInfo.PaySerialNum);
                        // The serial number sent in the model is the PaySerialNum that
                        // QueryOnlinePay later uses to look up this charge.
                        result = BarcodePayService.BarCodePay(model, this.BarcodePayType, PaymentAccountApplyScene.WindowsPOSRecharge, 0);
                        // Receives the result, a callback that stores the returned JHF fields on
                        // payInfo, and a callback that builds the log text.
                        JhfPayInfoSaver.TrySave(result,
                                                () => CreditPayBiz.Instance.UdpateJHFPayInfo(payInfo, result.JHFMerchantCode, result.JHFAesKey, result.JHFPrivateKey),
                                                () => "保存支付宝商户信息异常：" + aliPay.CurrentPayInfo.PaySerialNum);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.WriteBizLog("支付异常：" + aliPay.CurrentPayInfo.PaySerialNum + ex.Message);
                        LogUtil.Error("支付宝支付异常", ex);
                        // A network-type message becomes Exception, which DisposeResult treats as
                        // "keep polling". Any other exception becomes PayError, which marks the
                        // record failed.
                        if (CommonUtil.IsNetError(ex.Message))//网络异常自动重试
                        {
                            result = OnlinePayResult.Get(OnlinePayResultStatus.Exception, string.Empty, ex.Message);
                        }
                        else
                        {
                            result = OnlinePayResult.Get(OnlinePayResultStatus.PayError, string.Empty, ex.Message);
                        }
                    }

                    // Placed after the catch, so it logs both a returned result and one built from
                    // an exception.
                    LogUtil.WriteBizLog("支付宝扫码支付标识：" + aliPay.CurrentPayInfo.PaySerialNum + "；结果：" + result.Status.ToString());
                    // Failures while writing the outcome, including the MessageException rethrown
                    // on a failed success commit, are only logged here.
                    try
                    {
                        //支付结果处理
                        this.DisposeResult(result, aliPay.CreditRecordInfo, aliPay.PaymentPattern, payInfo);
                    }
                    catch(Exception ex)
                    {
                        LogUtil.WriteBizLog("处理支付宝扫码支付充值异常：" + aliPay.CurrentPayInfo.PaySerialNum + ex.ToString());
                    }
                },this);
                thr.Start();
                return payInfo;

            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
                // Covers only the synchronous part: record insert, model building and task start.
                // The error is rethrown as a MessageException carrying the same message.
                throw new MessageException(ex.Message);
            }
        }

        public override OnlinePayResult QueryOnlinePay()
        {
            try
            {
                // One query by serial number. Exceptions are mapped to Exception or PayError the
                // same way as in BeginOnlinePay, so DisposeResult can keep polling or stop.
                return BarcodePayService.BarCodeLoopQuery(this.CurrentPayInfo.PaySerialNum, this.BarcodePayType, PaymentAccountApplyScene.WindowsPOSRecharge, 0);
            }
            catch (Exception ex)
            {
                LogUtil.Error("支付宝支付异常", ex);
                if (CommonUtil.IsNetError(ex.Message))
                {
                    return OnlinePayResult.Get(OnlinePayResultStatus.Exception, string.Empty, ex.Message);
                }
                return OnlinePayResult.Get(OnlinePayResultStatus.PayError, string.Empty, ex.Message);
            }
        }

        public override void CancelOnlinePay()
        {
            // Without a record there is no retry entry to stop.
            if (CurrentPayInfo == null)
            {
                return;
            }
            try
            {
                // Sets the counter to 100 only if polling has already created an entry. The next
                // pass then reaches 101, marks the record PayFail and stops. No cancel request is
                // sent to the payment service.
                SetOverCount(CurrentPayInfo.MemCreditOnlinePayId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("撤销付款异常，交易号：" + CurrentPayInfo.PaySerialNum, ex);
            }

        }
    }
}
