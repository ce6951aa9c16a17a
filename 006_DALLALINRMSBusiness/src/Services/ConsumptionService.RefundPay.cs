/*
 * Records refunds against a consumption's successful payments through three paths: direct
 * bookkeeping, deposit revocation and member-card revocation. Each path loads the payment by id
 * and builds a refund record with GenerateRefundData. When a refund succeeds, the path adjusts the
 * matching payment held in logic.Pays, then inserts the refund record and an order operation log.
 * The deposit and card paths call a remote revoke API. If that call throws a non-message
 * exception, they poll a query API to learn the outcome.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
      
        #region 退单

        /// <summary>
        /// Books a refund without calling any remote service. The refund record is stored with
        /// status 3 straight away, and the consumption totals are recalculated after the payment is
        /// adjusted.
        /// </summary>
        public async Task FullRefundPayAsync(SqlSugarClient db, RefundPayAmountParam param, ConsumptionLogic logic)
        {
            var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
            // A payment that is missing or was not successful is rejected before any record is
            // written.
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException("需要退款的支付不存在！");
            }
            var refundData = await GenerateRefundData(pay, logic.Consumption, param);
            refundData.RefundStatus = 3;
            await db.Insertable(refundData).ExecuteCommandAsync();

            // The adjustment goes to the payment object held in logic.Pays, so
            // CalcConsumptionAmount below works from the reduced amount.
            var payData = logic.Pays.FirstOrDefault(m => m.Pay.Id == pay.Id).Pay;
            payData.RefundTimes += 1;
            payData.PaidAmount -= refundData.RefundAmount;
            // Example: paid 100 and refunded 30 leaves 70, which marks a partial refund. Refunding
            // the remaining 70 leaves 0, which marks a full refund. RefundAmount accumulates
            // across refunds.
            if (payData.PaidAmount <= 0)
            {
                payData.PayStatus = PayStatus.全额退款;
            }
            else
            {
                payData.PayStatus = PayStatus.部分退款;
            }
            payData.RefundAmount += refundData.RefundAmount;
            payData.LastRefundTime = RMSDateTime.Now;

            logic.CalcConsumptionAmount(false, false, false, false);

            await SaveOrderOperationLogByConsumption(db, LogOperationType.线上支付金额退款, logic, $"{payData.PaymentName} ￥{refundData.RefundAmount}");
        }

        /// <summary>
        /// Runs the deposit refund inside ExecuteAmountLogic. The returned error text is captured
        /// and thrown as a MessageException only after the callback finishes. A blank text means no
        /// exception.
        /// </summary>
        public async Task DepositRefundPayAsync(RefundPayAmountParam param)
        {
            string errMsg = string.Empty;
            await ExecuteAmountLogic(async (logic, db) =>
            {
                errMsg = await DepositRefundPayAsync(db, param, logic);
            });
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new MessageException("订金退款失败:" + errMsg);
            }
        }

        /// <summary>
        /// Returns an error text that is empty whenever a revoke result was obtained. A
        /// MessageException is thrown here only for missing payment or deposit data.
        /// </summary>
        public async Task<string> DepositRefundPayAsync(SqlSugarClient db, RefundPayAmountParam param, ConsumptionLogic logic)
        {
            string errMsg = string.Empty;
            var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException("需要退款的支付不存在！");
            }
            var refundData = await GenerateRefundData(pay, logic.Consumption, param);
            refundData.RefundStatus = 1;//时间上订金退款需要分为第三方退款和系统统计退款两块，退款失败的时候不记账，因此可以保证正常数据一致
            // The deposit is found by comparing its DepositId with the payment's CouponId.
            var depositData = logic.ConsumptionDeposits.FirstOrDefault(m => m.DepositId == pay.CouponId);
            if(depositData == null)
            {
                throw new MessageException("订金使用数据不存在！");
            }

            var api = new DepositApi();
            DepositOrderResponseModel depositResult = null;
            var executeSuccess = false;
            try
            {
                var revokeParam = new RevokeDepositPayParamModel();
                revokeParam.ConsumptionId = logic.Consumption.Id;
                revokeParam.ConsumptionSerialNumber = logic.Consumption.SerialNumber;
                revokeParam.DepositOrderId = depositData.DepositId;
                revokeParam.DepositSerial = depositData.DepositSerial;
                // The refund trade number is sent with the revoke request, and the same number is
                // used later to query the revoke's outcome.
                revokeParam.TradeNo = refundData.RefundTradeNo;
                revokeParam.RevokeAmount = refundData.RefundAmount;
                revokeParam.BusinessDate = DataCache.Instance.CurrentBusinessDate;
                revokeParam.HandoverId = await HandoverService.GetCurrentHandoverIdAsync();
                depositResult = await api.RevokeDepositPay(revokeParam);
                executeSuccess = true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("订金退款失败！", ex);
                // A MessageException counts as a definite answer from the service. Its text
                // becomes the error, and executeSuccess is set so no status query follows.
                if(ex is MessageException)
                {
                    errMsg = ex.Message;
                    executeSuccess = true;
                }
            }
            // This branch runs only when some other exception type was thrown, since in every
            // other case either a result or a message exists.
            if (!executeSuccess && depositResult == null && string.IsNullOrWhiteSpace(errMsg))
            {
                //尝试查询订金使用撤销情况
                int index = 0;
                while(true)
                {
                    try
                    {
                        depositResult = await api.QueryRevokeDepositPay(refundData.RefundTradeNo);
                        errMsg = string.Empty;
                        break;
                    }
                    catch(Exception ex)
                    {
                        errMsg = ex.Message;
                        if (ex is MessageException) break;
                        index++;
                        // Each failed query raises index by one, and the eleventh failure makes it
                        // 11 and stops the loop. That allows at most 11 queries and 10 waits of
                        // 300 ms. A MessageException stops the loop at once.
                        if (index > 10)
                        {
                            LogUtil.Error("撤销订金失败！", ex);
                            break;
                        }
                        await Task.Delay(300);
                    }
                }
            }

            // The deposit balance is overwritten with the service's RemainAmount, while PaidAmount
            // is reduced locally by the refund.
            if (depositResult != null)
            {
                depositData.BalanceAmount = depositResult.RemainAmount;
                depositData.PaidAmount -= refundData.RefundAmount;
                // StatusCode is reset to 0 only when the service reports IsBindConsumption as 0.
                if (depositResult.IsBindConsumption == 0)
                {
                    depositData.StatusCode = 0;
                }
                var payData = logic.Pays.FirstOrDefault(m => m.Pay.Id == pay.Id).Pay;

                payData.RefundTimes += 1;
                payData.PaidAmount -= refundData.RefundAmount;
                if (payData.PaidAmount <= 0)
                {
                    payData.PayStatus = PayStatus.全额退款;
                }
                else
                {
                    payData.PayStatus = PayStatus.部分退款;
                }
                payData.RefundAmount += refundData.RefundAmount;
                payData.LastRefundTime = RMSDateTime.Now;
                refundData.RefundStatus = 3;
                refundData.TradeTime = DateTime.Now;
            }
            else
            {
                // Without a result the payment is left unchanged. The refund record is still
                // stored, with status 2 and the last error text.
                refundData.RefundStatus = 2;
                refundData.FailMsg = errMsg;
            }
            
            // The refund record is inserted on success and on failure, and the operation log below
            // is written either way.
            await db.Insertable(refundData).ExecuteCommandAsync();

            await SaveOrderOperationLogByConsumption(db, LogOperationType.线上支付金额退款, logic, $"订金退款：￥{refundData.RefundAmount}");
            return errMsg;
        }

        /// <summary>
        /// Gift-card refunds go through the member-card refund path, with the same handling that
        /// turns an error text into an exception.
        /// </summary>
        public async Task GiftCardRefundPayAsync(RefundPayAmountParam param)
        {
            string errMsg = string.Empty;
            await ExecuteAmountLogic(async (logic, db) =>
            {
                errMsg = await MemberCardRefundPayAsync(db, param, logic);
            });
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new MessageException("礼品卡退款失败:" + errMsg);
            }
        }

        /// <summary>
        /// Unlike the deposit path, a revoke result counts as success only when its Status equals
        /// 1.
        /// </summary>
        public async Task<string> MemberCardRefundPayAsync(SqlSugarClient db, RefundPayAmountParam param, ConsumptionLogic logic)
        {
            var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException("需要退款的支付不存在！");
            }
            var refundData = await GenerateRefundData(pay, logic.Consumption, param);
            refundData.RefundStatus = 1;//时间上第三方退款和小程序记账会有一个时间差，需要保证数据一致性
            
            var api = new MemberApi();
            RevokeCardConsumeResponse memberCardResult = null;
            var executeSuccess = false;
            string errMsg = string.Empty;
            try
            {
                memberCardResult = await api.RevokeCardConsumeAsync(logic.Consumption.CustomerCardOuterId, refundData.RefundAmount, logic.Consumption.ShopId, logic.Consumption.SerialNumber, refundData.RefundTradeNo);
                executeSuccess = true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("会员卡退款失败！", ex);
                if(ex is MessageException)
                {
                    errMsg = ex.Message;
                    executeSuccess = true;
                }
            }
            
            // The recovery matches the deposit path: the query loop runs only after a non-message
            // exception and makes at most 11 attempts.
            if (!executeSuccess && memberCardResult == null && string.IsNullOrWhiteSpace(errMsg))
            {
                //尝试查询会员卡退款情况
                int index = 0;
                while(true)
                {
                    try
                    {
                        memberCardResult = await api.QueryRevokeCardConsumeAsync(refundData.RefundTradeNo);
                        errMsg = string.Empty;
                        break;
                    }
                    catch(Exception ex)
                    {
                        errMsg = ex.Message;
                        if (ex is MessageException) break;
                        index++;
                        if (index > 10)
                        {
                            LogUtil.Error("查询会员卡退款失败！", ex);
                            break;
                        }
                        await Task.Delay(300);
                    }
                }
            }

            // Any other outcome, including a result with a different Status, goes to the failure
            // branch.
            if (memberCardResult != null&&memberCardResult.Status==1)
            {
                var payData = logic.Pays.FirstOrDefault(m => m.Pay.Id == pay.Id).Pay;
                payData.RefundTimes += 1;
                payData.PaidAmount -= refundData.RefundAmount;
                if (payData.PaidAmount <= 0)
                {
                    payData.PayStatus = PayStatus.全额退款;
                }
                else
                {
                    payData.PayStatus = PayStatus.部分退款;
                }
                payData.RefundAmount += refundData.RefundAmount;
                payData.LastRefundTime = RMSDateTime.Now;

                //修改会员卡
                logic.Consumption.CustomerCardBalance = memberCardResult.CardBalanceForXml != "<?xml version=\"1.0\" encoding=\"GB2312\"?>" ? XmlParserHelper.GetCardBalanceInfoAmount(memberCardResult.CardBalanceForXml) : memberCardResult.RemainValue;
                logic.Consumption.CustomerCardBalanceCurrent = memberCardResult.CardBalanceForXml != "<?xml version=\"1.0\" encoding=\"GB2312\"?>" ? XmlParserHelper.GetCardBalanceInfoAmount(memberCardResult.CardBalanceForXml) : memberCardResult.RemainValue;
                refundData.RefundStatus = 3;
                // TradeTime is taken from the service's refund time, not from the local clock.
                refundData.TradeTime=Convert.ToDateTime(memberCardResult.RefundDateTime);
                // Only the two balance columns are written to the consumption row.
                await db.Updateable(logic.Consumption).UpdateColumns(it => new { it.CustomerCardBalance, it.CustomerCardBalanceCurrent }).ExecuteCommandAsync();
            }
            else
            {
                // The default message guarantees a non-empty error on failure, so the wrapper
                // throws whenever the card refund did not succeed.
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "会员卡退款未成功！";
                }
                refundData.RefundStatus = 2;
                refundData.FailMsg = errMsg;
            }
            await db.Insertable(refundData).ExecuteCommandAsync();
            
            await SaveOrderOperationLogByConsumption(db, LogOperationType.会员卡金额退款, logic, $"会员卡退款：￥{refundData.RefundAmount}");
            return errMsg;
        }
        #endregion
    }
}
