/*
 * Charges a WXPay barcode for a recharge and passes the outcome to the shared result handling,
 * following the same steps as RechargeUnionPay. BeginOnlinePay builds a BarCodePayModel from
 * CurrentPayInfo and ServiceContext.Current, then starts a background Task. That task calls
 * BarcodePayService.BarCodePay, stores the returned JHF fields, and hands the result to the
 * inherited DisposeResult. QueryOnlinePay checks the same payment by PaySerialNum for
 * RetryRecharge, and CancelOnlinePay calls SetOverCount.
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
    /// 微信在线支付
    /// </summary>
    public class RechargeWxPay : RechargeWxAndAlipayAbstractPay
    {
        public override void BeginOnlinePay(string barCode)
        {
            try
            {
                // Thrown inside the try, so the caller receives it as a MessageException.
                if (CurrentPayInfo == null)
                {
                    throw new BusinessException("付款数据不存在");
                }
                //model
                LogUtil.Info("输入条码" + barCode);
                // ServiceContext.Current is read here on the calling thread, not inside the task.
                // The charge expires 30 minutes from now, with Money and PayAmount both set to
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
                // Started without waiting, so BeginOnlinePay returns at once and the payment
                // outcome is handled only inside the task, with this object as its state.
                Task task = new Task(data =>
                {
                    RechargeWxAndAlipayAbstractPay pay = data as RechargeWxAndAlipayAbstractPay;
                    OnlinePayResult result = null;
                    try
                    {
                        LogUtil.WriteBizLog("开始支付,支付金额：" + this.RechargeData.RechargeInfo.PaymentAmount.ToString() + "；支付码：" + barCode + "；支付标识：" + pay.CurrentPayInfo.PaySerialNum);

                        result = BarcodePayService.BarCodePay(model, BarcodePayType, PaymentAccountApplyScene.WindowsPOSRecharge);

                        // TrySave receives the result, an action that stores the JHF merchant code
                        // and keys on the pay row, and a message used if that save fails.
                        JhfPayInfoSaver.TrySave(result,
                                                () => MemRechargeOnlinePayBiz.Instance.UdpateJHFPayInfo(CurrentPayInfo, result.JHFMerchantCode, result.JHFAesKey, result.JHFPrivateKey),
                                                () => "保存微信商户信息异常：" + pay.CurrentPayInfo.PaySerialNum);
                        LogUtil.WriteBizLog("支付标识：" + pay.CurrentPayInfo.PaySerialNum + "；结果：" + result.Status.ToString());
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("微信支付异常", ex);
                        LogUtil.WriteBizLog("支付异常：" + pay.CurrentPayInfo.PaySerialNum + ex.Message);
                        // A network-type error message means the payment may still have gone
                        // through, so the result is Ing rather than Failure, leaving it open for a
                        // later query.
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
                        // Errors raised while handling the result are written only to the business
                        // log; nothing escapes the background task.
                        DisposeResult(result, pay.RechargeData);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.WriteBizLog("处理微信扫码支付充值异常：" + pay.CurrentPayInfo.PaySerialNum + ex.ToString());
                    }
                }, this);
                task.Start();
            }
            catch (Exception ex)
            {
                // Catches only failures raised before the task starts, such as a missing pay row.
                LogUtil.Error(ex.Message, ex);
                throw new MessageException(ex.Message);
            }
        }
        public override OnlinePayResult QueryOnlinePay()
        {
            try
            {
                // Network-type errors come back as Ing and other errors as Failure, so the caller
                // always gets a result rather than an exception.
                return BarcodePayService.BarCodeLoopQuery(CurrentPayInfo.PaySerialNum, BarcodePayType, PaymentAccountApplyScene.WindowsPOSRecharge);
            }
            catch (Exception ex)
            {
                LogUtil.Error("微信刷卡支付异常", ex);
                return OnlinePayResult.Get(CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.Ing : OnlinePayResultStatus.Failure, "", ex.Message, "");
            }
        }
        public override void CancelOnlinePay()
        {
            // A recharge without a pay row has nothing to cancel.
            if (CurrentPayInfo == null)
            {
                return;
            }

            try
            {
                // Failures are logged with the serial number and not rethrown.
                SetOverCount(CurrentPayInfo.MemRechargeOnlinePayId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("撤销付款异常，交易号：" + CurrentPayInfo.PaySerialNum, ex);
            }
        }
    }
}
