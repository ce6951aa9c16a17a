/*
 * Charges a UnionPay barcode for a recharge and resolves its result; apart from log texts, the
 * code matches RechargeWxPay. BeginOnlinePay fills a BarCodePayModel from CurrentPayInfo and
 * ServiceContext.Current, then runs BarcodePayService.BarCodePay on a background Task whose
 * outcome goes only to the inherited DisposeResult. QueryOnlinePay looks the payment up by
 * PaySerialNum; RetryRecharge uses it to settle Unknown records. Exceptions from the gateway
 * become Ing when the message is a network error and Failure otherwise.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Services.BarcodePay;
using System;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 云闪付在线支付
    /// </summary>
    public class RechargeUnionPay : RechargeWxAndAlipayAbstractPay
    {
        public override void BeginOnlinePay(string barCode)
        {
            try
            {
                // Inside the try, so a missing pay row reaches the caller as a MessageException.
                if (CurrentPayInfo == null)
                {
                    throw new BusinessException("付款数据不存在");
                }
                //model
                LogUtil.Info("输入条码" + barCode);
                // Built on the calling thread, so ServiceContext.Current is read before the task
                // starts. It expires 30 minutes from now, and both Money and PayAmount equal
                // TradeMoney.
                var model = new BarCodePayModel
                {
                    BarCode = barCode,
                    ExpireTime = RMSDateTime.Now.AddMinutes(30),//过期时间
                    GoosNum = 1,
                    Money = CurrentPayInfo.TradeMoney,
                    PayAmount = CurrentPayInfo.TradeMoney,
                    OperatorId = ServiceContext.Current.User.StaffId.ToString(),//操作员ID
                    SellerId = CurrentPayInfo.SellerId,
                    SerialNum = CurrentPayInfo.PaySerialNum,
                    StoreId = ServiceContext.Current.Shop.ShopCode, //门店编号
                    TerminalId = ServiceContext.Current.RequestTerminal.TerminalId.ToString()
                };
                // The task gets this object as its state and is started without being awaited.
                // BeginOnlinePay returns at once, and the payment outcome is handled only inside
                // the task.
                Task task = new Task(data =>
                {
                    RechargeWxAndAlipayAbstractPay pay = data as RechargeWxAndAlipayAbstractPay;
                    OnlinePayResult result = null;
                    try
                    {
                        LogUtil.WriteBizLog("开始支付,支付金额：" + this.RechargeData.RechargeInfo.PaymentAmount.ToString() + "；支付码：" + barCode + "；支付标识：" + pay.CurrentPayInfo.PaySerialNum);

                        result = BarcodePayService.BarCodePay(model, BarcodePayType, PaymentAccountApplyScene.WindowsPOSRecharge);

                        // Passes TrySave the result, an action that stores the result's
                        // JHFMerchantCode, JHFAesKey and JHFPrivateKey on the pay row, and a
                        // message for failures.
                        JhfPayInfoSaver.TrySave(result,
                                                () => MemRechargeOnlinePayBiz.Instance.UdpateJHFPayInfo(CurrentPayInfo, result.JHFMerchantCode, result.JHFAesKey, result.JHFPrivateKey),
                                                () => "保存云闪付商户信息异常：" + pay.CurrentPayInfo.PaySerialNum);
                        LogUtil.WriteBizLog("支付标识：" + pay.CurrentPayInfo.PaySerialNum + "；结果：" + result.Status.ToString());
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("云闪付支付异常", ex);
                        LogUtil.WriteBizLog("支付异常：" + pay.CurrentPayInfo.PaySerialNum + ex.Message);
                        // A network-type error leaves the outcome uncertain, so it is reported as
                        // Ing rather than Failure and can be settled later by QueryOnlinePay.
                        if (CommonUtil.IsNetError(ex.Message))
                        {
                            result = OnlinePayResult.Get(OnlinePayResultStatus.Ing, "", ex.Message, "");
                        }
                        else
                        {
                            result = OnlinePayResult.Get(OnlinePayResultStatus.Failure, "", ex.Message, "");
                        }
                    }
                    try
                    {
                        // Runs for both thrown and returned results. Its errors are only written
                        // to the business log, so nothing escapes the task.
                        DisposeResult(result, pay.RechargeData);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.WriteBizLog("处理云闪付扫码支付充值异常：" + pay.CurrentPayInfo.PaySerialNum + ex.ToString());
                    }
                }, this);
                task.Start();
            }
            catch (Exception ex)
            {
                // Only errors raised before the task starts arrive here, such as the missing pay
                // row or reading the context.
                LogUtil.Error(ex.Message, ex);
                throw new MessageException(ex.Message);
            }
        }
        public override OnlinePayResult QueryOnlinePay()
        {
            try
            {
                // Exceptions are mapped to Ing or Failure the same way as in the charge task, so
                // callers receive a result instead of an exception.
                return BarcodePayService.BarCodeLoopQuery(CurrentPayInfo.PaySerialNum, BarcodePayType, PaymentAccountApplyScene.WindowsPOSRecharge);
            }
            catch (Exception ex)
            {
                LogUtil.Error("云闪付支付异常", ex);
                return OnlinePayResult.Get(CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.Ing : OnlinePayResultStatus.Failure, "", ex.Message, "");
            }
        }
        public override void CancelOnlinePay()
        {
            // There is nothing to cancel without a pay row.
            if (CurrentPayInfo == null)
            {
                return;
            }

            try
            {
                // Any failure is logged with the serial number and swallowed, so cancelling never
                // throws to the caller.
                SetOverCount(CurrentPayInfo.MemRechargeOnlinePayId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("撤销付款异常，交易号：" + CurrentPayInfo.PaySerialNum, ex);
            }
        }
    }
}
