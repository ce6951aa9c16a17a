/*
 * Issues a card against a scanned-barcode online payment. CreatedOnlinePay first stores a pending
 * payment record, then charges the barcode on a background task that hands the outcome to
 * DisposeResult, and returns the record without waiting for the charge. The two QueryOnlinePay
 * overloads poll the payment by its serial number, one through a callback and one by return value,
 * and both turn an exception into a NetError or Other result. CancelOnlinePay passes the record's
 * id to SetOverCount, doing nothing for a null record and ignoring any failure.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.BarcodePay;
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services
{
    public class UnionSendCardOnlinePay : SendCardAbstractOnlinePay
    {
        public override DTO.DataModel.MemRechargeOnlinePayInfo CreatedOnlinePay(string barCode, decimal totalObligationAmount, string cardNo)
        {
            try
            {
                LogUtil.Info("发卡：输入条码" + barCode);
                // The record is created before the request because its serial number, seller id
                // and TradeMoney fill the barcode request; both Money and PayAmount take
                // TradeMoney, not totalObligationAmount.
                var onlinePayInfo = AddOnlinePayInfo(totalObligationAmount, cardNo);
                var barCodeModel = new DALLALIN.RMS.DTO.BarCodePayModel()
                {
                    BarCode = barCode,
                    ExpireTime = RMSDateTime.Now.AddMinutes(30),
                    GoosNum = 1,
                    Money = onlinePayInfo.TradeMoney,
                    PayAmount = onlinePayInfo.TradeMoney,
                    OperatorId = ServiceContext.Current.User.StaffId.ToString(),
                    SellerId = onlinePayInfo.SellerId,
                    SerialNum = onlinePayInfo.PaySerialNum,
                    StoreId = ServiceContext.Current.Shop.ShopCode,
                    TerminalId = ServiceContext.Current.RequestTerminal.TerminalId.ToString()
                };

                // The record is passed in as the task's state object, while barCode, cardNo and
                // barCodeModel are captured from the enclosing method.
                var task = new Task(new Action<object>((data) =>
                {
                    var onlinePay = data as DALLALIN.RMS.DTO.DataModel.MemRechargeOnlinePayInfo;
                    OnlinePayResult result = null;

                    try
                    {   
                        LogUtil.WriteBizLog($"发卡：微信扫码支付开始支付：cardNo={cardNo}；支付金额：{totalObligationAmount}；支付码：{barCode}；支付标识：{onlinePay.PaySerialNum}");
                        result = BarcodePayService.BarCodePay(barCodeModel, PayType, PaymentAccountApplyScene.WindowsPOSRecharge);   
                        // Merchant keys are saved if any one of the three is present.
                        JhfPayInfoSaver.TrySave(result,
                                                () => MemRechargeOnlinePayBiz.Instance.UdpateJHFPayInfo(onlinePay, result.JHFMerchantCode, result.JHFAesKey, result.JHFPrivateKey),
                                                () => $"发卡：保存云闪付商户信息异常：{onlinePay.PaySerialNum}");
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("发卡：微信扫码支付异常", ex);
                        LogUtil.WriteBizLog($"发卡：微信扫码支付异常：{onlinePay.PaySerialNum}{ex.Message}");
                        // The status is chosen from the exception message text alone: a message
                        // that IsNetError accepts gives NetError, and any other message gives
                        // Other.
                        if (CommonUtil.IsNetError(ex.Message))
                        {
                            result = DTO.OnlinePayResult.Get(DTO.OnlinePayResultStatus.NetError, "", ex.Message, "");
                        }
                        else
                        {
                            result = DTO.OnlinePayResult.Get(DTO.OnlinePayResultStatus.Other, "", ex.Message, "");
                        }
                    }
                    // Both the success path and the catch branches assign result before this
                    // point, so the log and DisposeResult always receive an outcome.
                    LogUtil.WriteBizLog($"发卡：微信扫码支付标识：{onlinePay.PaySerialNum}；结果：{result.Status.ToString()}");
                    
                    // Nothing awaits this task, so a failure in DisposeResult is only written to
                    // the business log.
                    try
                    {
                        DisposeResult(result, onlinePay);
                    }
                    catch (Exception ex1)
                    {
                        LogUtil.WriteBizLog($"发卡：处理微信扫码支付异常：{onlinePay.PaySerialNum}{ex1.Message}");
                    }
                }),  onlinePayInfo);
                // The method returns the pending record as soon as the task starts, so the payment
                // outcome must be read later through QueryOnlinePay.
                task.Start();
                return onlinePayInfo;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
                // Only failures before the task starts reach here, such as creating the record or
                // reading the service context, and they are rethrown carrying only the message.
                throw new MessageException(ex.Message);
            }
        }

        public override void QueryOnlinePay(DTO.DataModel.MemRechargeOnlinePayInfo pay, Action<DTO.OnlinePayResult> callBackMethod)
        {
            try
            {
                var result = BarcodePayService.BarCodeLoopQuery(pay.PaySerialNum, PayType, PaymentAccountApplyScene.WindowsPOSRecharge);
                callBackMethod.Invoke(result);
            }
            catch (Exception ex)
            {
                LogUtil.Error("发卡：云闪付支付异常", ex);
                callBackMethod.Invoke(DTO.OnlinePayResult.Get(CommonUtil.IsNetError(ex.Message) ? DTO.OnlinePayResultStatus.NetError : DTO.OnlinePayResultStatus.Other, "", ex.Message, ""));
            }
        }

        public override OnlinePayResult QueryOnlinePay(DTO.DataModel.MemRechargeOnlinePayInfo pay)
        {
            try
            {
                return BarcodePayService.BarCodeLoopQuery(pay.PaySerialNum, PayType, PaymentAccountApplyScene.WindowsPOSRecharge);
            }
            catch (Exception ex)
            {
                LogUtil.Error("发卡：云闪付支付异常", ex);
                // Unlike the callback overload, the error result is built directly and sets only
                // ErrMsg and Status.
                return new OnlinePayResult { ErrMsg = ex.Message, Status = CommonUtil.IsNetError(ex.Message) ? DTO.OnlinePayResultStatus.NetError : DTO.OnlinePayResultStatus.Other };
            }
        }

        public override void CancelOnlinePay(DTO.DataModel.MemRechargeOnlinePayInfo pay)
        {
            if (pay == null)
            {
                return;
            }
            try
            {
                // Any exception from SetOverCount is swallowed, so a cancel never throws to its
                // caller.
                SetOverCount(pay.MemRechargeOnlinePayId);
            }
            catch (Exception)
            {
            }
        }
    }
}
