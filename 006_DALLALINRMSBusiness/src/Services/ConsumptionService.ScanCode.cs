/*
 * Runs scan-code payments for the current cart. It submits the scan through
 * Repository.SacnBarcdePay, queries the online result by the returned PaySn, and on success
 * records the payment, rebinds a cleared table, finalizes the payment and saves the state.
 * TryGetScanPayResult takes prepared pay data, while ScanBarcdePay builds the request from a
 * barcode and an amount. Both throw MyException with PaymentNotSuccess when the status is
 * PAY_ERROR, and with PaymentTimeOut, carrying the acquirer auth number and pay serials, when it
 * is PAYING or PAY_TIMEOUT. The CancellationSourceWithReason is checked after each await, and a
 * cancelled run returns null instead of throwing.
 */
using DALLALIN.RMS.Business.Common;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        #region 扫码点餐

        /// <summary>
        /// 扫描支付结果
        /// </summary>
        /// <param name="payData"></param>
        /// <returns></returns>
        public async Task<PosConsumptionPayInfo?> TryGetScanPayResult(ConsumptionPayData payData, CancellationSourceWithReason cancelToken)
        {
            //获取支付结果
            PosConsumptionPayInfo? res = null;
            // Cancellation is checked before the remote call and again after every await below. A
            // cancel at any of these points returns null without throwing or finalizing.
            if (cancelToken.IsCancelled) return null;
            var deviceSn = CurrentShopCart.Consumption.DeviceSn;
            var terminalId = CurrentShopCart.Consumption.TerminalId;
            // payData.Data is sent as the request, together with the cart's DeviceSn and
            // TerminalId.
            var sacnPayResult = await Repository.SacnBarcdePay(payData.Data, deviceSn, terminalId);
            if (cancelToken.IsCancelled) return null;
            // A failed submission is logged and thrown with the raw result text appended, and no
            // status query is made.
            if (!sacnPayResult.IsSuccess)
            {
                LogHelper.Default.Warn($"{payData.PayName}扫码支付失败", sacnPayResult);
                throw new MyException($"{payData.PayName}扫码支付失败" + sacnPayResult.Result);
            }
            // The submission result is deserialized to obtain PaySn, which is used for the status
            // query and again in the timeout exception's data.
            var payResult = sacnPayResult.DeserializeObject<SimplePayScanTaskResult>();
            if (cancelToken.IsCancelled) return null;
            var onlinePayResult = await QueryOnlinePayResult(payResult.PaySn);
            if (cancelToken.IsCancelled) return null;
            // On success the pay info is finalized and returned immediately. Everything below runs
            // only for a non-success query.
            if (onlinePayResult.IsSuccess)
            {
                res = onlinePayResult.Data as PosConsumptionPayInfo;
                await HandlePayCodeFinishWithStatusCheck(cancelToken, res, onlinePayResult.Result);
                return res;
            }
            LogHelper.Default.Warn($"{payData.PayName}扫码支付未能成功获取支付流水位", sacnPayResult);
            // A non-success result is read as a QueryPayResultException, whose
            // OnlinePayResultVModel supplies the status compared below.
            var payNotSuccessEx = (onlinePayResult as QueryPayResultException)!.OnlinePayResultVModel;
            // PAY_ERROR throws before NoPayAmount is touched. Every other non-success status first
            // reduces NoPayAmount by the payment's amount; for example, 100 unpaid and a 30
            // payment leave 70, whether or not the timeout exception follows.
            if (payNotSuccessEx!.Status == ScanPayStatus.PAY_ERROR.ToStr())//支付终止
            {
                throw new MyException($"{payData.PayName}扫码支付失败：支付终止，" + payNotSuccessEx.Msg, CashierBackendResultCode.PaymentNotSuccess);
            }
            //减去在线支付的金额
            CurrentShopCart.Consumption.NoPayAmount -= payData.Data.GetPayment().PaymentAmount;
            //支付超时
            if (payNotSuccessEx.Status is ScanPayStatus.PAYING or ScanPayStatus.PAY_TIMEOUT)
            {
                // PAYING and PAY_TIMEOUT share one exception, and only the message word differs
                // between them.
                var msg = payNotSuccessEx.Status is ScanPayStatus.PAYING
                    ? "正在支付"
                    : "支付超时";
                LogHelper.Default.Warn($"{payData.PayName}扫码支付支付超时", new { payResult });
                // The exception carries the PaymentTimeOut status and a Data object with
                // AcquAuthNo, OriginalMerchantOrderNo and PaySn, the last of these appearing
                // twice, as OriginalMyPaySn and as OrderNo.
                var scanTimeoutEx = new MyException($"{payData.PayName}扫码支付失败：扫码{msg}," + payNotSuccessEx.Msg, CashierBackendResultCode.PaymentTimeOut)
                {
                    Status = (int)CashierBackendResultCode.PaymentTimeOut,
                    Data = new { AcquAuthNo = payResult.AcquAuthNo, OriginalMerchantOrderNo = payResult.OriginalMerchantOrderNo, OriginalMyPaySn = payResult.PaySn, OrderNo = payResult.PaySn },
                };

                throw scanTimeoutEx;
            }
            // Any other status reaches this point and returns null, since res was never assigned.
            if (cancelToken.IsCancelled) return null;
            return res;
        }
        /// <summary>
        /// 扫码点餐
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<PosConsumptionPayInfo?> ScanBarcdePay(ScanPayParamVModel param, CancellationSourceWithReason cancelToken)
        {
            // sale is the cart's POS code and is used here only in log and exception text.
            var sale = CurrentShopCart.Consumption.PosCode;
            var barCode = param.BarCode;
            // payAmount is converted with IntegerDecimal when the request is built below.
            var payAmount = param.PayAmount;
            var deviceSn = CurrentShopCart.Consumption.DeviceSn;
            var terminalId = CurrentShopCart.Consumption.TerminalId;
            // A new payment number is written onto param before the first cancel check, so even a
            // cancelled call leaves param changed.
            param.PaymentNo = PaymentUtil.GetPaymentNo();
            if (cancelToken.IsCancelled) return null;
            //扫码结果
            var sacnPayResult = await Repository.SacnBarcdePay(new ServiceConsumptionRequest()
            {
                BarCode = barCode,
                InterPayDatas = payAmount.IntegerDecimal(),
                DeviceSn = deviceSn,
                TerminalId = terminalId,
            });
            if (cancelToken.IsCancelled) return null;
            //获取支付结果
            PosConsumptionPayInfo? res = null;
            // Status handling is nested under a successful submission; a failed submission is
            // logged and thrown from the else branch.
            if (sacnPayResult.IsSuccess)
            {
                var payResult = sacnPayResult.DeserializeObject<SimplePayScanTaskResult>();
                if (cancelToken.IsCancelled) return null;
                var onlinePayResult = await QueryOnlinePayResult(payResult.PaySn);
                if (cancelToken.IsCancelled) return null;
                if (onlinePayResult.IsSuccess)
                {
                    res = onlinePayResult.Data as PosConsumptionPayInfo;
                }
                else
                {
                    LogHelper.Default.Warn($"{sale}扫码支付未能成功获取支付流水位", sacnPayResult);
                    // The status mapping matches TryGetScanPayResult: PAY_ERROR gives
                    // PaymentNotSuccess, and PAYING or PAY_TIMEOUT give PaymentTimeOut with the
                    // same serial data.
                    var payNotSuccessEx = (onlinePayResult as QueryPayResultException)!.OnlinePayResultVModel;
                    if (payNotSuccessEx!.Status == ScanPayStatus.PAY_ERROR.ToStr())//支付终止
                    {
                        throw new MyException($"{sale}扫码支付失败：支付终止，" + payNotSuccessEx.Msg, CashierBackendResultCode.PaymentNotSuccess);
                    }
                    else if (payNotSuccessEx.Status is ScanPayStatus.PAYING or ScanPayStatus.PAY_TIMEOUT)//支付超时
                    {
                        var msg = payNotSuccessEx.Status is ScanPayStatus.PAYING
                            ? "正在支付"
                            : "支付超时";
                        LogHelper.Default.Warn($"{sale}扫码支付支付超时", new { payResult });
                        var scanTimeoutEx = new MyException($"{sale}扫码支付失败：扫码{msg}," + payNotSuccessEx.Msg, CashierBackendResultCode.PaymentTimeOut)
                        {
                            Status = (int)CashierBackendResultCode.PaymentTimeOut,
                            Data = new { AcquAuthNo = payResult.AcquAuthNo, OriginalMerchantOrderNo = payResult.OriginalMerchantOrderNo, OriginalMyPaySn = payResult.PaySn, OrderNo = payResult.PaySn },
                        };

                        throw scanTimeoutEx;
                    }
                    // A non-success status other than those three returns null here. Unlike
                    // TryGetScanPayResult, this method leaves NoPayAmount unchanged.
                    return null;
                }
                if (cancelToken.IsCancelled) return null;
                // Finalization runs only when the cast produced pay info; a null res skips it and
                // is returned as null.
                if (res != null)
                {
                    await HandlePayCodeFinishWithStatusCheck(cancelToken, res, onlinePayResult.Result);
                }
            }
            else
            {
                LogHelper.Default.Warn($"{sale}扫码支付失败", sacnPayResult);
                throw new MyException($"{sale}扫码支付失败" + sacnPayResult.Result);
            }
            return res;
        }
        /// <summary>
        /// 处理刷码支付完成的状态检查
        /// </summary>
        /// <param name="cancelToken"></param>
        /// <param name="res"></param>
        /// <param name="payResult"></param>
        /// <returns></returns>
        private async Task HandlePayCodeFinishWithStatusCheck(CancellationSourceWithReason cancelToken, PosConsumptionPayInfo res, OnlinePayResult payResult)
        {
            // 记录支付中获取的支付信息
            //用于支付取消重查接口
            AfterPayFinish(res);
            // 刷码需要异步查询结果，获取结果的最后一刻桌台可能被清空换绑其他桌台，立马重绑为原桌台
            if (CurrentShopCart.Table.IsCleared)
            {
                // The rebind runs before the cancel check, so even a cancelled run restores the
                // original table. It passes a reason string and false.
                await ReBindTable("支付完成前清空了桌台", false);
            }
            // A cancel at this point skips FinalizePayment and the save, but the record made by
            // AfterPayFinish is kept.
            if (cancelToken.IsCancelled) return;
            // The payment code is Code when it is non-empty, otherwise PaymentPartnerType,
            // otherwise an empty string. The amount and name come from the same payment.
            FinalizePayment(res.Payment.Code.NotNullOrEmpty() ? res.Payment.Code : res.Payment.PaymentPartnerType ?? "", res.Payment.PaymentAmount, res.Payment.PaymentName);
            // The state save is awaited last, only after FinalizePayment has run.
            await SaveChangesOnlyState(true);
        }

        /// <summary>
        /// 查询在线支付结果
        /// </summary>
        /// <param name="payInfo"></param>
        /// <returns></returns>
        public async Task<OnlinePayResult> QueryOnlinePayResult(PosConsumptionPayInfo payInfo)
        {
            // The repository result is converted by PaymentUtil.CreateOnlinePayResult, and the
            // returned object supplies the IsSuccess and Data values.
            var result = await Repository.QueryOnlinePayResult(payInfo);
            var onlinePayResult = PaymentUtil.CreateOnlinePayResult(result);
            return onlinePayResult;
        }
        /// <summary>
        /// 刷码查询支付结果
        /// </summary>
        /// <param name="payInfo"></param>
        /// <param name="result"></param>
        /// <param name="tryCount"></param>
        public async Task HandleOnlinePayResult(PosConsumptionPayInfo payInfo, OnlinePayResult result, int tryCount)
        {
            //处理支付结果
            if (ConsumptionUtil.IsStopCurrentThreadSign) return;
            // This is skipped when ConsumptionUtil.IsStopCurrentThreadSign is set. Otherwise the
            // pay info, the result, result.Pay and tryCount all go to UpdateOnlinePayResult.
            Repository.UpdateOnlinePayResult(payInfo, result, result.Pay, tryCount);

        }
        /// <summary>
        /// 弹出输入框
        /// </summary>
        /// <returns></returns>
        private async Task OpenInputBox()
        {
            if (ConsumptionUtil.IsStopCurrentThreadSign) return;
            // The ScanCodePayment dialog is requested with an empty field list and IsWaitResult
            // set to true. Nothing is shown when the stop sign is set.
            var res = await Repository.ShowDialog(new BoDialogBoxRequest()
            {
                DiaolgType = (int)BoDialogBoxType.ScanCodePayment,
                Data = new List<BoDialogDisplayControlFieldInfo>()
                {

                },
                IsWaitResult = true
            });
        }

        #endregion
    }
}
