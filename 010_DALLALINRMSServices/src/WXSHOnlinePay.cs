/*
 * Starts barcode payments through BarcodePayService for a restaurant bill, and queries or cancels
 * them later. CreatedOnlinePay saves a pay record through the base AddOnlinePayInfo and builds a
 * BarCodePayModel from it and the current ServiceContext. It runs the charge on a background task
 * and returns the record right away. The task passes the outcome, including errors mapped to
 * IsPaying or Failed, to the base DisposeResult. Query overloads poll by PaySerialNum and turn
 * exceptions into results, and CancelOnlinePay hands the record id to SetOverCount.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.BarcodePay;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services
{
    public class WXSHOnlinePay : AbstactOnLinePay
    {
        /// <summary>
        /// Returns before the charge finishes, so the outcome reaches the system only through
        /// DisposeResult or a later QueryOnlinePay. The goods list is not put on the model. Any
        /// exception before the task starts is logged and rethrown as MessageException with the
        /// same message.
        /// </summary>
        public override ConsumptionOnlinePayInfo CreatedOnlinePay(string barCode, decimal totalObligationAmount, long wholeBillId, int tableId, List<GoodDetailInfo> goods = null)
        {
            BarCodePayModel model;
            ConsumptionOnlinePayInfo payInfo;
            try
            {
                LogUtil.Info("输入条码" + barCode);
                // Amount, seller id and serial number for the model and all later queries come
                // from this stored record.
                payInfo= AddOnlinePayInfo(totalObligationAmount, wholeBillId,tableId);
                model = new BarCodePayModel()
                {
                    BarCode = barCode,
                    ExpireTime = RMSDateTime.Now.AddMinutes(30),
                    GoosNum = 1m,
                    Money = payInfo.TradeMoney,
                    PayAmount = payInfo.TradeMoney,
                    OperatorId = DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User.StaffId.ToString(),
                    SellerId = payInfo.SellerId,
                    SerialNum = payInfo.PaySerialNum,
                    StoreId = Business.Infrastructure.ServiceContext.Current.Shop.ShopCode,
                    TerminalId = Business.Infrastructure.ServiceContext.Current.RequestTerminal.TerminalId.ToString()
                };
                // The pay record is the task's state object, cast back with as; the closure also
                // captures model, barCode and tableId.
                Task t = new Task(delegate (object data)
                {
                    ConsumptionOnlinePayInfo info = data as ConsumptionOnlinePayInfo;
                    OnlinePayResult result = null;
                    try
                    {
                        LogUtil.WriteBizLog("微信扫码支付开始支付：order_id=" + wholeBillId.ToString() + "；支付金额：" + totalObligationAmount.ToString() + "；支付码：" + barCode+ "；支付标识：" + info.PaySerialNum);
                        result = BarcodePayService.BarCodePay(model, base.PayType, PaymentAccountApplyScene.WindowsPOSRestaurant, tableId);
                        // TrySave receives a lambda that stores the returned JHF merchant code and
                        // keys on the record, and a lambda building the log text; neither runs
                        // unless TrySave invokes it.
                        JhfPayInfoSaver.TrySave(result,
                                                () => ConsumptionOnlinePayBiz.Instance.UdpateJHFPayInfo(payInfo, result.JHFMerchantCode, result.JHFAesKey, result.JHFPrivateKey),
                                                () => "保存微信商户信息异常：" + info.PaySerialNum);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("微信扫码支付异常", ex);
                        LogUtil.WriteBizLog("微信扫码支付异常：" +info.PaySerialNum+ ex.Message);
                        //如果网络异常，更新为正在支付中
                        if (CommonUtil.IsNetError(ex.Message))
                        {
                            result = OnlinePayResult.Get(OnlinePayResultStatus.IsPaying, "", ex.Message, "");
                        }
                        else
                        {
                            result = OnlinePayResult.Get(OnlinePayResultStatus.Failed, "", ex.Message, "");
                        }
                    }
                    LogUtil.WriteBizLog("微信扫码支付标识：" + info.PaySerialNum + "；结果：" + result.Status.ToString());
                    // Exceptions while applying the result are only logged, because the task has
                    // no caller to report to.
                    try
                    {
                        DisposeResult(result, info);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.WriteBizLog("处理微信扫码支付异常：" + info.PaySerialNum + ex.Message);
                    }
                }, payInfo);
                t.Start();

                return payInfo;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
                throw new Evt.Framework.Common.MessageException(ex.Message);
            }
        }

        /// <summary>
        /// If the callback throws inside the try, the catch runs it again with an error result, so
        /// it can be called twice.
        /// </summary>
        public override void QueryOnlinePay(ConsumptionOnlinePayInfo pay, Action<OnlinePayResult> callBackMethod)
        {
            try
            {
                var result = BarcodePayService.BarCodeLoopQuery(pay.PaySerialNum, base.PayType, PaymentAccountApplyScene.WindowsPOSRestaurant, pay.MainTableId);
                callBackMethod(result);
            }
            catch (Exception ex)
            {
                LogUtil.Error("微信刷卡支付异常", ex);
                callBackMethod(OnlinePayResult.Get(CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.IsPaying : OnlinePayResultStatus.Failed, "", ex.Message, ""));
            }
        }

        /// <summary>
        /// Same query and error mapping as the callback overload; on failure the returned result
        /// has only ErrMsg and Status set.
        /// </summary>
        public override OnlinePayResult QueryOnlinePay(ConsumptionOnlinePayInfo pay)
        {
            try
            {
                return BarcodePayService.BarCodeLoopQuery(pay.PaySerialNum, base.PayType, PaymentAccountApplyScene.WindowsPOSRestaurant, pay.MainTableId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("支付宝支付异常", ex);
                return new OnlinePayResult() { ErrMsg = ex.Message, Status = CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.IsPaying : OnlinePayResultStatus.Failed };
            }
        }

        /// <summary>
        /// Ignores a null record and swallows any exception from SetOverCount, so cancelling never
        /// throws.
        /// </summary>
        public override void CancelOnlinePay(ConsumptionOnlinePayInfo pay)
        {
            if (pay == null)
            {
                return;
            }
            try
            {
                SetOverCount(pay.ConsumptionOnlinePayId);
            }
            catch (Exception)
            {
            }
            return;
        }
    }
}
