/*
 * Records an on-account (credit) payment against a consumption. It builds a payment capped at the
 * outstanding obligation and asks the credit service to charge the named creditor. If that call
 * fails with anything other than a MessageException, the outcome is unknown, so it polls the
 * credit query endpoint by trade number. A failed or unresolved outcome is stored as a failed
 * payment and the order is recalculated. A success stores the creditor's before and after balances
 * as JSON extra data, keeps the credit serial number, saves trade data and writes an operation
 * log, all through the passed-in SqlSugarClient.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using SqlSugar;
using System;
using System.Linq;
using System.Threading.Tasks;
using static DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessHelp;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Services.MemberCard;
using Flurl;
using Azure;
using DALLALIN.RMS.Business.Models;
using System.Diagnostics.Metrics;
using System.Linq.Expressions;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        #region 普通挂账

        private async Task AccountPay(ConsumptionLogic logic, CreditPayParamVModel param, SqlSugarClient db)
        {
            var pay = await CreatePaymentInfo(param, logic.Consumption, param);

            pay.PaidPromoAmount = decimal.Zero;
            // The charge is the smaller of what is still owed and what was requested, e.g. 80 owed
            // and 100 requested gives 80; credit never yields change.
            pay.TotalPaidAmount = pay.PaidAmount = pay.PaidIncomeAmount = Math.Min(logic.TotalObligationAmount, param.Amount);
            pay.ChangeAmount = decimal.Zero;
            pay.CreditorName = param.CreditorName;
            pay.CreditorPhone = param.CreditorPhone;
            pay.CreditorId = param.CreditorId;
            pay.Remark = param.Remark;
            var creditApi = new CreditApi();
            string? errMsg = null;
            CustomerCreditResponseModel? creditRes = null;
            // Set when the credit call returned or was explicitly rejected; either way the outcome
            // is known and no status query is needed.
            bool isNeedSendRequest = false;
            try
            {
                var para = new CustomerCreditParaModel()
                {
                    BusinessDate = DataCache.Instance.CurrentBusinessDate,
                    TradeNo = pay.PayNo,
                    ConsumptionId = logic.Consumption.Id,
                    ConsumptionNumber = logic.Consumption.SerialNumber,
                    CreditAmount = pay.PaidAmount,
                    CreditCustomerId = pay.CreditorId,
                    HandoverId = await HandoverService.GetCurrentHandoverIdAsync(),
                    Remark = param.Remark,
                    TerminalId = ServiceContext.Current.RequestTerminal.DeviceId,
                    TerminalType = ServiceContext.Current.RequestTerminal.TerminalType
                };
                creditRes = await creditApi.CustomerCreditAsync(para);
                isNeedSendRequest = true;
            }
            catch (Exception e)
            {
                LogUtil.Error("挂账支付失败！", e);
                // Only a MessageException counts as a definite rejection; any other exception,
                // such as a transport failure, leaves the charge state unknown.
                if (e is MessageException messageException)
                {
                    errMsg = messageException.Message;
                    isNeedSendRequest = true;
                }
            }
            // Entered only when the charge threw a non-message exception, so the query below
            // resolves whether the credit was actually booked under this PayNo.
            if (!isNeedSendRequest && creditRes == null && string.IsNullOrWhiteSpace(errMsg))
            {
                var tryCount = 0;
                while (true)
                {
                    try
                    {
                        creditRes = await creditApi.CustomerCreditQueryAsync(new CreditQueryParaModel()
                        {
                            TradeNo = pay.PayNo,
                            TransactionType = CreditTransactionType.AddCredit
                        });
                        // An empty message marks success, because the failure check below uses
                        // IsNullOrWhiteSpace.
                        errMsg = string.Empty;
                        break;
                    }
                    catch (Exception ex)
                    {

                        errMsg = ex.Message;
                        // A message-level error from the query is a definite answer, so polling
                        // stops and the payment is stored as failed with that message.
                        if (ex is MessageException)
                        {
                            break;
                        }
                        tryCount++;
                        // Gives up after 11 failed queries about 300 ms apart, leaving the last
                        // exception text in errMsg so the payment is stored as failed.
                        if (tryCount > 10)
                        {
                            LogUtil.Error("会员卡支付失败！", ex);
                            break;
                        }
                        await Task.Delay(300);
                        continue;
                    }

                }

            }
            pay.PayFailMsg = errMsg;
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                pay.PayStatus = (int)PayDetailStatus.PayFail;
                // Keeps an Id already set on the payment and generates one only when none was
                // assigned.
                if (pay.Id == default)
                {
                    pay.Id = SnowFlakeUtil.GetId();
                }
                await db.Insertable(pay).ExecuteCommandAsync();
                // Recalculates the order so it reflects the failed payment row just inserted.
                await UpdateOrderByConsumptionAsync(logic, _orderLogic, db);
                return;
            }
            var payBizExtra = new PayBizExtraVModel();
            payBizExtra.CreditTradeExtraInfo ??= new();
            // The success path uses creditRes from either the direct charge or the status query,
            // with the customer's balances before and after the credit.
            payBizExtra.CreditTradeExtraInfo!.Add(new CreditExtraVModel()
            {
                CustomerName = creditRes!.CreditCustomerInfo.Name,
                CustomerPhone = creditRes.CreditCustomerInfo.Phone,
                CustomerType = creditRes.CreditCustomerInfo.Type,
                Remark = creditRes.Remark,
                AfterPendingRepaymentAmount = creditRes.CreditCustomerInfo.PendingRepaymentAmount,
                AftertCreditLimitAmount = creditRes.CreditCustomerInfo.CreditLimitAmount,
                AfterRemainAmount = creditRes.CreditCustomerInfo.RemainAmount,
                Amount = pay.PaidAmount,
                CreditLimitAmount = creditRes.BeforeCreditLimitAmount,
                PendingRepaymentAmount = creditRes.BeforePendingRepaymentAmount,
                RemainAmount = creditRes.BeforeRemainAmount,

                VoucherNo = creditRes.SerialNumber,
                TradeNo = pay.PayNo,
                SuccessTime = creditRes.TransactionTime,
                BizType = 1,
            });
            pay.BusinessExtra = JsonConvert.SerializeObject(payBizExtra);
            // Stores the credit service's serial number so this payment can be matched to its
            // credit voucher.
            pay.ThirdTradeNo = creditRes.SerialNumber;
            await SaveTradeExtraDataAsync(logic, pay, db);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.CreditAmount, logic, $"{pay.PaymentSubName}：￥{pay.PaidAmount}");
        }

        #endregion
    }
}
