/*
 * Routes a partial refund of one recorded payment to a handler chosen by that payment's pattern
 * type. It also holds two per-channel refund routines and a wrapper that recalculates amounts.
 * Each channel routine loads the pay row by Id through the given SqlSugar client and builds a
 * refund record with RMSPayOnlineRefundAmountStep. It then inserts that record and updates the
 * logic's in-memory pay with the same Id: refund count, remaining paid amount, cumulative refund,
 * status and last refund time. An operation log is then written through the same client.
 */
using Flurl.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Services.BarcodePay;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        
        async Task ExecuteRefund(RefundPayAmountParam param)
        {
            // The lookup uses the pays already loaded in the order logic, not the database, and
            // the pay's pattern type picks the handler.
            var payVModel = _orderLogic.Pays.FirstOrDefault(x => x.Pay.Id == param.PayId);
            if (payVModel == null)
            {
                throw new MessageException("退款的支付方式不存在");
            }

            switch (payVModel.Pay.PaymentPatternType)
            {
                case PaymentPatternType.BarcodePay:
                    await RefundBarcodePayAmount(param);
                    break;
                case PaymentPatternType.QrCodeOrderPay:
                    await RefundQrCodeOrderPayAmount(param);
                    break;
                case PaymentPatternType.LakalaPay:
                    await RefundLakalaPayAmount(param);
                    break;
                case PaymentPatternType.HuifuPay:
                    await RefundHuifuPayAmount(param);
                    break;
                case PaymentPatternType.FuyouPay:
                    await RefundFuyouPayAmount(param);
                    break;
                case PaymentPatternType.ItemQrCodePay:
                    await RefundItemQrCodePayAmount(param);
                    break;
                case PaymentPatternType.MemberPay:
                    await RefundMemberPayAmount(param);
                    break;
                case PaymentPatternType.OtherPay:
                    await RefundOtherPayAmount(param);
                    break;
                default:
                    // Pattern types not listed above reject partial refunds with a message naming
                    // the payment.
                    throw new MessageException($"支付方式【{payVModel.Pay.PaymentName}】不支持部分退款");
            }
        }

        async Task<(PosConsumptionPayRefundInfo, PosConsumptionPayInfo)> RefundLkl(SqlSugarClient db, RefundPayAmountParam param, ConsumptionLogic logic)
        {
            // InSingleAsync fetches by primary key, and the refund stops on a missing row or one
            // whose pay did not succeed.
            var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException($"需要退款的支付不存在！");
            }
            // The refund cannot exceed the amount still paid: with 30 paid, a refund of 40 throws
            // and a refund of 30 passes.
            if (param.RefundAmount > pay.PaidAmount)
            {
                throw new MessageException($"可退款金额不够本次退款，可退金额[{pay.PaidAmount}],本次退款[{param.RefundAmount}]");
            }

            var refundInfo = await RMSPayOnlineRefundAmountStep(pay, logic.Consumption, param);
            // The status starts as Refunding and is switched to Success just before the insert, so
            // the stored row carries Success.
            refundInfo.RefundStatus = (int)PosConsumptionPayRefundStatus.Refunding;
            refundInfo.RefundAmount = param.RefundAmount;
            // This account check runs after the refund step, and a throw here skips the record
            // insert, the pay update and the log.
            if (BarcodePayService.GetByPayAccount((OnlinePaymentAccountType)pay.PaymentAccountType, pay.PayAccount, pay.PayAccountMd5) == null)
            {
                throw new MessageException($"无法找到需要退款的支付账号");
            }

            var payInfo = logic.Pays.FirstOrDefault(x => x.Pay.Id == pay.Id).Pay;

            payInfo.RefundTimes += 1;
            // Example: paid 50, refund 20 leaves 30 and PartialRefunded; a later refund of 30
            // leaves 0 and Refunded.
            payInfo.PaidAmount -= refundInfo.RefundAmount;

            // Zero or a negative remainder counts as fully refunded.
            if (payInfo.PaidAmount <= 0)
            {
                payInfo.PayStatus = PayStatus.Refunded;
            }
            else
            {
                payInfo.PayStatus = PayStatus.PartialRefunded;
            }
            payInfo.RefundAmount += refundInfo.RefundAmount;
            payInfo.LastRefundTime = RMSDateTime.Now;

            refundInfo.RefundStatus = (int)PosConsumptionPayRefundStatus.Success;
            // TradeTime uses DateTime.Now, while the pay's LastRefundTime uses RMSDateTime.Now.
            refundInfo.TradeTime = DateTime.Now;
            await db.Insertable(refundInfo).ExecuteCommandAsync();
            await SaveOrderOperationLogByConsumption(db, LogOperationType.消费退款, logic, $"扫码支付退款：￥{refundInfo.RefundAmount}，支付商编:{pay.PayAccount},交易号:{pay.ThirdTradeNo}");
            // Returns the refund record and the pay row loaded at the start; the updated figures
            // are on the logic's matching pay.
            return (refundInfo, pay);
        }

        async Task RefundHuifu(SqlSugarClient db, RefundPayAmountParam param, ConsumptionLogic logic)
        {
            var pay = await db.Queryable<PosConsumptionPayInfo>().InSingleAsync(param.PayId);
            if (pay == null || !pay.IsSuccessPay)
            {
                throw new MessageException($"需要退款的支付不存在！");
            }

            // No check against the remaining paid amount is made here, and RefundAmount is used as
            // RMSPayOnlineRefundAmountStep leaves it, not assigned from param.
            var refundInfo = await RMSPayOnlineRefundAmountStep(pay, logic.Consumption, param);
            refundInfo.RefundStatus = (int)PosConsumptionPayRefundStatus.Success;
            // ??= keeps CreatedName non-null for the insert.
            refundInfo.CreatedName ??= "";
            await db.Insertable(refundInfo).ExecuteCommandAsync();
            var payInfo = logic.Pays.FirstOrDefault(x => x.Pay.Id == pay.Id).Pay;

            payInfo.RefundTimes += 1;
            payInfo.PaidAmount -= refundInfo.RefundAmount;

            if (payInfo.PaidAmount <= 0)
            {
                payInfo.PayStatus = PayStatus.Refunded;
            }
            else
            {
                payInfo.PayStatus = PayStatus.PartialRefunded;
            }
            payInfo.RefundAmount += refundInfo.RefundAmount;
            payInfo.LastRefundTime = RMSDateTime.Now;

            // Recomputes the order amounts from the changed pay; the four false flags are passed
            // as this routine's chosen options.
            logic.CalcConsumptionAmount(false, false, false, false);

            await SaveOrderOperationLogByConsumption(db, LogOperationType.消费退款, logic, $"{payInfo.PaymentName} ￥{refundInfo.RefundAmount}");
        }

        async Task ExecuteAmountLogic(List<string> groupUniKeys)
        {
            // Runs the overload that takes a callback with the logic and client; the callback
            // recalculates amounts, then splits dish amounts across pays for the given group keys,
            // and returns a completed task because its work is synchronous.
            await ExecuteAmountLogic((logic, db) =>
            {
                logic.CalcConsumptionAmount(false);
                logic.SplitDishAmountByPay(groupUniKeys);
                return TaskHelper.CompletedTask;
            });
        }
    }
}
