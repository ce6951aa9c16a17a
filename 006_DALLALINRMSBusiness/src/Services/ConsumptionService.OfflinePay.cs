/*
 * Builds refund records for offline payments and runs several payment and order operations inside
 * the shared amount-logic unit. RevokeOfflinePay refunds a payment in full, while RefundOfflinePay
 * refunds part of it and, for recharge payments, splits the amount between principal and gift
 * balances. Both take the business date, current handover id and time from shared services, and
 * only return the record for the caller to persist. The Exec methods and SaveFeeInfos each pass a
 * callback to ExecuteAmountLogic, which supplies the order logic and database handle.
 * ExecCreditPayAsync validates its input inside that callback and throws only after the unit
 * finishes.
 */
using System.Text.RegularExpressions;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Business.Services.Handover;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 撤销线下支付，按支付金额全额生成退款信息
        /// </summary>
        /// <param name="param"></param>
        /// <param name="consumption"></param>
        /// <param name="pay"></param>
        /// <returns></returns>
        private async Task<PosConsumptionPayRefundInfo> RevokeOfflinePay(RevokePayParamVModel param, ConsumptionData consumption, PosConsumptionPayInfo pay)
        {
            // The full refund mirrors the payment: RefundAmount, RefundPrincipalAmount and
            // RefundGiftAmount copy PaidAmount, PrincipalPaidAmount and GiftPaidAmount. The status
            // is Success and the terminal and third-party fields are empty, since no external call
            // is made here. SnowFlakeUtil.GetId is called twice, once for Id and once inside the
            // "R"+ShopCode trade number.
            var refundModel = new PosConsumptionPayRefundInfo
            {
                AuthId = param.AuthId,
                AuthName = param.AuthName ?? "",
                BrandId = consumption.BrandId,
                BusinessDate = DataCache.Instance.CurrentBusinessDate, //获取营业日期
                HandoverId = await HandoverService.GetCurrentHandoverIdAsync(),//获取交接班信息
                ConsumptionSerialNumber = consumption.SerialNumber,
                CreatedBy = param.OperatorId,
                CreatedName = param.OperatorName,
                Id = SnowFlakeUtil.GetId(),
                OrgId = consumption.OrgId,
                PaymentName = pay.PaymentName,//支付方式名称
                PaymentSubName = pay.PaymentSubName, //支付子名称
                //优惠券信息
                CouponChargePrice = pay.CouponChargePrice,
                CouponChargeAmount = pay.CouponChargeAmount,
                CouponCostPrice = pay.CouponCostPrice,
                PaymentAccountType = pay.PaymentAccountType,
                CouponCostAmount = pay.CouponCostAmount,
                CouponCounts = pay.CouponCounts,
                CouponFaceAmount = pay.CouponFaceAmount,
                CouponId = pay.CouponId,
                CouponName = pay.CouponName,
                CouponNo = pay.CouponNo,
                CouponType = pay.CouponType,
                PaymentPatternId = pay.PaymentPatternId, //支付方式Id
                PaymentPatternType = pay.PaymentPatternType,//支付方式类型
                RefundAmount = pay.PaidAmount,//退款金额
                RefundPrincipalAmount = pay.PrincipalPaidAmount,
                ShopCode = consumption.ShopCode,
                ShopName = consumption.ShopName,
                TerminalId = 0,
                TerminalName = string.Empty,
                ThirdTradeNo = string.Empty,
                ConsumptionId = consumption.Id,
                CreatedOn = RMSDateTime.Now,
                StatusCode = 1,
                RefundGiftAmount = pay.GiftPaidAmount,
                FailMsg = string.Empty,
                PaymentId = pay.Id,
                RefundStatus = (int)TradeResultType.Success,
                RefundTradeNo = $"R{consumption.ShopCode}{SnowFlakeUtil.GetId()}",
                TradeTime = RMSDateTime.Now
            };
            // Nothing is saved here, so the caller must store the record.
            return refundModel;
        }

        /// <summary>
        /// Refunds param.RefundAmount out of one payment. Each path either throws a
        /// MessageException or returns the built record.
        /// </summary>
        private async Task<PosConsumptionPayRefundInfo?> RefundOfflinePay(RefundPayAmountParam param, ConsumptionData consumption, PosConsumptionPayInfo pay)
        {
            // An amount equal to PaidAmount passes, while anything larger stops the refund before
            // a record is built.
            if (pay.PaidAmount < param.RefundAmount) throw new MessageException($"支付方式【{pay.PaymentName}】剩余￥{pay.PaidAmount}元，不够本次退款￥{param.RefundAmount}元");

            // Principal and gift start at the full paid amounts. Only the recharge branch below
            // rescales them, so for other payment types they keep those full values even on a
            // partial refund.
            var refundModel = new PosConsumptionPayRefundInfo
            {
                AuthId = param.AuthId,
                AuthName = param.AuthName ?? "",
                BrandId = consumption.BrandId,
                BusinessDate = DataCache.Instance.CurrentBusinessDate, //获取营业日期
                HandoverId = await HandoverService.GetCurrentHandoverIdAsync(),//获取交接班信息
                ConsumptionSerialNumber = consumption.SerialNumber,
                CreatedBy = param.OperatorId,
                CreatedName = param.OperatorName,
                Id = SnowFlakeUtil.GetId(),
                OrgId = consumption.OrgId,
                PaymentName = pay.PaymentName,//支付方式名称
                PaymentSubName = pay.PaymentSubName, //支付子名称
                //优惠券信息
                CouponChargePrice = pay.CouponChargePrice,
                CouponChargeAmount = pay.CouponChargeAmount,
                CouponCostPrice = pay.CouponCostPrice,
                PaymentAccountType = pay.PaymentAccountType,
                CouponCostAmount = pay.CouponCostAmount,
                CouponCounts = pay.CouponCounts,
                CouponFaceAmount = pay.CouponFaceAmount,
                CouponId = pay.CouponId,
                CouponName = pay.CouponName,
                CouponNo = pay.CouponNo ?? string.Empty,
                CouponType = pay.CouponType,
                PaymentPatternId = pay.PaymentPatternId, //支付方式Id
                PaymentPatternType = pay.PaymentPatternType,//支付方式类型
                RefundAmount = param.RefundAmount,//退款金额
                RefundPrincipalAmount = pay.PrincipalPaidAmount,
                ShopCode = consumption.ShopCode,
                ShopName = consumption.ShopName,
                TerminalId = 0,
                TerminalName = string.Empty,
                ThirdTradeNo = string.Empty,
                ConsumptionId = consumption.Id,
                CreatedOn = RMSDateTime.Now,
                StatusCode = 1,
                RefundGiftAmount = pay.GiftPaidAmount,
                FailMsg = string.Empty,
                PaymentId = pay.Id,
                RefundStatus = (int)TradeResultType.Success,
                RefundTradeNo = $"R{consumption.ShopCode}{SnowFlakeUtil.GetId()}",
                TradeTime = RMSDateTime.Now
            };

            // The split applies only to recharge payments with a positive PaidAmount. That
            // condition also keeps the divisions below from dividing by zero.
            if (pay.PaymentPatternType == (short)PaymentPatternType.Recharge && pay.PaidAmount > 0M)
            {
                // On a full refund the stored split is copied as is, so no rounding is involved.
                if (param.RefundAmount == pay.PaidAmount)
                {
                    refundModel.RefundPrincipalAmount = pay.PrincipalPaidAmount;
                    refundModel.RefundGiftAmount = pay.GiftPaidAmount;
                }
                else
                {
                    // Each part is scaled by RefundAmount/PaidAmount and cut to two decimals by
                    // ToFixed(2). For example, with paid 3, principal 1, gift 2 and refund 1,
                    // principal becomes 1*1/3 to 2 places, 0.33. A zero principal leaves the
                    // initial value, which is then also zero.
                    if (pay.PrincipalPaidAmount > 0M) refundModel.RefundPrincipalAmount = (pay.PrincipalPaidAmount * param.RefundAmount / pay.PaidAmount).ToFixed(2);
                    // Gift is scaled the same way; with the numbers above it is 2*1/3 to 2 places.
                    // Because of the cut, the two parts may not add up to RefundAmount.
                    if (pay.GiftPaidAmount > 0M) refundModel.RefundGiftAmount = (pay.GiftPaidAmount * param.RefundAmount / pay.PaidAmount).ToFixed(2);
                    // When the parts miss the refund by rounding, the gap is closed on the gift
                    // side first.
                    if (refundModel.RefundPrincipalAmount + refundModel.RefundGiftAmount != param.RefundAmount)
                    {
                        // Gift takes whatever principal leaves, if the gift paid can cover it. For
                        // example, parts of 0.33 and 0.66 make gift 1 - 0.33 = 0.67. Otherwise
                        // gift is capped at GiftPaidAmount.
                        if (pay.GiftPaidAmount >= param.RefundAmount - refundModel.RefundPrincipalAmount) refundModel.RefundGiftAmount = param.RefundAmount - refundModel.RefundPrincipalAmount;
                        else refundModel.RefundGiftAmount = pay.GiftPaidAmount;
                    }
                    // If gift was capped, the rest of the gap is added to principal, so the two
                    // parts now sum to RefundAmount.
                    if (refundModel.RefundPrincipalAmount + refundModel.RefundGiftAmount != param.RefundAmount) refundModel.RefundPrincipalAmount = refundModel.RefundPrincipalAmount + (param.RefundAmount - refundModel.RefundPrincipalAmount - refundModel.RefundGiftAmount);
                    // After rebalancing, neither part may exceed what was actually paid from that
                    // balance, or the refund is rejected.
                    if (refundModel.RefundPrincipalAmount > pay.PrincipalPaidAmount) throw new MessageException("无法退款,退款金额大于支付本金");
                    // The same check for the gift part, with its own message.
                    if (refundModel.RefundGiftAmount > pay.GiftPaidAmount) throw new MessageException("无法退款,退款金额大于支付赠送金额");
                }
            }
            // The record is returned unsaved, as in RevokeOfflinePay.
            return refundModel;
        }

        /// <summary>
        /// 预存储结转前生成的数据和金额
        /// </summary>
        /// <param name="fee"></param>
        /// <returns></returns>
        public async Task SaveFeeInfos(OrderFeeData fee)
        {
            // The callback does nothing, so the whole effect is what ExecuteAmountLogic does
            // around it with the flag set to true.
            await ExecuteAmountLogic(async (orderLogic, db) =>
            {
                // Gives the async lambda something to await without doing any work.
                await Task.CompletedTask;
            }, true);
        }

        #region 内部方法
        /// <summary>
        /// 创建临时支付信息
        /// </summary>
        /// <param name="pay"></param>
        /// <param name="consumption"></param>
        /// <param name="paymentAccountType"></param>
        /// <returns></returns>
        private async Task<PosConsumptionPayInfo> CreateTempPaymentInfo(BiPaymentPatternInfo pay, ConsumptionData consumption, OnlinePaymentAccountType paymentAccountType)
        {
            // Passes ModelHelper the business date, current handover id, a new id and an
            // "F"+ShopCode trade number built from a second GetId call. The clock value is passed
            // in as well.
            return ModelHelper.CreateTempPaymentInfo(pay, consumption, paymentAccountType, DataCache.Instance.CurrentBusinessDate, await HandoverService.GetCurrentHandoverIdAsync(), SnowFlakeUtil.GetId(), $"F{consumption.ShopCode}{SnowFlakeUtil.GetId()}", RMSDateTime.Now);
        }
        #endregion

        /// <summary>
        /// 异步执行挂账支付
        /// </summary>
        /// <param name="pay">挂账支付对象，包含支付信息</param>
        /// <param name="param">挂账支付参数，包含授权ID、用户名、挂账人信息等支付相关信息</param>
        public async Task ExecCreditPayAsync(BiPaymentPatternInfo pay, CreditPayParamVModel param)
        {
            // The lambda captures errMsg, so a validation failure is recorded inside the unit
            // rather than thrown there. It is rethrown after ExecuteAmountLogic returns.
            string errMsg = string.Empty;

            // 执行业务逻辑单元，通过数据库执行挂账支付操作
            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Checks run in order and only the first failure is reported: a blank creditor
                // first, then the phone format.
                if (string.IsNullOrWhiteSpace(param.Creditor))
                {
                    errMsg = "挂账人还未输入挂账信息,请重新操作";
                }
                else if (!Regex.IsMatch(param.CreditorPhone, @"^1[0123456789]\d{9}$"))
                {
                    // The pattern accepts exactly 11 digits beginning with 1. Its second character
                    // class allows every digit, so any digit may follow the 1.
                    errMsg = "无效的手机号码";
                }
                else
                {
                    //挂账支付
                    await ConsumptionItemLogic.BalancePaymentAsync(logic, pay.PayId, true, param.Creditor, param.CreditorPhone, null, false, param.AuthId, param.AuthName, param.RequestDomain, false, default);
                }

            });

            // 如果挂账支付过程中出现错误，则抛出异常，中断操作
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                // Thrown only after the logic unit has finished, with the validation message after
                // a fixed prefix.
                throw new MessageException($"挂账支付失败:{errMsg}");
            }
        }

        /// <summary>
        /// 执行串单
        /// </summary>
        /// <param name="param">串单参数</param>
        public async Task ExecCrossItemAsync(CrossItemParamVModel param)
        {
            // The order type is read from _orderLogic before the logic unit starts, and only
            // dine-in orders may cross items.
            if (_orderLogic.Consumption.OrderProperty != OrderPropertyType.DineIn) throw new MessageException("订单类型不正确");

            await ExecuteAmountLogic(async (logic, db) =>
            {
                // The crossing itself is done by ConsumptionItemLogic using the unit's logic and
                // the caller's parameters.
                await ConsumptionItemLogic.CrossItemAsync(logic, param);
            });
        }

        /// <summary>
        /// 执行自定义支付
        /// </summary>
        /// <param name="pay">支付方式</param>
        /// <param name="param">自定义支付参数</param>
        public async Task ExecCustomPayAsync(BiPaymentPatternInfo pay, CustomPayParamVModel param)
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Custom payment is handed to ConsumptionItemLogic without any checks in this
                // method.
                await ConsumptionItemLogic.CustomPaymentAsync(logic, pay, param);
            });
        }

        /// <summary>
        /// 执行抵扣券支付
        /// </summary>
        /// <param name="pay">支付方式</param>
        /// <param name="param">抵扣券支付参数</param>
        public async Task ExecDeductionCouponPayAsync(BiPaymentPatternInfo pay, DeductionCouponPayParamVModel param)
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Deduction-coupon payment is likewise handed straight to ConsumptionItemLogic
                // inside the logic unit.
                await ConsumptionItemLogic.DeductionCouponPaymentAsync(logic, pay, param);
            });
        }
    }
}
