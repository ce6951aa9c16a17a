/*
 * Refunds part of a checked-out consumption bill across one or more of its payments, and returns
 * the chosen items in the same step. The request is checked first: the per-payment amounts must
 * add up to the total, each payment must have paid enough, and the returned items are checked on a
 * clone. Inside a database context the bill row is locked, and each payment is sent to a refund
 * helper chosen by its pattern type. The items are then returned on the in-memory order logic,
 * which is recalculated and written back together with a snapshot of the pre-refund state and
 * operation logs. After commit and dispose, an upload notification is sent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费单服务
    /// </summary>
    public partial class ConsumptionService
    {
        /// <summary>
        /// 部分退款
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task PartialRefund(RefundAmountParam param)
        {
            var RefundPayMaps = param.RefundPayMaps;
            var RefundAmount = param.RefundAmount;
            if (RefundPayMaps.IsNullOrEmpty()) throw new MessageException("退款支付方式不能为空");
            // The match must be exact: maps {A:30, B:20} with RefundAmount 50 pass, while
            // RefundAmount 49.99 throws before any data is loaded.
            if (RefundPayMaps.Sum(o => o.Value) != RefundAmount) throw new MessageException("退款金额错误，与应退支付金额不匹配");
            // 订单对象
            var orderLogic = await CreateConsumptionLogicByConsumptionId(param.ConsumptionId);
            // Only a bill in Checkout status can be partially refunded; a missing bill throws the
            // same message.
            if (orderLogic == null || orderLogic.Consumption.ConsumptionStatus != DiningOrderStatus.Checkout) throw new MessageException("订单参数错误");
            // Only pays whose IsCashPayment is No are kept here, so a map entry naming any other
            // pay fails the lookup below.
            var payData = orderLogic.Pays.Where(o => o.Pay.IsCashPayment == YesOrNo.No).Select(o => new ConsumptionPayData(o)).ToList();
            // 检查退款支付方式是否合法
            foreach (var (payId, payTotal) in RefundPayMaps)
            {
                var pay = payData.FirstOrDefault(o => o.PayId == payId);
                if (pay == null) throw new MessageException("找不到退款的结算方式");
                // This is a per-payment ceiling: a payment that paid 40 cannot carry a refund of
                // 50, even if the total matches.
                if (pay.PaidAmount < payTotal)
                    throw new MessageException($"结算方式[{pay.PaymentSubName}]支付金额{pay.PaidAmount}元，不够退款金额{payTotal}元");
            }

            // The check runs on a deep clone, so whatever it does to the object cannot reach
            // orderLogic before the refund starts.
            CheckReturnItem(orderLogic.DeepClone(), param);

            // 执行退款逻辑（目前需要订单对象）
            var fromCopy = orderLogic.DeepClone();
            var orderBusiness = new OrderBusiness();
            var db = orderBusiness.GetDb();
            // The item Ids are captured before any item is returned, so rows that appear later can
            // be told apart and inserted.
            var orderItemIds = orderLogic.OrderItems.Select(o => o.Id).ToList();
            // Commit is reached only if no step throws; an exception skips it and goes straight to
            // Dispose in the finally block.
            var context = db.CreateContext(db.Ado.IsNoTran());
            try
            {
                // 给结账单上锁定
                orderBusiness.AdoExecuteNone(
                    $"UPDATE pos_consumption SET lock_status = 1- lock_status WHERE id={orderLogic.Consumption.Id}");

                // 对每种支付方式进行退款
                foreach (var (payId, payTotal) in RefundPayMaps)
                {
                    var pay = payData.FirstOrDefault(o => o.PayId == payId);
                    var param1 = new RefundPayAmountParam
                    {
                        AuthId = param.AuthId,
                        RefundAmount = payTotal,
                        AuthName = param.AuthName,
                        OperatorId = param.OperatorId,
                        OperatorName = param.OperatorName,
                        PayId = payId
                    };
                    // The pattern type comes from orderLogic.Pays, which is not limited by the
                    // IsCashPayment filter used for payData.
                    var matchPay = orderLogic.Pays.FirstOrDefault(o => o.PayId == payId);
                    if (matchPay == null) throw new MessageException("退款的支付方式不存在");
                    switch (matchPay.Pay.PaymentPatternType)
                    {
                        case PaymentPatternType.Cash:
                            await RefundPayAmountTypeCash1(param1, orderLogic, db);
                            break;
                        case PaymentPatternType.FakeCash:
                            await RefundPayAmountTypeFakeCash(param1, orderLogic, db);
                            break;
                        case PaymentPatternType.ThirdPayAli:
                            await RefundPayAmountTypeAliPay(param1, orderLogic,db);
                            break;
                        case PaymentPatternType.NarrativePayment:
                            var (consumptionPayRefundInfo, consumptionPayInfo) =
                                await RefundPayAmountTypeNarrative(param1, orderLogic, db);
                            // A failed deposit refund is only logged and the loop goes on, unlike
                            // the coupon and member cases, which throw and abort before commit.
                            var result1 = await RefundDeposit(db, consumptionPayRefundInfo, consumptionPayInfo);

                            if (!result1.IsNullOrWhiteSpace())
                                LogUtil.Warn($"押金退款失败，原因：{result1}");
                            break;
                        case PaymentPatternType.CommonCouponPayment:
                            var result = await RefundPayAmountTypeCommonCoupon(param1, orderLogic, db);
                            if (!result.IsNullOrWhiteSpace())
                                throw new MessageException($"退款失败:{result}");
                            break;
                        case PaymentPatternType.PartialCouponPayment:
                            var resultCouponPartial = await RefundPayAmountTypePartialCoupon(param1, orderLogic, db);
                            if (!resultCouponPartial.IsNullOrWhiteSpace())
                                throw new MessageException($"退款失败:{resultCouponPartial}");
                            break;
                        case PaymentPatternType.MemberPayment:
                            var resultMember = await RefundPayAmountTypeMember(param1, orderLogic, db);
                            if (!resultMember.IsNullOrWhiteSpace())
                                throw new MessageException($"退款失败:{resultMember}");
                            break;
                        // An unsupported type throws after the payments earlier in this loop have
                        // already been handed to their helpers.
                        default:
                            throw new MessageException($"支付方式【{matchPay.Pay.PaymentName}】不支持部分退款");
                    }
                }

                // 退回明细
                foreach (var (itemId, quantity) in param.ItemIdNumMaps)
                {
                    // Each item is returned in its own call with a one-entry map, in the order of
                    // ItemIdNumMaps.
                    orderLogic.ReturnOrderItem(new ReturnOrderItemParamVModel
                    {
                        AuthId = param.AuthId,
                        ItemIdNumMaps = new Dictionary<long, decimal> { { itemId, quantity } },
                        AuthName = param.AuthName,
                        OperatorId = param.OperatorId,
                        OperatorName = param.OperatorName
                    });
                }

                // 更改状态
                orderLogic.Consumption.ConsumptionStatus = DiningOrderStatus.Refund;
                // Amounts are recalculated only after every item has been returned, so the copies
                // below hold the post-refund figures.
                orderLogic.CalcConsumptionAmount(isReCalc: false, isRetainPrecision: true, true);
                var consumptionInfo = orderLogic.Consumption.CopyFrom<PosConsumptionInfo>();
                var orders = orderLogic.Orders.Select(o => o.CopyFrom<PosOrderInfo>()).ToList();
                var orderFees = orderLogic.OrderFees.Select(o => o.CopyFrom<PosOrderFeeInfo>()).ToList();
                var dishes = orderLogic.OrderItems.Where(o => o.IsScheme == YesOrNo.No)
                    .Select(o => o.CopyFrom<PosOrderDishInfo>()).ToList();
                var pays = orderLogic.Pays.Select(o => o.CopyFrom<PosConsumptionPayInfo>()).ToList();

                // The in-memory logic is marked Refund, but the persisted copy is written back
                // with Checkout status and a fresh modification time.
                consumptionInfo.ConsumptionStatus = (int)DiningOrderStatus.Checkout;
                consumptionInfo.ModifiedOn = DateTime.Now;
                // This is called on orderLogic.Consumption after consumptionInfo was already
                // copied from it, so the computed status is carried over to the copy.
                ConsumptionLogic.GetReturnStatus(orderLogic.Consumption, orderLogic.OrderItems);
                consumptionInfo.ReturnStatus = orderLogic.Consumption.ReturnStatus;
                await orderBusiness.UpdateAsync(consumptionInfo).ConfigureAwait(false);

                foreach (var orderInfo in orders)
                {
                    orderInfo.ModifiedOn = DateTime.Now;
                    // Every order under the bill gets the bill's return status, not a status
                    // worked out from its own items.
                    orderInfo.ReturnStatus = consumptionInfo.ReturnStatus;
                }

                await orderBusiness.UpdateAsync(orders).ConfigureAwait(false);
                await orderBusiness.UpdateAsync(orderFees).ConfigureAwait(false);
                // Items whose IsScheme is Yes are left out of the dish update.
                await orderBusiness.UpdateAsync(dishes).ConfigureAwait(false);
                await orderBusiness.UpdateAsync(pays).ConfigureAwait(false);

                // Items whose Id was not in the list taken before the returns, such as rows added
                // by ReturnOrderItem, are inserted rather than updated.
                var itemInfos = orderLogic.OrderItems.Where(o => !orderItemIds.Contains(o.Id)).ToList();
                if (!itemInfos.IsNullOrEmpty())
                {
                    var info = itemInfos.Select(o => o.CopyFrom<PosOrderDishInfo>()).ToList();
                    await orderBusiness.CreateAsync(info).ConfigureAwait(false);
                }

                // The snapshot stores the serialized pre-refund logic from fromCopy, along with
                // who authorised the refund, the reason, and the requesting terminal (0 and an
                // empty name when there is no request terminal).
                var bizSnapshotInfo = new PosConsumptionBizSnapshotInfo()
                {
                    Id = SnowFlakeUtil.GetId(),
                    AuthId = param.AuthId,
                    AuthName = param.AuthName,
                    BizType = 2,
                    ConsumptionBusinessDate = fromCopy.Consumption.BusinessDate,
                    ConsumptionData = ConsumptionLogic.SerializeAmountLogic(fromCopy),
                    CreatedBy = param.OperatorId,
                    CreatedName = param.OperatorName,
                    CreatedOn = RMSDateTime.Now,
                    CurrentBusinessDate = DataCache.Instance.CurrentBusinessDate,
                    ReasonId = param.ReasonId,
                    ReasonName = param.ReasonName,
                    TerminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0,
                    TerminalName = ServiceContext.Current?.RequestTerminal?.Name ?? "",
                    ConsumptionId = orderLogic.Consumption.Id,
                    BizExtra = string.Empty

                };
                // BizExtra records each returned item Id and quantity exactly as requested.
                bizSnapshotInfo.SetBizExtra(new ConsumptionBizSnapshotExtraVModel
                {
                    ReturnItems = param.ItemIdNumMaps.Select(o => new ConsumptionBizSnapshotReturnItemVModel
                    {
                        ItemId = o.Key,
                        Quantity = o.Value
                    }).ToList()
                });

                await orderBusiness.CreateAsync(bizSnapshotInfo).ConfigureAwait(false);
                // The sync is triggered after the bill, orders, items and snapshot have been
                // written.
                await TriggerConsumptionSync(consumptionInfo, db).ConfigureAwait(false);
                // The returned items are taken from the pre-refund copy and grouped by OrderId, so
                // one refund log is written per affected order.
                var fee = fromCopy.OrderItems.Where(o => param.ItemIdNumMaps.ContainsKey(o.Id))
                    .GroupBy(o => o.OrderId)
                    .ToDictionary(o => o.Key, o => o.ToList());

                foreach (var pair in fee)
                {
                    var orderId = pair.Key;
                    var items = pair.Value;

                    var info = fromCopy.Orders.FirstOrDefault(o => o.Id == orderId);
                    await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionOperateTypeRefund, fromCopy,
                        items,
                        $"原因：{param.ReasonName}， 从已结账订单中退菜 ", false);
                }

                // A closing log records the total refund amount for the whole bill; the final
                // argument is true here and false in the per-order logs.
                await SaveOrderOperationLogByConsumption(db, LogOperationType.ConsumptionOperateTypeRefund, fromCopy,
                    $"退款金额：￥{param.RefundAmount}", true);

                // The commit happens only after every update, insert, sync and log call above has
                // finished.
                context.Commit();
            }
            finally
            {
                context?.Dispose();
            }

            // The notification is sent only when the try block finished without an exception,
            // since an exception leaves the method through the finally block.
            context = null;
            SendUploadConsumptionNotify();
        }
    }
}
