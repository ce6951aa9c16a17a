/*
 * Reverses an invoiced dining order in full. It loads the order's amount logic, takes a deep copy,
 * marks the live copy as returned, and refunds every successful payment by routing it to a
 * per-payment-type helper. Then, inside one transaction, it cancels fees and promos, queues a
 * member score reversal, saves the consumption, orders, items, pays and fees, and records a
 * snapshot and an operation log. It also queues refund and kitchen tickets. The shared client `db`
 * is handed to every helper so that their writes join the same transaction, and after the commit
 * it sends the upload and score notifications.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Only a consumption whose status is Invoiced can be reversed, and the whole order is
        /// reversed, not part of it. When `dbTran` is given, `OrderBusiness` and the helpers run on
        /// that client instead of a new one.
        /// </summary>
        public static async Task RefundOrder(RefundOrderParam param, SqlSugarClient dbTran = null)
        {
            // The result is null when no consumption matches `param.ConsumptionId`. The null case
            // is handled by the check below, so nothing is written for an unknown id.
            var consumptionLogic = await CreateConsumptionLogicByConsumptionId(param.ConsumptionId, dbTran);

            // This rejects the request before any state is changed. A null logic and a
            // non-invoiced status both produce the same parameter-error message.
            if (consumptionLogic == null || consumptionLogic.Consumption.ConsumptionStatus != DiningOrderStatus.Invoiced)
            {
                throw new MessageException("订单参数错误");
            }
            //会整单退款，这里克隆一份原订单
            var originalOrder = consumptionLogic.DeepClone();

            // `ReturnOrder` changes `consumptionLogic` itself. The clone taken just above
            // therefore keeps the pre-return figures that are used later for fees, promos, score
            // reversal, the snapshot and the logged refund amount.
            consumptionLogic.ReturnOrder(param);

            // The member card is applied again using card data freshly fetched from `MemberApi`,
            // but only when the consumption has a card id and card info is loaded. If the lookup
            // returns null, this step is skipped quietly.
            if (consumptionLogic.Consumption.CardId > 0 &&
                consumptionLogic.CardInfo != null)
            {
                var member = await new MemberApi().GetMemberCardById(consumptionLogic.CardInfo.CardId);
                if (member != null)
                {
                    consumptionLogic.UseMemberCard(member, consumptionLogic.MainOrder.Order.BusinessExtraVm.MemberFrom, false);
                }
            }

            // `OrderBusiness` is built on `dbTran`, and `db` is taken from it. Every refund helper
            // and the print calls below receive this same client, so their writes belong to the
            // transaction opened next.
            var orderBusiness = new OrderBusiness(dbTran);

            var db = orderBusiness.GetDb();
            // All writes up to `transaction.Commit()` depend on reaching that line. Any
            // `MessageException` thrown in the loop or later leaves the commit unreached.
            using (var transaction = db.CreateContext(db.Ado.IsNoTran())) //手动创建事务
            {
                // `1 - lock_status` flips the flag on the consumption row: 0 becomes 1 and 1
                // becomes 0.
                orderBusiness.AdoExecuteNone($"UPDATE pos_consumption SET lock_status = 1- lock_status WHERE id={consumptionLogic.Consumption.Id}");

                //退款
                foreach (var p in consumptionLogic.Pays)
                {
                    // Only successful payments are refunded, and each one for its full
                    // `PaidAmount`. For example, with a successful cash pay of 60 and a failed
                    // WeChat pay of 40, only the 60 is refunded.
                    if (!p.Pay.IsSuccessPay)
                    {
                        continue;
                    }

                    RefundPayAmountParam refundParam = new RefundPayAmountParam()
                    {
                        AuthId = param.AuthId,
                        RefundAmount = p.Pay.PaidAmount,
                        AuthName = param.AuthName,
                        OperatorId = param.OperatorId,
                        OperatorName = param.OperatorName,
                        PayId = p.Pay.Id
                    };
                    if (p == null)
                    {
                        throw new MessageException("退款的支付方式不存在");
                    }
                    // Some helpers return a message string, and a non-empty message is turned into
                    // a thrown exception that aborts the whole return. The cash, discount,
                    // price-plan, coupon and WeChatRefund helpers return nothing that is checked
                    // here.
                    switch (p.Pay.PaymentPatternType)
                    {
                        case PaymentPatternType.CashPay:
                            await RefundToCashPay(refundParam, consumptionLogic, db);
                            break;

                        case PaymentPatternType.DiscountPay:
                            await RefundToDiscountPay(refundParam, consumptionLogic, db);
                            break;

                        case PaymentPatternType.PricePlan:
                            await RefundToPricePlanPay(refundParam, consumptionLogic, db);
                            break;

                        // `RefundToCardPay` returns the refund record and the pay record as a
                        // tuple, which the deposit refund then uses. A non-empty result from
                        // `RefundDeposit` is only logged as a warning and does not stop the
                        // return.
                        case PaymentPatternType.CardPay:
                            {
                                PosConsumptionPayRefundInfo payRefundInfo = null;
                                PosConsumptionPayInfo payInfo = null;

                                //退款，退积分，退钱包，退保险柜，退礼品卡
                                (payRefundInfo, payInfo) = await RefundToCardPay(refundParam, consumptionLogic, db);

                                //退押金
                                var depositFee = await RefundDeposit(db, payRefundInfo, payInfo);
                                if (depositFee.IsNotNullOrWhiteSpace())
                                {
                                    LogUtil.Warn($"押金退款失败，原因：{depositFee}");
                                }
                            }
                            break;

                        // Normal credit pays are revoked rather than refunded. The revoke model
                        // carries the operator and pay id but no amount.
                        case PaymentPatternType.NormalCredit:
                            {
                                //支付方式直接作废
                                var resultStr = await RevokePayOrder(new RevokePayParamVModel
                                {
                                    AuthId = refundParam.AuthId,
                                    AuthName = refundParam.AuthName,
                                    OperatorId = refundParam.OperatorId,
                                    OperatorName = refundParam.OperatorName,
                                    PayId = refundParam.PayId,
                                }, consumptionLogic, db);
                                if (!resultStr.IsNullOrWhiteSpace())
                                {
                                    throw new MessageException($"退款失败:{resultStr}");
                                }
                            }
                            break;

                        // A non-empty message from `RefundForB2B` throws, so the order changes are
                        // not committed.
                        case PaymentPatternType.B2BCredit:
                            {
                                //退款策略 先中台退款，然后订单退款。需要调用失败就回滚整个订单，由收银员在操作退款。
                                var resultStr = await RefundForB2B(refundParam, consumptionLogic, db);
                                if (!resultStr.IsNullOrWhiteSpace())
                                {
                                    throw new MessageException($"退款失败:{resultStr}");
                                }
                            }
                            break;

                        // WeChat Pay is handled the same way: a non-empty failure message aborts
                        // the return.
                        case PaymentPatternType.WechatPay:
                            {
                                var resultStr = await RefundFromWechatPayOrder(refundParam, consumptionLogic, db);
                                if (!resultStr.IsNullOrWhiteSpace())
                                {
                                    throw new MessageException($"退款失败:{resultStr}");
                                }
                            }
                            break;

                        // Alipay follows the same rule: a non-empty result throws.
                        case PaymentPatternType.AlipayPay:
                            {
                                var resultStr = await RefundFromAlipayPayOrder(refundParam, consumptionLogic, db);
                                if (!resultStr.IsNullOrWhiteSpace())
                                {
                                    throw new MessageException($"退款失败:{resultStr}");
                                }
                            }
                            break;

                        // UnionPay follows the same rule: a non-empty result throws.
                        case PaymentPatternType.UnionPay:
                            {
                                var resultStr = await RefundFromUnionPayOrder(refundParam, consumptionLogic, db);
                                if (!resultStr.IsNullOrWhiteSpace())
                                {
                                    throw new MessageException($"退款失败:{resultStr}");
                                }
                            }
                            break;

                        // Coupon pays are revoked, and no result is checked.
                        case PaymentPatternType.Coupon:
                            {
                                //支付方式直接作废
                                await RevokeCouponPayOrder(new RevokePayParamVModel
                                {
                                    AuthId = refundParam.AuthId,
                                    AuthName = refundParam.AuthName,
                                    OperatorId = refundParam.OperatorId,
                                    OperatorName = refundParam.OperatorName,
                                    PayId = refundParam.PayId,
                                }, consumptionLogic, db);
                            }
                            break;

                        case PaymentPatternType.WeChatRefund:
                            {
                                //微信退贷退款客户单独逻辑
                                await RefundFromWeChatRefundForm(refundParam, consumptionLogic, db);
                            }
                            break;

                        // These four payment types always throw. The return fails even if earlier
                        // payments in the loop were already processed, because the commit is never
                        // reached.
                        case PaymentPatternType.CustomerPay:
                        case PaymentPatternType.OtherPayType4:
                        case PaymentPatternType.OtherPayType5:
                        case PaymentPatternType.OtherPayType6:
                            {
                                throw new MessageException($"暂不支持{p.Pay.PaymentSubName}退款");
                            }
                        // Any payment type that has no case above also aborts the return.
                        default:
                            throw new MessageException($"支付方式【{p.Pay.PaymentName}】不支持部分退款");
                    }
                }

                // Fees are taken from the clone, not from the returned logic. Each fee gets
                // `StatusCode` 0 here, and the fees are saved further down.
                var orderFees = originalOrder.OrderFees.Select(t => t.Fee).ToList();
                foreach (var orderFee in orderFees)
                {
                    orderFee.StatusCode = 0;
                }

                // Promo coupons are cancelled only when the original order contained at least one
                // full-cut discount promo.
                if (originalOrder.ConsumptionPromos.Any(t => t.PromoType == (int)PromoType.FullCutDiscount))
                {
                    await CancelPromoCoupons(originalOrder);
                }

                //消费流水变单→再让原单变为作废
                consumptionLogic.Consumption.ConsumptionStatus = DiningOrderStatus.CancelOrder;//原单作废
                // The amounts are recalculated after the status is set to `CancelOrder`, so the
                // figures stored below reflect the cancelled state.
                consumptionLogic.CalcConsumptionAmount(false, true, true, false);

                //当次撤单的积分做退掉
                if (originalOrder.Consumption.CardId > 0)
                {
                    // The reversal record is built from the clone, so `Score` is the score the
                    // order originally earned, even though the live value is set to 0 further
                    // down. The record is stored as signed JSON with `SyncStatus` 0 and carries
                    // the original score trade number.
                    var scoreData = new ScoreDataVModel();

                    scoreData.CardId = originalOrder.CardInfo.CardId;
                    scoreData.ConsumptionId = originalOrder.Consumption.Id;
                    scoreData.ConsumptionSerial = originalOrder.Consumption.SerialNumber;
                    scoreData.CreateDate = RMSDateTime.Now;
                    scoreData.MemberId = originalOrder.CardInfo.MemberId;
                    scoreData.Score = originalOrder.Consumption.Score;
                    scoreData.IsRefund = true;
                    scoreData.BusinessDate = DataCache.Instance.CurrentBusinessDate;
                    scoreData.HandoverId = await Services.Handover.HandoverService.GetCurrentHandoverIdAsync();
                    var dataStr = JsonConvert.SerializeObject(scoreData);
                    scoreData = null;

                    db.Storageable(new PosConsumptionScoreInfo
                    {
                        CreatedOn = RMSDateTime.Now,
                        Id = SnowFlakeUtil.GetId(),
                        ScoreData = dataStr,
                        ConsumptionId = originalOrder.Consumption.Id,
                        ErrMsg = string.Empty,
                        ScoreDesc = "退单撤销积分",
                        SuccessResult = string.Empty,
                        TradeNo = originalOrder.Consumption.ScoreTradeNo,//退单原积分上传流水号
                        VoucherNo = string.Empty,
                        SignData = SignScoreData(originalOrder.Consumption.Id, dataStr),
                        SyncStatus = 0,
                    }).ExecuteCommand();

                    // This must run before `Score` is reset, because it reads `Consumption.Score`.
                    // Example: card score 500 and consumption score 30 give `RefuntScore` -30 and
                    // `SurplusScore` 470.
                    consumptionLogic.Consumption.CardAfterTradeData = JsonConvert.SerializeObject(new
                    {
                        ConsumptionScore = consumptionLogic.CardInfo.Score,
                        RefuntScore = -consumptionLogic.Consumption.Score,
                        MemberName = consumptionLogic.CardInfo.MemberName,
                        CardNo = consumptionLogic.CardInfo.CardFaceNo,
                        Mobile = consumptionLogic.CardInfo.Mobile,
                        SurplusScore = consumptionLogic.CardInfo.Score - consumptionLogic.Consumption.Score,
                    });

                    // Clearing the score keeps the cancelled consumption from carrying earned
                    // points when it is saved.
                    consumptionLogic.Consumption.Score = 0;
                }

                // `ConvertToConsumption` builds the entity that is saved, so the status fields
                // below are set on that entity rather than on the logic object.
                var mConsumption = ConvertToConsumption(consumptionLogic);

                var orders = consumptionLogic.Orders.Select(t => t.OrderInfo).ToList();
                // All order items, package dishes included, are written back in this step.
                var orderItems = consumptionLogic.OrderItems.Select(t => t.Item).ToList();

                // The pays are saved with whatever state the refund helpers left on them.
                var pays = consumptionLogic.Pays.Select(t => t.Pay).ToList();
                //更新
                mConsumption.ConsumptionStatus = 101;
                // The consumption and every order are stamped with status 101 and `ReturnStatus`
                // 2, regardless of the status the recalculation produced.
                mConsumption.ReturnStatus = 2;
                mConsumption.ModifiedOn = RMSDateTime.Now;
                // Each `UpdateAsync` runs on the same `orderBusiness` client and is therefore part
                // of the open transaction.
                await orderBusiness.UpdateAsync(mConsumption).ConfigureAwait(false);
                foreach (var order in orders)
                {
                    order.ModifiedOn = RMSDateTime.Now;
                    order.OrderStatus = 101;
                    order.ReturnStatus = 2;
                }
                // The orders are saved with the status 101 and `ReturnStatus` 2 set in the loop
                // above.
                await orderBusiness.UpdateAsync(orders).ConfigureAwait(false);
                await orderBusiness.UpdateAsync(orderItems).ConfigureAwait(false);
                foreach (var orderItem in orderItems)
                {
                    orderItem.ModifiedOn = RMSDateTime.Now;
                }
                // This saves the payment rows changed by the refund and revoke helpers.
                await orderBusiness.UpdateAsync(pays).ConfigureAwait(false);
                foreach (var orderFee in orderFees)
                {
                    orderFee.ModifiedOn = RMSDateTime.Now;
                }
                // This saves the fees taken from the clone, now carrying `StatusCode` 0.
                await orderBusiness.UpdateAsync(orderFees).ConfigureAwait(false);

                // Every promo row of the consumption is set to status 0 in one statement, whatever
                // its promo type.
                await orderBusiness.AdoExecuteNoneAsync($"UPDATE pos_consumption_promo SET status_code=0,modified_on='{RMSDateTime.Now.ToDateTimeString()}' WHERE consumption_id={consumptionLogic.Consumption.Id}");

                // The snapshot stores the serialized clone, which is the pre-return state of the
                // order, with `BizType` 1. Terminal id and name fall back to 0 and an empty string
                // when there is no request context.
                var bizSnapshot = new PosConsumptionBizSnapshotInfo()
                {
                    Id = SnowFlakeUtil.GetId(),
                    AuthId = param.AuthId,
                    AuthName = param.AuthName,
                    BizType = 1,//撤单
                    ConsumptionBusinessDate = originalOrder.Consumption.BusinessDate,
                    ConsumptionData = ConsumptionLogic.SerializeAmountLogic(originalOrder),
                    CreatedBy = param.OperatorId,
                    CreatedName = param.OperatorName,
                    CreatedOn = RMSDateTime.Now,
                    CurrentBusinessDate = DataCache.Instance.CurrentBusinessDate,
                    ReasonId = param.ReasonId,
                    ReasonName = param.ReasonName,
                    TerminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0,
                    TerminalName = ServiceContext.Current?.RequestTerminal?.Name ?? "",
                    ConsumptionId = consumptionLogic.Consumption.Id,
                    BizExtra = string.Empty
                };

                // The snapshot row is inserted inside the same transaction as the order updates.
                await orderBusiness.CreateAsync(bizSnapshot).ConfigureAwait(false);

                //通知PC端上传流水
                await TriggerConsumptionSync(mConsumption, db).ConfigureAwait(false);

                // The logged amount is the sum of successful pays taken from the clone. For
                // example, pays of 60 and 40 are logged as 100.
                await SaveOrderOperationLogByConsumption(db, LogOperationType.ReturnOrder, consumptionLogic,
                    $"退款金额:￥{originalOrder.Pays.Where(t => t.Pay.IsSuccessPay).Sum(t => t.Pay.PaidAmount)}", true);

                // The operation time uses `DateTime.Now`, while the other timestamps in this
                // method use `RMSDateTime.Now`.
                var printService = new PrintService();
                printService.OpertionOn = DateTime.Now;
                // The logic is reloaded through `db` inside the transaction, so the tickets read
                // the rows just written. The deep copies keep the print model apart from the
                // reloaded instance.
                var printLogic = await CreateConsumptionLogicByConsumptionId(consumptionLogic.Consumption.Id, db);
                var printModel = new PrintOrderModel();
                printModel.OrderModel = printLogic.MainOrder.DeepClone();
                printModel.Logic = printLogic.DeepClone();
                await printService.AddTicketPrintTask(printModel, PrintTicketType.RefundBill, false, "", db, 0L, 0, false);
                // Kitchen refund tickets (total, detail and label) are queued only when the caller
                // asks for them and the main order has at least one item.
                if (param.PrintKitBill && printModel.OrderModel.OrderItems?.Count > 0)
                {
                    await printService.AddTicketPrintTask(printModel, PrintTicketType.KitchenRefundTotal, false, "", db, 0L, 0, false);
                    await printService.AddTicketPrintTask(printModel, PrintTicketType.KitchenRefundDetail, false, "", db, 0L, 0, false);
                    await printService.AddTicketPrintTask(printModel, PrintTicketType.KitchenRefundLabel, false, "", db, 0L, 0, false);
                }
                // The queued print records are written through `db`, so they are committed or
                // dropped together with the return.
                await printService.BatchSaveRecord(db);

                transaction.Commit();
            }

            //发送上传流水通知
            SendUploadConsumptionNotify();
            //通知回调积分
            if (originalOrder.Consumption.Score > 0)
            {
                // The score callback runs only after the commit and only when the original order
                // earned a positive score. The upload notification just above also runs only after
                // a successful commit.
                UpdateScoreDetailInfo(param.ConsumptionId);
            }
        }
    }
}
