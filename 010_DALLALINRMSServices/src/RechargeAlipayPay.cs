/*
 * Barcode payment for a member recharge, sent through BarcodePayService with the type taken from
 * the base class. BeginOnlinePay needs the pay record already created by AddOnlinePayInfo. It
 * builds the request from that record, runs the charge on a background task and returns at once.
 * The task hands its result to DisposeResult, which polls through QueryOnlinePay until the outcome
 * is final. CancelOnlinePay pushes the shared retry counter to 100 so the next polling round marks
 * the record failed.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Services.BarcodePay;
using System;
using System.Threading.Tasks;
using DALLALIN.RMS.Business;

namespace DALLALIN.RMS.Services
{
    public class RechargeAlipayPay : RechargeWxAndAlipayAbstractPay
    {
        /// <summary>
        /// A missing pay record throws BusinessException. The outer catch turns it into
        /// MessageException.
        /// </summary>
        public override void BeginOnlinePay(string barCode)
        {
            try
            {
                if (CurrentPayInfo == null)
                {
                    throw new BusinessException("付款数据不存在");
                }
                LogUtil.Info("输入条码" + barCode);
                // The order expires 30 minutes from now, and both amounts are the record's
                // TradeMoney.
                BarCodePayModel model = new BarCodePayModel
                {
                    BarCode = barCode,
                    ExpireTime = RMSDateTime.Now.AddMinutes(30),
                    GoosNum = 1,
                    Money = CurrentPayInfo.TradeMoney,
                    PayAmount = CurrentPayInfo.TradeMoney,
                    OperatorId = ServiceContext.Current.User.StaffId.ToString(),
                    SellerId = CurrentPayInfo.SellerId,
                    SerialNum = CurrentPayInfo.PaySerialNum,
                    StoreId = ServiceContext.Current.Shop.ShopCode,
                    TerminalId = ServiceContext.Current.RequestTerminal.TerminalId.ToString()
                };
                // The task receives this as its state and is never awaited. Every exception inside
                // is caught and logged, so the caller only learns the outcome through the stored
                // record.
                Task payTask = new Task((data) =>
                {
                    var onlinePay = data as RechargeWxAndAlipayAbstractPay;
                    OnlinePayResult result = null;
                    try
                    {
                        LogUtil.WriteBizLog("开始支付,支付金额：" + RechargeData.RechargeInfo.PaymentAmount.ToString() + "；支付码：" + barCode + "；支付标识：" + onlinePay.CurrentPayInfo.PaySerialNum);
                        // BarcodePayType comes from PayType as set by the factory, not from this
                        // class.
                        result = BarcodePayService.BarCodePay(model, this.BarcodePayType, PaymentAccountApplyScene.WindowsPOSRecharge, 0);

                        // Passes TrySave a callback that stores the merchant fields from the
                        // result on the pay record, and a message builder for its error log.
                        JhfPayInfoSaver.TrySave(result,
                                                () => MemRechargeOnlinePayBiz.Instance.UdpateJHFPayInfo(CurrentPayInfo, result.JHFMerchantCode, result.JHFAesKey, result.JHFPrivateKey),
                                                () => "保存商户信息异常：" + onlinePay.CurrentPayInfo.PaySerialNum);
                    }
                    catch (Exception e)
                    {
                        LogUtil.WriteBizLog($"支付异常：{onlinePay.CurrentPayInfo.PaySerialNum}{e.Message}");
                        LogUtil.Error("支付宝支付异常", e);
                        // Network errors map to Paying so DisposeResult keeps querying instead of
                        // failing the record. Any other error maps to PayFail.
                        if (CommonUtil.IsNetError(e.Message))
                        {
                            result = OnlinePayResult.Get(OnlinePayResultStatus.Paying, "", e.Message);
                        }
                        else
                            result = OnlinePayResult.Get(OnlinePayResultStatus.PayFail, "", e.Message);

                    }
                    // result is set here either by BarCodePay or by the catch above.
                    LogUtil.WriteBizLog("支付宝扫码支付标识：" + onlinePay.CurrentPayInfo.PaySerialNum + "；结果：" + result.Status.ToString());
                    try
                    {
                        // This call can block the task for a long time: up to 40 query rounds with
                        // 1.5 s sleeps, about a minute.
                        RechargeWxAndAlipayAbstractPay.DisposeResult(result, onlinePay.RechargeData);
                    }
                    catch (Exception ce)
                    {
                        LogUtil.WriteBizLog("处理支付宝扫码支付充值异常：" + onlinePay.CurrentPayInfo.PaySerialNum + ce.ToString());
                    }
                }, this);
                payTask.Start();
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
                // Only errors raised before the task starts reach this catch.
                throw new MessageException(ex.Message);
            }
        }

        /// <summary>
        /// Same error mapping as the payment task: network errors read as Paying, others as
        /// PayFail.
        /// </summary>
        public override OnlinePayResult QueryOnlinePay()
        {
            try
            {
                return BarcodePayService.BarCodeLoopQuery(this.CurrentPayInfo.PaySerialNum, this.BarcodePayType, PaymentAccountApplyScene.WindowsPOSRecharge, 0);
            }
            catch (Exception ex)
            {
                LogUtil.Error("支付宝支付异常", ex);
                return OnlinePayResult.Get(CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.Paying : OnlinePayResultStatus.PayFail, "", ex.Message);

            }
        }

        /// <summary>
        /// Without a record there is nothing to cancel. SetOverCount only changes a counter that
        /// already exists, so a cancel before the first polling round leaves the count unchanged.
        /// </summary>
        public override void CancelOnlinePay()
        {
            if (CurrentPayInfo == null)
            {
                return;
            }
            try
            {
                SetOverCount(CurrentPayInfo.MemRechargeOnlinePayId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("撤销付款异常，交易号：" + CurrentPayInfo.PaySerialNum, ex);
            }
        }
    }
}
