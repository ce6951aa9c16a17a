/*
 * Holds the timing, checkout and refund operations of the partial ConsumptionService. Five of the
 * methods wrap a single ConsumptionLogic call in a lambda and hand it to ExecuteAmountLogic:
 * marking an order, cancelling area timing, starting timing, checking out and freeing the order.
 * SnackRefundPrepareAmount does its own work inside one transaction. It cancels orders still
 * waiting for approval and totals each remaining order's unrefunded dishes and non-deposit fees.
 * It then checks that total against the caller's refund amounts, spreads each order's amount over
 * the payment channels, writes refund records and status updates, and commits at the end.
 */
using Dm.util;
using Flurl.Http;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using Polly;
using SqlSugar;
using System.Linq;
using static DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.PackageSales.BusinessParams.AddSalesParamVModel;
using static DALLALIN.RMS.Business.PaymentHelper.CommonResultHelper;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {

        /// <summary>
        /// 单品手动折扣
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public async Task ManualItemDiscount(ManualItemDiscountParamVModel val)
        {
            // Only the order id is taken from val, and MarkOrder is called with BizOp.MarkOrder.
            // The second argument is false here, where the other wrappers in this file pass true.
            await ExecuteAmountLogic(async (logic, db) =>
            {
                await logic.MarkOrder(val.OrderId, BizOp.MarkOrder);
            }, false, null, null);
        }

        /// <summary>
        /// 分组台位取消计时
        /// </summary>
        public async Task CancelAreaTimingByUniKeys(List<string> groupUniKeys, bool isCancel)
        {
            // The group keys and the cancel flag are passed unchanged to the logic layer inside
            // ExecuteAmountLogic.
            await ExecuteAmountLogic(async (logic, db) =>
            {
                await logic.CancelAreaTimingByUniKeys(groupUniKeys, isCancel);
            }, true, null, null);
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public async Task TimingOrderByInPeopleNum(int peopleNum)
        {
            // Only timer-type consumptions may start timing. Any other order property throws
            // before any amount logic runs.
            if (_orderLogic.Consumption.OrderProperty != OrderPropertyType.timer) throw new MessageException("订单类型错误");

            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Starting timing reuses the checkout path. A checkout parameter carrying only the
                // people count is built and passed to CheckoutConsumption.
                CheckoutParamVModel param = new CheckoutParamVModel
                {
                    PeopleNum = peopleNum
                };

                await logic.CheckoutConsumption(param, null);
            }, true, null, null);
        }

        /// <summary>
        /// 计时消费结账
        /// </summary>
        public async Task Checkout(CheckoutParamVModel param)
        {
            // The same CheckoutConsumption call with the same param is given both as the main
            // action and as the last callback argument of ExecuteAmountLogic.
            await ExecuteAmountLogic(async (logic, db) =>
            {
                await logic.CheckoutConsumption(param, null);
            }, true, null, async logic =>
            {
                await logic.CheckoutConsumption(param, null);
            });
        }

        /// <summary>
        /// 免单操作
        /// </summary>
        /// <param name="param">参数</param>
        /// <returns></returns>
        public async Task FreeOrder(FreeOrderParamVModel param)
        {
            // Local function shared by the two lambdas below, so both pass only the free-order
            // reason to FreeConsumption.
            Task action(ConsumptionLogic logic)
            {
                return logic.FreeConsumption(param.Reason);
            }

            await ExecuteAmountLogic((logic, db) => action(logic), true, null, logic => action(logic));
        }

        /// <summary>
        /// 零食退款 将未退款的菜退款
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task SnackRefundPrepareAmount(SnackRefundPrepareAmountParam param)
        {
            // The cancellations, refund records, status updates and batch inserts below all use
            // this transaction. CommitTran is the last step, so any exception thrown earlier,
            // including the amount mismatch, means it is never reached.
            using (var tran = _orderLogic.Orm.TranNow())
            {
                // Called with RefundPending before any other work. Here and in the approval query
                // the consumption is read through _orderLogic, while the rest of the method reads
                // it through the new logic instance.
                _orderLogic.Consumption.CheckInStatus(ConsumptionStatus.RefundPending);

                // 返回 消费支付对应的退款渠道
                Dictionary<long, decimal> consumptionPayRefunds = new Dictionary<long, decimal>();

                ConsumptionLogic logic = new ConsumptionLogic();
                decimal totalAmount = 0;

                var posOrderDishService = new PosOrderDishService();
                var posOrderFeeService = new PosOrderFeeService();
                var posConsumptionPayRefund = new PosConsumptionPayRefundService();
                var posOrderPayRefundService = new PosOrderPayRefundService();
                // The transaction's context is kept so that the cancellations and the print
                // message share the database session used by the refund writes.
                var dbContext = tran.SugarDbContext;
                // 查出该消费下是否还有未同意的订单
                (_, List<PosOrderInfo>? waitApprovalPosOrders, _) =
                    logic.GetWaitApprovalOrder(_orderLogic.Consumption.OrderBills);
                // Orders still waiting for approval are cancelled first. The logic's ORM is
                // pointed at the transaction context before each call so the cancellation runs
                // inside the transaction.
                if (waitApprovalPosOrders.HasValue())
                {
                    foreach (var waitApprovalPosOrder in waitApprovalPosOrders)
                    {
                        logic.Orm.DbContext = dbContext;
                        await logic.OrderSchedualOperate(logic, waitApprovalPosOrder, ApiProductionEnum.ApiCancel, dbContext,
                            OperationContext.Op);
                    }
                }

                // 查出数据库实际的已确认或者同意退款订单
                var posOrders = DalHelper.OrderDal.GetPosOrderInfoList(logic.Consumption.OrderBills);
                decimal data = 0;

                // First pass, over the orders read back from the database. An order's refundable
                // amount is its unrefunded dishes' RealTotalAmount plus its unrefunded non-deposit
                // fees. Example: dishes of 30 and 12, a 5 service fee and a 100 deposit give 47.
                foreach (var posOrder in posOrders)
                {
                    var orderDishesRest = posOrderDishService.GetUnRefundListByOrderId(posOrder.PosOrderId);
                    var orderFee = posOrderFeeService.GetUnRefundListByOrderId(posOrder.PosOrderId);

                    decimal orderRefundAmount = 0;
                    if (orderDishesRest.Any()) orderRefundAmount += orderDishesRest.Sum(x => x.RealTotalAmount);
                    // Only the order's non-deposit unrefunded fees are added; with none, the sum
                    // is 0.
                    orderRefundAmount += orderFee.Where(x => x.FeeType != DALLALIN.RMS.Models.Enums.FeeTypeEnmu.DepositFee).Sum(x => x.Amount);

                    totalAmount += orderRefundAmount;

                    // Each order is cancelled with its computed refund amount. Afterwards, a
                    // Confirmed or ConfirmEnable order with nothing left to refund calls
                    // CheckInStatus with Refunded on the consumption.
                    await logic.OrderSchedualOperate(logic, posOrder, ApiProductionEnum.ApiCancel, dbContext,
                        OperationContext.Op,orderRefundAmount);
                    //退款已同意已退款完毕或已确认的订单
                    if (posOrder.OrderStatus == DALLALIN.RMS.Models.Enums.OrderStatusEnmu.ConfirmEnable ||
                        posOrder.OrderStatus == DALLALIN.RMS.Models.Enums.OrderStatusEnmu.Confirmed)
                        if (orderRefundAmount == 0)
                            logic.Consumption.CheckInStatus(ConsumptionStatus.Refunded);
                }

                // Only entries with a positive RefundAmount count toward the check, and their sum
                // must equal the total over all orders. Example: orders of 47 and 13 give 60, so
                // caller amounts of 50 and 10 pass while 50 and 5 throw.
                List<ConsumptionPayData> consumptionPayDatas = param.ConsumptionPayDatas;
                consumptionPayDatas = consumptionPayDatas.Where(x => x.RefundAmount > 0).ToList();
                if (consumptionPayDatas.Sum(x => x.RefundAmount) != totalAmount)
                {
                    throw new MessageException("退款总金额对不上");
                }

                List<PosConsumptionPayInfo> payInfos = logic.Consumption.PosConsumptionPays;
                consumptionPayDatas = consumptionPayDatas.Where(x => x.RefundAmount > 0).ToList();
                List<ConsumptionPayData> addConsumptionPayData = new List<ConsumptionPayData>();
                // Each consumption payment whose OutSerialNo matches none of the caller's entries
                // is added as an extra channel with its full PayByAmount as the refundable amount.
                foreach (PosConsumptionPayInfo item in payInfos)
                {
                    ConsumptionPayData? data1 = consumptionPayDatas.FirstOrDefault(x => x.OutSerialNo == item.OutSerialNo);
                    if (data1 == null)
                    {
                        addConsumptionPayData.Add(new ConsumptionPayData
                        {
                            PosConsumptionPayId = item.PosConsumptionPayId,
                            PosConsumptionId = item.PosConsumptionId,
                            PaymentMethodId = item.PaymentMethodId,
                            PayId = item.PayId,
                            DallalinPayType = item.DallalinPayType,
                            TotalAmount = item.TotalAmount,
                            RefundPayByAmount = item.PayByAmount,
                            RefundAmount = item.PayByAmount,
                            OutSerialNo = item.OutSerialNo
                        });
                    }
                }
                // These extras join after the sum check and sit after the caller's entries, so the
                // allocation below draws on the caller's channels first.
                consumptionPayDatas.AddRange(addConsumptionPayData);

                List<PosConsumptionPayRefundInfo> posConsumptionPayRefunds = new List<PosConsumptionPayRefundInfo>();
                List<PosOrderPayRefundInfo> posOrderPayRefunds = new List<PosOrderPayRefundInfo>();
                // Second pass: each order's amount is spread over the channels in list order.
                // RefundPayByAmount is a channel's running balance and is reduced in place, so
                // whatever a channel has left carries over to the next order.
                foreach (PosOrderInfo posOrder in posOrders)
                {
                    // Recomputed by the same rule as the first pass, after the cancellations above
                    // have run.
                    decimal cacculAmount = decimal.Zero;
                    var orderDishesRest = posOrderDishService.GetUnRefundListByOrderId(posOrder.PosOrderId);
                    var orderFee = posOrderFeeService.GetUnRefundListByOrderId(posOrder.PosOrderId);

                    if (orderDishesRest.Any()) cacculAmount += orderDishesRest.Sum(x => x.RealTotalAmount);
                    cacculAmount += orderFee.Where(x => x.FeeType != DALLALIN.RMS.Models.Enums.FeeTypeEnmu.DepositFee).Sum(x => x.Amount);
                    foreach (var consumptionPayData in consumptionPayDatas)
                    {
                        // Stops once the order is fully covered and skips channels whose balance
                        // is used up. If every balance runs out first, the rest of the order gets
                        // no refund record.
                        if (cacculAmount <= 0) break;
                        if (consumptionPayData.RefundPayByAmount == 0) continue;

                        // actul is the portion of this order charged to this channel; the refund
                        // records below are written with actul.
                        decimal actul = 0;
                        // Greedy split that takes the smaller of the channel balance and the order
                        // remainder. Example: an order of 50 with balances 30 and 40 takes 30 from
                        // the first (balance 0, remainder 20), then 20 from the second (balance 20
                        // kept for later orders, remainder 0).
                        if (consumptionPayData.RefundPayByAmount >= cacculAmount)
                        {
                            actul = cacculAmount;
                            cacculAmount = 0;
                            consumptionPayData.RefundPayByAmount -= actul;
                        }
                        else
                        {
                            actul = consumptionPayData.RefundPayByAmount;
                            cacculAmount -= actul;
                            consumptionPayData.RefundPayByAmount = 0;
                        }

                        (PosConsumptionPayRefundInfo posConsumptionPayRefundInfo, PosConsumptionPayInfo posConsumptionPayInfo) = await posConsumptionPayRefund.ConsumptionPayRefund(new PosConsumptionPayRefund
                        {
                            PosConsumptionId = logic.Consumption.PosConsumptionId,
                            PosConsumptionPayId = consumptionPayData.PosConsumptionPayId,
                            PaymentMethodId = consumptionPayData.PaymentMethodId,
                            PayType = consumptionPayData.DallalinPayType,
                            Amount = actul,
                            OutSerialNo = consumptionPayData.OutSerialNo,
                            Remark = "零食退款",
                            IsRefund = false
                        }, OperationContext.AccessCode, OperationContext.Op, tran.SugarDbContext);
                        // The refund record created for this share is collected for the
                        // InstanceAsync call after the loops.
                        posConsumptionPayRefunds.Add(posConsumptionPayRefundInfo);

                        data += actul;
                        // The cancel type maps to a remark text, and any other value falls back to
                        // the snack-refund text.
                        var remark = param.CanCelType switch
                        {
                            SnackRefundPrepareAmountParam.CanCelTypes.StaffCancli => "客服取消",
                            SnackRefundPrepareAmountParam.CanCelTypes.CustomerCancli => "客户退菜甲方确认取消",
                            _ => "零食退款"
                        };

                        // One order-refund row is written per order and channel share. It is
                        // linked to the refund record just created and holds the share as
                        // AmountBill.
                        posOrderPayRefundService.BatchInsert(new PosOrderPayRefundInfo
                        {
                            PosOrderId = posOrder.PosOrderId,
                            OrderCode = posOrder.OrderCode,
                            PosConsumptionId = logic.Consumption.PosConsumptionId,
                            ConsumptionCode = logic.Consumption.ConsumptionCode,
                            PosConsumptionPayRefundId = posConsumptionPayRefundInfo.PosConsumptionPayRefundId,
                            RefundType = posOrder.OrderType,
                            AmountBill = actul,
                            ActualRefundFlag = 1,
                            CommitFlag = "C",
                            Remark = $"账单：{posOrder.OrderCode} 支付方式：{consumptionPayData.DallalinPayType}<br/>"
                        }, OperationContext.AccessCode, OperationContext.Op, tran);

                        // Discount-type shares still get refund records. Only other pay types move
                        // the consumption and order to RefundPending, save the consumption, send
                        // the refund-confirmation print message and update refund control.
                        if (consumptionPayData.DallalinPayType != SignumPayType.DISCOUNT)
                        {
                            logic.Consumption.CheckInStatus(ConsumptionStatus.RefundPending);
                            posOrder.CheckInOrderStatus(DALLALIN.RMS.Models.Enums.OrderStatusEnmu.RefundPending);
                            await DalHelper.ConsumptionDal.UpdateConsumptionAsync(logic.Consumption, tran);
                            new UnificationOrderPrintParamVModel()
                            {
                                BizOp = OperationContext.Op, dbContext = dbContext,
                                posConsumptionPayId = posConsumptionPayInfo.PosConsumptionPayId,
                                posConsumptionPayRefundId = posConsumptionPayRefundInfo.PosConsumptionPayRefundId,
                                IsManualInvokeWebSocket = true, IsAutomatic = true,
                                PosConsumptionId = logic.Consumption.PosConsumptionId
                            }.Send(Topics.支付方式退款确认打印Topics);
                            // A failure while updating refund control is logged and swallowed, so
                            // it does not stop the remaining shares or the commit.
                            try
                            {
                                await DalHelper.Aside.UpdateRefundControl(posConsumptionPayRefundInfo.Amount, tran);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(ex.Message, ex);
                            }
                        }
                    }
                }

                // The collected refund records are saved through the transaction's context before
                // the commit.
                await posConsumptionPayRefund.InstanceAsync(posConsumptionPayRefunds, tran.SugarDbContext);
                await posOrderPayRefundService.BatchInsertAsync(posOrderPayRefunds, OperationContext.AccessCode, tran);

                // Reached only after every order has been allocated and all writes above have been
                // issued without an exception.
                tran.CommitTran();
            }
        }
    }
}
