/*
 * Applies an online payment result to a consumption payment record. The result status, which may
 * first be remapped, decides whether the record is marked failed, waiting or paid. Each branch
 * saves the changed columns through CommonBusiness and then sends an event message, and the caller
 * can pass a higher tryCount on each retry.
 */
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using SqlSugar;


namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {

        public async Task HandleAsyncReceivePaidOrderOnline(OnlinePayResult result, PosConsumptionPayInfo payInfo, int tryCount = 0)
        {
            var status = result.Status;
            var paymentType = DataCache.Instance.GetPaymentTypById(payInfo.PaymentPatternId);
            if (status == OnlinePayResultStatus.NotPaid)
            {
                // While tryCount is 0 through 3, a not-paid result whose error message contains
                // this text is treated as still waiting; from tryCount 4 on it is recorded as a
                // failure.
                if (result.ErrMsg.Contains("订单不存在") && tryCount < 4)
                {
                    status = OnlinePayResultStatus.WaitingPayment;
                }
            }
            CommonBusiness commBus = new();
            // Statuses not listed here leave the record unchanged and send no event.
            switch (status)
            {
                case OnlinePayResultStatus.NotPaid:
                case OnlinePayResultStatus.PaidFail:
                    payInfo.PayStatus = ConsumptionPayStatus.PaidFail;
                    payInfo.PayFailMsg = result.ErrMsg;
                    payInfo.ThirdTradeNo = result?.TransactionId ?? string.Empty;
                    commBus.Update(payInfo, ["PayStatus,PayFailMsg,ThirdTradeNo"]);
                    await SendEventMessageAsync();
                    return;
                case OnlinePayResultStatus.QueryPayingResultFail:
                case OnlinePayResultStatus.WaitingPayment:
                    // Only this branch catches exceptions, logging them instead of rethrowing;
                    // errors from updates or events in the other branches reach the caller.
                    try
                    {
                        payInfo.PayStatus = ConsumptionPayStatus.WaitingResult;
                        payInfo.PayFailMsg = result.ErrMsg;
                        commBus.Update(payInfo, ["PayStatus,PayFailMsg"]);
                        await SendEventMessageAsync();
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("处理接收扫码支付的微信或支付宝付款数据出错", ex);
                    }
                    return;
                case OnlinePayResultStatus.Paid:
                    LogUtil.Info($"消费支付标识：{payInfo.PayNo}；线上结果：成功；付款金额：{payInfo.PaidAmount}");
                    // The record is re-read so that a result for a payment already closed, done or
                    // paid is ignored, keeping its stored status and success time.
                    var paidPayInfo = await commBus.GetByIdAsync<PosConsumptionPayInfo>(payInfo.Id);
                    if (paidPayInfo.PayStatus == ConsumptionPayStatus.Closed || paidPayInfo.PayStatus == ConsumptionPayStatus.Done
                        || paidPayInfo.PayStatus == ConsumptionPayStatus.Paid)
                    {
                        return;
                    }
                    payInfo.PayStatus = ConsumptionPayStatus.Paid;
                    payInfo.SuccessTime = RMSDateTime.Now;
                    payInfo.PayFailMsg = string.Empty;
                    payInfo.ThirdTradeNo = result?.TransactionId ?? string.Empty;
                    commBus.Update(payInfo, ["PayStatus,ThirdTradeNo,PayFailMsg,SuccessTime"]);
                    await SendEventMessageAsync();
                    return;
            }
        }
    }
}
