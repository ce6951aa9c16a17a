/*
 * Records payments and refunds that draw on a consumption's deposits, keeping the local deposit
 * rows in step with a remote deposit service. A deposit payment first moves the amount from
 * balance to paid on a deposit already linked, if one was chosen. It then calls the remote
 * use-deposit and, when that call fails without a message, polls the remote result by the
 * payment's trade number. Afterwards it either links a new deposit record or puts the local move
 * back, then stores the payment and an operation log. The two refund methods find the linked
 * deposit by id, record the outcome text in its extra data and save the whole consumption through
 * the caller's SqlSugarClient.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.Business.Apis;
using SqlSugar;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费服务处理类
    /// </summary>
    public partial class ConsumptionService
    {
        /// <summary>
        /// Rejects the payment up front when nothing is left to collect, so a zero or negative
        /// obligation never reaches the remote service.
        /// </summary>
        private async Task DoDepositOrderPayAsync(ConsumptionLogic logic, SqlSugarClient db, DepositOrderPayParamVModel param, PosConsumptionPaymentInfo payInfo)
        {
            if (logic.TotalObligationAmount <= 0)
                throw new MessageException("已完成所有收款，请确认结账");
            string errMsg = string.Empty;
            var orderService = new OrderBusiness(db);
            ConsumptionDepositData? deposit = null;
            // When ConsumptionDepositId is 0 or less, no local deposit changes before the call,
            // and a record is built from the remote response afterwards instead.
            if (param.ConsumptionDepositId > 0)
            {
                deposit = logic.ConsumptionDeposits.FirstOrDefault(m => m.Id == param.ConsumptionDepositId);
                if (deposit == null)
                {
                    throw new MessageException("订金数据不存在");
                }
                // Example: balance 100 and amount 120 throws; amount 80 leaves balance 20 and adds
                // 80 to paid.
                if (deposit.BalanceAmount < param.Amount)
                {
                    throw new MessageException($"订金余额不足{param.Amount}");
                }

                deposit.BalanceAmount -= param.Amount;
                deposit.PaidAmount += param.Amount;
                // Only the columns in ConsumptionDepositDataProps are written, so the deduction is
                // stored before the remote call is made.
                await orderService.UpdateAsync(ObjectCopyUtil.CopyFrom<ConsumptionDepositData, PosConsumptionDepositInfo>(deposit), ConsumptionLogic.ConsumptionDepositDataProps).ConfigureAwait(false);
            }

            // 请求三方
            DepositOrderResponseModel? responseModel = null;
            var depositApi = new DepositApi();
            bool isSuccess = false;
            try
            {
                var resp = await depositApi.UseDeposit(new UseDepositParamModel
                {
                    ConsumptionId = logic.Consumption.Id,
                    ConsumptionSerialNumber = logic.Consumption.SerialNumber,
                    TableNames = logic.Consumption.TableNames,
                    DepositOrderId = param.DepositOrderId,
                    DepositSerial = param.DepositSerial,
                    TradeNo = payInfo.PayNo,
                    ConsumptionAmount = param.Amount,
                    BusinessDate = DataCache.Instance.CurrentBusinessDate,
                    HandoverId = await HandoverService.GetCurrentHandoverIdAsync()
                });
                responseModel = resp;
                isSuccess = true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("使用订金错误", ex);
                // A MessageException is taken as a definite refusal: its text becomes the failure
                // reason and isSuccess skips the query loop, while responseModel stays null so the
                // payment is marked failed.
                if (ex is MessageException me)
                {
                    errMsg = me.Message;
                    isSuccess = true;
                }
            }

            // Only an exception without a message gets here, when the remote outcome is unknown,
            // so the result is looked up by the payment's PayNo.
            if (!isSuccess && responseModel == null && string.IsNullOrWhiteSpace(errMsg))
            {
                // Each failed query adds one to flagIndex and the loop stops once it passes 10:
                // eleven attempts with ten 300 ms waits between them, about three seconds, and
                // errMsg keeps the last message.
                int flagIndex = 0;
                while (true)
                {
                    try
                    {
                        responseModel = await depositApi.QueryUseDeposit(payInfo.PayNo);
                        errMsg = string.Empty;
                        break;
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        if (ex is MessageException)
                        {
                            // A MessageException from the query leaves the method with its
                            // original stack trace, so none of the steps below run.
                            ExceptionDispatchInfo.Capture(ex).Throw();
                        }
                        flagIndex++;
                        if (flagIndex > 10)
                        {
                            LogUtil.Error($"使用订金失败！", ex);
                            break;
                        }
                        await Task.Delay(300);
                    }
                }
            }

            if (responseModel != null)
            {
                // No deposit was chosen beforehand, so a local record is created from the remote
                // data with PaidAmount set to this payment's amount, saved, and added to the
                // logic's deposit list.
                if (deposit == null)
                {
                    var depositRecord = CreateConsumptionDepositInfo(logic, new CreateConsumptionDepositParamVModel
                    {
                        CustomerName = responseModel.CustomerName,
                        CustomerPhone = responseModel.CustomerPhone,
                        DepositOrderId = responseModel.BusinessId,
                        DepositType = responseModel.DepositType,
                        OperatorId = param.OperatorId,
                        OperatorName = param.OperatorName,
                        PaymentName = responseModel.PaymentName,
                        RemainAmount = responseModel.RemainAmount,
                        SerialNumber = responseModel.BusinessNumber,
                        TotalAmount = responseModel.TotalAmount,
                        DepositCreateTime = responseModel.DepositCreateTime,
                    });
                    depositRecord.PaidAmount = param.Amount;
                    await orderService.CreateAsync(depositRecord).ConfigureAwait(false);
                    deposit = ObjectCopyUtil.CopyFrom<PosConsumptionDepositInfo, ConsumptionDepositData>(depositRecord);
                    logic.AddConsumptionDeposit(deposit);
                }

                payInfo.SuccessTime = DateTime.Now;
                // The deposit's payment name is appended in brackets, for example "Deposit" and
                // "Cash" give "Deposit(Cash)".
                payInfo.PaymentName = $"{payInfo.PaymentName}({deposit.PaymentName})";
                payInfo.PayStatus = (int)PayStatusType.Success;
            }
            else
            {
                payInfo.PayStatus = (int)PayStatusType.Failed;
                payInfo.PayFailMsg = errMsg;
                // The balance moved before the call is put back when the payment fails.
                if (deposit != null)
                {
                    deposit.BalanceAmount += param.Amount;
                    deposit.PaidAmount -= param.Amount;
                    await orderService.UpdateAsync(ObjectCopyUtil.CopyFrom<ConsumptionDepositData, PosConsumptionDepositInfo>(deposit), ConsumptionLogic.ConsumptionDepositDataProps).ConfigureAwait(false);
                }
            }
            // Stays 0 when no deposit row is linked, which happens when a payment without a chosen
            // deposit fails.
            payInfo.ConsumptionDepositId = deposit?.Id ?? 0; ;

            // The payment row is inserted for both successful and failed attempts, and the log
            // below is written in both cases too.
            await InsertPaymentAsync(logic, payInfo, db);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.SaleConsumeDeposit, logic, $"订金消费：￥{payInfo.PaidAmount}", true);
        }

        /// <summary>
        /// 订金退款
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        private async Task DoDepositFullRefundAsync(ConsumptionLogic logic, SqlSugarClient db, DepositFullRefundParamVModel param)
        {
            // Full refund is allowed only for an untouched deposit: with origin 200 and balance
            // 150 it is rejected.
            var deposit = logic.ConsumptionDeposits.FirstOrDefault(m => m.Id == param.ConsumptionDepositId);
            if (deposit == null)
            {
                throw new MessageException("订金使用数据不存在！");
            }

            if (deposit.BalanceAmount != deposit.OriginAmount)
            {
                throw new MessageException("订单已部分使用，无法退款！");
            }

            // An empty ErrMsg means the refund succeeded, so the status changes to Refund;
            // otherwise only the error text is recorded and the status is left as it was.
            if (string.IsNullOrWhiteSpace(param.ErrMsg))
            {
                deposit.StatusCode = (int)ConsumptionDepositStatusCodeEnum.Refund;
                deposit.BizExtraVm.FullRefundError = "退款成功";
            }
            else
            {
                deposit.BizExtraVm.FullRefundError = param.ErrMsg;
            }
            // The edited BizExtraVm is passed to RefreshBizExtraVm before saving, so the outcome
            // text goes out with the consumption data.
            deposit.RefreshBizExtraVm(deposit.BizExtraVm);
            // The whole consumption is saved through SaveConsumptionDataAsync with _orderLogic,
            // rather than a single deposit row.
            await SaveConsumptionDataAsync(logic, _orderLogic, db);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.SaleDepositRepay, logic, $"订金退款：￥{deposit.OriginAmount}", true);
        }


        /// <summary>
        /// 订金退款
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        private async Task DoDepositFullRefundCompleteAsync(ConsumptionLogic logic, SqlSugarClient db, DepositFullRefundParamVModel param)
        {
            // Unlike the refund above, this skips the balance check and leaves the status code
            // unchanged, recording only the outcome text.
            var deposit = logic.ConsumptionDeposits.FirstOrDefault(m => m.Id == param.ConsumptionDepositId);
            if (deposit == null)
            {
                throw new MessageException("订金使用数据不存在！");
            }

            if (string.IsNullOrWhiteSpace(param.ErrMsg))
            {
                deposit.BizExtraVm.FullRefundError = "退款成功";
            }
            else
            {
                deposit.BizExtraVm.FullRefundError = param.ErrMsg;
            }
            deposit.RefreshBizExtraVm(deposit.BizExtraVm);
            await SaveConsumptionDataAsync(logic, _orderLogic, db);
            // The logged amount is the deposit's OriginAmount, not a remaining balance.
            await SaveOrderOperationLogByConsumption(db, LogOperationType.SaleDepositRepay, logic, $"订金消费：￥{deposit.OriginAmount}", true);
        }
    }
}
