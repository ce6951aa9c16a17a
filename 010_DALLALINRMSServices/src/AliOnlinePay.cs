/*
 * Starts barcode payments through the shared BarcodePayService for a restaurant POS bill, and lets
 * callers query or cancel them. CreatedOnlinePay first stores a pay record through the base class.
 * It builds a BarCodePayModel from that record and the current ServiceContext, runs the charge on
 * a background task and returns the record at once. The task's outcome, whether success or a
 * mapped error, goes to the base DisposeResult. The two QueryOnlinePay overloads poll by the
 * record's PaySerialNum and turn exceptions into results, and CancelOnlinePay passes the record id
 * to the base SetOverCount.
 */
using System;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.BarcodePay;
using System.Collections.Generic;
using Evt.Framework.Common;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services
{
    public class AliOnlinePay : AbstactOnLinePay
    {
        /// <summary>
        /// The returned record does not carry the charge outcome; that arrives later through
        /// DisposeResult or QueryOnlinePay. An exception raised before the task starts, such as
        /// from AddOnlinePayInfo or a missing ServiceContext member, is logged and rethrown as
        /// MessageException with the same message.
        /// </summary>
        public override ConsumptionOnlinePayInfo CreatedOnlinePay(string barCode, decimal totalObligationAmount, long wholeBillId, int tableId, List<GoodDetailInfo> goods = null)
        {
            BarCodePayModel model;
            ConsumptionOnlinePayInfo alipayInfo;
            try
            {
                LogUtil.Info("输入条码" + barCode);

                // This record supplies the trade amount, seller id and serial number that the
                // model and every later query use.
                alipayInfo=AddOnlinePayInfo(totalObligationAmount, wholeBillId, tableId);

                // ExpireTime is 30 minutes after RMSDateTime.Now; the goods list is passed through
                // unchanged and may be null.
                model = new BarCodePayModel()
                {
                    BarCode = barCode,
                    ExpireTime = RMSDateTime.Now.AddMinutes(30),
                    GoosNum = 1m,
                    Money = alipayInfo.TradeMoney,
                    PayAmount = alipayInfo.TradeMoney,
                    OperatorId = DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User.StaffId.ToString(),
                    SellerId = alipayInfo.SellerId,
                    SerialNum = alipayInfo.PaySerialNum,
                    StoreId = DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.Shop.ShopCode,
                    TerminalId = DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.RequestTerminal.TerminalId.ToString(),
                    GoodsDetail = goods
                };
                // The record travels as the task state and is cast back with as; model, barCode
                // and tableId are captured by the closure.
                Task t = new Task(delegate (object data)
                {
                    ConsumptionOnlinePayInfo info = data as ConsumptionOnlinePayInfo;
                    OnlinePayResult result = null;
                    try
                    {
                        LogUtil.WriteBizLog("支付宝扫码开始支付：order_id=" + wholeBillId.ToString() + "；支付金额：" + totalObligationAmount.ToString() + "；支付码：" + barCode + "；支付标识：" + info.PaySerialNum);
                        result = BarcodePayService.BarCodePay(model, base.PayType, PaymentAccountApplyScene.WindowsPOSRestaurant, tableId);
                        // Stores the JHF merchant code and keys returned with the result on the
                        // pay record; both arguments are lambdas, so the update and the message
                        // text run only if TrySave invokes them.
                        JhfPayInfoSaver.TrySave(result,
                                                () => ConsumptionOnlinePayBiz.Instance.UdpateJHFPayInfo(alipayInfo, result.JHFMerchantCode, result.JHFAesKey, result.JHFPrivateKey),
                                                () => "保存支付宝商户信息异常：" + info.PaySerialNum);
                        LogUtil.WriteBizLog("支付宝扫码支付标识：" + info.PaySerialNum + "；结果：" + result.Status.ToString());
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("支付宝扫码支付异常", ex);
                        LogUtil.WriteBizLog("支付宝扫码支付异常：" + info.PaySerialNum + ex.Message);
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
                    LogUtil.WriteBizLog("支付宝扫码支付标识：" + info.PaySerialNum + "；结果：" + result.Status.ToString());
                    // Errors while applying the result are only logged, because the task has no
                    // caller to report to.
                    try
                    {
                        DisposeResult(result, info);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.WriteBizLog("处理支付宝扫码支付异常：" + info.PaySerialNum + ex.ToString());
                    }
                }, alipayInfo);
                t.Start();

                return alipayInfo;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
                throw new MessageException(ex.Message);
            }
        }

        /// <summary>
        /// If the callback itself throws inside the try, the catch calls it again with an error
        /// result, so one call can run the callback twice.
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
                LogUtil.Error("支付宝支付异常", ex);
                callBackMethod(OnlinePayResult.Get(CommonUtil.IsNetError(ex.Message) ? OnlinePayResultStatus.IsPaying : OnlinePayResultStatus.Failed, "", ex.Message, ""));
            }
        }
        /// <summary>
        /// Same query and error mapping as the callback overload, but on failure only ErrMsg and
        /// Status are set on the returned result.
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
        /// A null record is ignored, and any exception from SetOverCount is swallowed, so
        /// cancelling never throws.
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
