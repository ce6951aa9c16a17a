/*
 * Partially refunds a settled deposit order, splitting the refund across one or more of its pay
 * records. All checks come first and change nothing: the per-pay amounts must add up to the total,
 * the order must be a settled deposit order, the total must fit the refundable ceiling, and each
 * pay must have enough net balance and a supported pattern type. Inside one database context it
 * then lowers the deposit fee and records the refund on it. It calls the refund routine for each
 * pay's pattern type with the shared ConsumptionLogic and db, recalculates amounts and writes the
 * consumption, orders, fees, dishes and pays back. Sync, the operation log and the commit follow,
 * and the upload notification is sent only after the block completes.
 */
using Flurl.Http;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Linq.Expressions;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        public static async Task RefundPayAmountPartiallyAsync(RefundPayParam param)
        {
            // Keys are pay record ids and values are the amounts to refund from each.
            var refundPayMaps = param.RefundPayMaps;
            decimal refundAmount = param.RefundAmount;
            if (refundPayMaps.IsNullOrEmpty())
            {
                throw new MessageException("退款支付方式不能为空");
            }

            // Exact decimal equality: maps {A: 30, B: 20} pass only when RefundAmount is 50.
            if (refundPayMaps.Sum(v => v.Value) != refundAmount)
            {
                throw new MessageException($"退款金额错误，与应退支付金额不匹配");
            }

            ConsumptionLogic consumptionLogic = await CreateConsumptionLogicByConsumptionId(param.ConsumptionId, null, null);
            // Only orders whose status is 已结账 and whose property is 押金单 get past this point; a
            // null logic object is rejected the same way.
            if (consumptionLogic == null || consumptionLogic.Consumption.ConsumptionStatus != DiningOrderStatus.已结账 || consumptionLogic.Consumption.OrderProperty != OrderPropertyType.押金单)
            {
                throw new MessageException("订单参数错误");
            }

            // The ceiling comes from the loaded ConsumptionLogic, so a request of 80 against an
            // allowed 60 fails here before any pay is checked.
            decimal allowRefundAmount = consumptionLogic.AllowRefundDepositAmount;
            if (allowRefundAmount < refundAmount)
            {
                throw new MessageException($"当前最大可退金额为{allowRefundAmount}");
            }

            // PaidAmount is net of earlier refunds, for example paid 200 with 50 already refunded
            // leaves 150 refundable. The query is lazy, so each FirstOrDefault below runs the
            // projection again.
            IEnumerable<ConsumptionPayData> payDatas = consumptionLogic.Pays.Where(v=>v.RefundAmount >= 0).Select(v => new ConsumptionPayData()
            {
                PaymentId = v.Pay.PaymentId,
                PayId = v.Pay.Id,
                IsNotPartialRefund = v.Pay.IsRefundVoucher == 3,
                PaymentPatternType = v.Pay.PaymentPatternType,
                PaidAmount = v.PaidAmount - v.RefundAmount,
                PaymentSubName = v.PaymentName,
                AuthCode = v.AuthCode,
                WxTradeNos = v.WxTradeNos,
                AliTradeNos = v.AliTradeNos
            });

            // Every requested pay is validated before the transaction starts, so a bad entry
            // throws before any deposit or pay data is changed.
            foreach (var (payId, refundPayAmount) in refundPayMaps)
            {
                var payData = payDatas.FirstOrDefault(v => v.PayId == payId);
                if (payData == null)
                {
                    throw new MessageException("找不到退款的结算方式");
                }

                if (payData.PaidAmount < refundPayAmount)
                {
                    throw new MessageException($"结算方式[{payData.PaymentSubName}]支付金额{payData.PaidAmount}元，不够退款金额{refundPayAmount}元");
                }

                // These seven pattern types are the same ones the switch below handles; any other
                // type is rejected here.
                if (payData.PaymentPatternType is not (PaymentPatternType.现金 or PaymentPatternType.储值 or PaymentPatternType.会员卡 or PaymentPatternType.银行卡 or PaymentPatternType.扫码支付 or PaymentPatternType.外接pos支付宝部分退款 or PaymentPatternType.拉卡拉支付))
                {
                    throw new MessageException($"支付方式【{payData.PaymentSubName}】不支持部分退款");
                }
            }

            var consumptionDataClone = consumptionLogic.DeepClone();
            // Receives the DeepClone result taken before the deposit and pay changes below.
            UploadBillToCloud(consumptionDataClone, refundAmount, refundPayMaps);
            OrderBusiness orderBusiness = new OrderBusiness();
            var db = orderBusiness.GetDb();
            using (var tran = db.CreateContext(db.Ado.IsNoTran()))
            {
                // Writes lock_status as 1 minus its current value, so 0 becomes 1 and 1 becomes 0,
                // on this consumption row inside the context.
                orderBusiness.AdoExecuteNone($"UPDATE pos_consumption SET lock_status = 1- lock_status WHERE id={consumptionLogic.Consumption.Id}");
                //创建押金退款记录
                OrderFeeData deposit = consumptionLogic.MainOrder.OrderFees.FirstOrDefault(v => v.OrderFeeType == OrderFeeType.Deposit);
                // Throwing here leaves the using block without reaching Commit.
                if (deposit == null)
                {
                    throw new MessageException("找不到押金");
                }

                decimal refundAmountTemp = refundAmount;
                decimal refundPrepayAmount = 0;
                // Takes the smaller of the refund and the remaining deposit. With deposit 100 and
                // refund 30, 30 is recorded and the deposit drops to 70; with refund 120, only 100
                // is taken from the deposit.
                if (refundAmountTemp > deposit.OriginAmount)
                {
                    refundPrepayAmount = deposit.OriginAmount;
                }
                else
                {
                    refundPrepayAmount = refundAmountTemp;
                }

                refundAmountTemp -= refundPrepayAmount;
                // OriginPrepareAmount is overwritten on every partial refund with the deposit as
                // it stands before this one, and each refund appends its own record.
                deposit.BizExtraVm.OriginPrepareAmount = deposit.OriginAmount;
                deposit.BizExtraVm.PrepareRefundRecords ??= new List<PrepareRefundRecordVModel>();
                deposit.BizExtraVm.PrepareRefundRecords.Add(new PrepareRefundRecordVModel()
                {
                    RefundPrepareAmount = refundPrepayAmount,
                    Time = RMSDateTime.Now
                });
                // The extra view model is pushed back into the fee before OriginAmount is lowered,
                // so the record reflects the amount taken off.
                deposit.RefreshBizExtra(deposit.BizExtraVm);
                deposit.OriginAmount -= refundPrepayAmount;
                deposit.ActualAmount = deposit.OriginAmount;
                // Once the deposit reaches exactly zero, the fee is marked as fully refunded.
                if (deposit.OriginAmount == 0)
                {
                    //整单退款
                    deposit.StatusCode = (int)OrderFeeStatus.退款;
                }

                foreach (var (payId, refundAmountTemp1) in refundPayMaps)
                {
                    RefundPayAmountParam refundParam = new RefundPayAmountParam()
                    {
                        AuthId = param.AuthId,
                        RefundAmount = refundAmountTemp1,
                        AuthName = param.AuthName,
                        OperatorId = param.OperatorId,
                        OperatorName = param.OperatorName,
                        PayId = payId
                    };
                    //根据结算方式进行退款
                    //获取结算方式的退款方式
                    var consumptionPay = consumptionLogic.Pays.FirstOrDefault(v => v.PayId == payId);
                    if (consumptionPay == null)
                    {
                        throw new MessageException("退款的支付方式不存在");
                    }

                    switch (consumptionPay.Pay.PaymentPatternType)
                    {
                        //注意 如果退款的结算方式有多种类型，那么需要修改结算方式数据，并且把退款结算写在流水表里面
                        case PaymentPatternType.现金:
                            await RefundCash(refundParam, consumptionLogic, db);
                            break;
                        case PaymentPatternType.储值:
                            await RefundPrepayDeposit(refundParam, consumptionLogic, db);
                            break;
                        case PaymentPatternType.会员卡:
                            await MemberCardRefundTransactionAsync(refundParam, consumptionLogic, db);
                            break;
                        case PaymentPatternType.银行卡:
                            // Bank-card refunds go through two calls, and error text from the
                            // second is only logged, so the loop carries on to the next pay.
                            var (posConsumptionPayRefundInfo, posConsumptionPayInfo) = await PosConsumptionPayRefundPosResultAsync(refundParam, consumptionLogic, db);
                            var refundPayExtraCallErrText = await RefundPayExtraCallPosResultAsync(db, posConsumptionPayRefundInfo, posConsumptionPayInfo);
                            if (!refundPayExtraCallErrText.IsNullOrWhiteSpace())
                            {
                                LogUtil.Warn($"押金退款失败，原因：{refundPayExtraCallErrText}");
                            }

                            break;
                        case PaymentPatternType.扫码支付:
                            // For scan, Alipay-POS and Lakala refunds, any non-blank error text
                            // throws, which stops the remaining pays and skips Commit.
                            var errText = await WxGateRefundPosResultAsync(refundParam, consumptionLogic, db);
                            if (!errText.IsNullOrWhiteSpace())
                            {
                                throw new MessageException($"退款失败:{errText}");
                            }

                            break;
                        case PaymentPatternType.外接pos支付宝部分退款:
                            var errText2 = await AliPayPosIntegrationPartialRefundAsync(refundParam, consumptionLogic, db);
                            if (!errText2.IsNullOrWhiteSpace())
                            {
                                throw new MessageException($"退款失败:{errText2}");
                            }

                            break;
                        case PaymentPatternType.拉卡拉支付:
                            var errText3 = await LklPosRefundPosResultAsync(refundParam, consumptionLogic, db);
                            if (!errText3.IsNullOrWhiteSpace())
                            {
                                throw new MessageException($"退款失败:{errText3}");
                            }

                            break;
                        default:
                            throw new MessageException($"支付方式【{consumptionPay.Pay.PaymentName}】不支持部分退款");
                    }
                }

                // The amounts are recalculated with isRefund set while the status is temporarily
                // 未结账.
                consumptionLogic.Consumption.ConsumptionStatus = DiningOrderStatus.未结账;
                consumptionLogic.CalcConsumptionAmount(changeByOperate: false, isRefund: true);
                var posConsumptionInfo = consumptionLogic.Consumption.CopyFrom<PosConsumptionInfo>();
                var posOrderInfo = consumptionLogic.Orders.Select(v => v.CopyFrom<PosOrderInfo>()).ToList();
                var posOrderFeeInfo = consumptionLogic.OrderFees.Select(v => v.CopyFrom<PosOrderFeeInfo>()).ToList();
                // Only dish items whose SourceId is 0 are written back.
                var posOrderDishInfo = consumptionLogic.OrderItems.Where(v => v.SourceId == 0).Select(v => v.CopyFrom<PosOrderDishInfo>()).ToList();
                var posConsumptionPayInfos = consumptionLogic.Pays.Select(v => v.Pay.CopyFrom<PosConsumptionPayInfo>()).ToList();
                //只支持押金单
                posConsumptionInfo.ConsumptionStatus = (int)DiningOrderStatus.已结账;
                // All five tables are written through the same OrderBusiness, after every refund
                // call in the loop has returned.
                await orderBusiness.UpdateAsync(posConsumptionInfo).ConfigureAwait(false);
                await orderBusiness.UpdateAsync(posOrderInfo).ConfigureAwait(false);
                await orderBusiness.UpdateAsync(posOrderFeeInfo).ConfigureAwait(false);
                await orderBusiness.UpdateAsync(posOrderDishInfo).ConfigureAwait(false);
                await orderBusiness.UpdateAsync(posConsumptionPayInfos).ConfigureAwait(false);

                await TriggerConsumptionSync(posConsumptionInfo, db).ConfigureAwait(false);

                // The log entry shows the requested total, not the part taken from the deposit.
                await SaveOrderOperationLogByConsumption(db, LogOperationType.押金退款, consumptionLogic, $"金额：￥{param.RefundAmount}", true);
                // Reached only when nothing above threw; any exception skips Commit.
                tran.Commit();
            }
            // Runs outside the using block, so it fires only after a successful commit.
            SendUploadConsumptionNotify();
        }
    }
}
