/*
 * Reverses a credit (charge-to-account) payment and releases a consumption's coupons through
 * remote APIs. When a direct call fails with an exception other than MessageException, the code
 * falls back to polling for the result. RevokePayAsync loads the pay row and builds a refund
 * record. It then reverses the credit, or queries the reverse by refund trade number if that call
 * fails, and updates the matching pay held in logic. Finally it inserts the refund record and an
 * operation log. SafeReleaseCoupon sends a release by request number and, if the outcome is
 * unknown, queries that request until it answers or the retries run out.
 */
using Flurl.Util;
using Microsoft.Win32;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;
using static DataCache;
using static DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic;
using EntintyEnum = DALLALIN.RMS.Models.Enums;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 安全核销退单券
        /// </summary>
        /// <param name="consumption"></param>
        /// <returns></returns>
        private static async Task<bool> SafeReleaseCoupon(ConsumptionData consumption)
        {
            CouponApi couponApi = new CouponApi();

            bool result = false;
            // One request number serves both the release call and every later status query, so the
            // query looks up this exact request.
            string requestNo = SnowFlakeUtil.GetIdStr();
            LogUtil.Info($"退券请求流水号:{requestNo}");

            try
            {
                // Sends an empty Coupons list with every coupon trade number in ReleaseTradeNos.
                // TradeNo is the first of them, or null when there are none.
                await couponApi.CouponOccupy(new CouponOccupyParamModel
                {
                    BusinessDate = DataCache.Instance.CurrentBusinessDate,
                    Coupons = new List<ConsumeCoupon>(),
                    MemberId = consumption.MemberId,
                    TradeNo = consumption.BizExtraVm.CouponTradeNos.FirstOrDefault(),
                    ReleaseTradeNos = consumption.BizExtraVm.CouponTradeNos,
                    RequestNo = requestNo
                });
                result = true;
            }
            catch (Exception e)
            {
                // Business errors are rethrown to the caller and are not retried.
                if (e is MessageException) { throw; }
                LogUtil.Error("退票券错误！", e);
            }

            int retryCount = 0;
            // Runs only when the release call threw a non-business exception, so its outcome is
            // unknown.
            while (!result)
            {
                try
                {
                    var queryOccupyResult = await couponApi.QueryCouponOccupy(requestNo);
                    // Release counts as done only when no coupons are still reported for the
                    // request. If any remain, the loop still exits and the method returns false.
                    if (queryOccupyResult.Coupons.IsNullOrEmpty())
                    {
                        result = true;
                    }
                    break;
                }
                catch (Exception e)
                {
                    LogUtil.Error("查询票券状态错错误", e);
                    ++retryCount;
                    // The first failure sets retryCount to 1, and the eleventh makes it 11 and
                    // stops. That gives at most 11 queries with ten 300 ms pauses between them.
                    if (retryCount > 10)
                    {
                        break;
                    }
                    await Task.Delay(300);
                }
            }
            return result;
        }

        /// <summary>
        /// 撤销挂账支付
        /// </summary>
        ///<returns>错误信息</returns>
        public static async Task<string> RevokePayAsync(SqlSugarClient db, RefundPayAmountParam param, ConsumptionLogic logic)
        {
            string errMsg = string.Empty;
            // Looks up the pay by its primary key PayId.
            var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
            if (pay == null || pay.IsSuccessPay == false)
            {
                throw new MessageException("需要退款的支付不存在！");
            }
            var refundTask = ReCalculateForRefundPay(pay, logic.Consumption, param);
            var refundInfo = await refundTask;
            refundInfo.RefundStatus = 1;//退款中
            CreditApi CreditApi = new CreditApi();
            CustomerCreditResponseModel model = null;
            var isSuccessCreditRevoke = false;
            try
            {
                // CreditTradeNo points at the original charge (PayNo), while TradeNo is the
                // refund's own number that the fallback query uses.
                model = await CreditApi.CustomerCreditReverseAsync(new CreditReverseParaModel
                {
                    BusinessDate = DataCache.Instance.CurrentBusinessDate,
                    ConsumptionId = refundInfo.ConsumptionId,
                    CreditCustomerId = pay.CreditorId,
                    HandoverId = await HandoverService.GetCurrentHandoverIdAsync(),
                    Remark = string.Empty,
                    TradeNo = refundInfo.RefundTradeNo,
                    CreditTradeNo = pay.PayNo,
                    ReverseAmount = refundInfo.RefundAmount
                });
                isSuccessCreditRevoke = true;
            }
            catch (Exception e)
            {
                LogUtil.Error("撤销挂账支付失败！", e);
                // A business rejection counts as a settled answer: its message is kept, no query
                // follows, and model stays null, so the refund is recorded as failed.
                if (e is MessageException mexc)
                {
                    errMsg = mexc.Message;
                    isSuccessCreditRevoke = true;
                }
            }

            // Queries only when the reverse neither returned nor gave a business error.
            if (!isSuccessCreditRevoke && model == null && string.IsNullOrWhiteSpace(errMsg))
            {
                int execCount = 0;
                while (true)
                {
                    try
                    {
                        model = await CreditApi.CustomerCreditQueryAsync(new CreditQueryParaModel
                        {
                            TradeNo = refundInfo.RefundTradeNo,
                            TransactionType = CreditTransactionType.Revoke
                        });
                        // Clears the message left by earlier failed attempts, so a successful
                        // query returns an empty string.
                        errMsg = string.Empty;
                        break;
                    }
                    catch (Exception e)
                    {
                        // The last error is kept as the failure message if the retries run out.
                        errMsg = e.Message;
                        if (e is MessageException)
                        {
                            break;
                        }
                        // Same limit as the coupon loop: at most 11 queries about 300 ms apart.
                        if (++execCount > 10)
                        {
                            LogUtil.Error("撤销挂账支付失败！", e);
                            break;
                        }
                        await Task.Delay(300);
                    }
                }
            }

            // A non-null model means either the reverse or the follow-up query returned a result.
            if (model != null)
            {
                // Assumes logic.Pays holds an entry with this PayId; the changes below modify that
                // in-memory pay.
                var newPay = logic.Pays.FirstOrDefault(a => a.Pay.PayId == pay.PayId).Pay;
                newPay.RefundTimes += 1;
                newPay.PaidAmount -= refundInfo.RefundAmount;
                // Example: PaidAmount 100 with a refund of 30 leaves 70, which is PartRefunded; a
                // refund of 100 leaves 0, which is Refund.
                if (newPay.PaidAmount <= 0)
                {
                    newPay.PayStatus = PayStatus.Refund;
                }
                else
                {
                    newPay.PayStatus = PayStatus.PartRefunded;
                }

                #region 扩展信息
                var payext = newPay.BizExtraInfo;

                payext.CreditTradeExtraInfo ??= new List<CreditExtraVModel>();
                // Before* fields come from the model's pre-reverse figures, and After* fields come
                // from the customer info returned after the reverse.
                payext.CreditTradeExtraInfo.Add(new CreditExtraVModel
                {
                    CustomerName = model.CreditCustomerInfo.Name,
                    CustomerPhone = model.CreditCustomerInfo.Phone,
                    CustomerType = model.CreditCustomerInfo.Type,
                    Remark = model.Remark,
                    AfterPendingRepaymentAmount = model.CreditCustomerInfo.PendingRepaymentAmount,
                    AftertCreditLimitAmount = model.CreditCustomerInfo.CreditLimitAmount,
                    AfterRemainAmount = model.CreditCustomerInfo.RemainAmount,
                    Amount = refundInfo.RefundAmount,
                    CreditLimitAmount = model.BeforeCreditLimitAmount,
                    PendingRepaymentAmount = model.BeforePendingRepaymentAmount,
                    RemainAmount = model.BeforeRemainAmount,
                    VoucherNo = model.SerialNumber,
                    RefundNo = refundInfo.RefundTradeNo,
                    SuccessTime = model.TransactionTime,
                    BizType = 2
                });
                // Writes the extended info back onto the pay.
                newPay.RefreshBizExtra(payext);
                #endregion

                // RefundAmount accumulates across refunds, while the gift and principal amounts
                // are overwritten with this refund's values.
                newPay.RefundAmount += refundInfo.RefundAmount;
                newPay.RefundGiftAmount = refundInfo.RefundGiftAmount;
                newPay.RefundPrincipalAmount = refundInfo.RefundPrincipalAmount;
                newPay.LastRefundTime = RMSDateTime.Now;//最后退款时间

                refundInfo.RefundStatus = 3;//退款成功
                refundInfo.TradeTime = DateTime.Now;
            }
            else
            {
                refundInfo.RefundStatus = 2;//退款失败
                refundInfo.FailMsg = errMsg;
            }
            // The refund record is inserted whether the reverse succeeded or failed; this method
            // saves nothing else of the pay.
            await db.Insertable(refundInfo).ExecuteCommandAsync();

            // 添加操作日志
            await SaveOrderOperationLogByConsumption(db, LogOperationType.PayCancel, logic, $"挂账退款：￥{refundInfo.RefundAmount}，结果:{(model == null ? "失败:" + errMsg : "成功")}");
            // Empty when the reverse went through; otherwise the business or last query error.
            return errMsg;
        }

    }
}
