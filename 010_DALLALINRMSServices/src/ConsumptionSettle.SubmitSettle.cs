/*
 * Settles a bill in one pass. It validates the consumption, its payments and its running timers,
 * then, inside a transaction when userTran is true, marks the consumption and every order as
 * settled (status 99). It then saves payments, orders, member score and trades, updates times-card
 * tickets through the pay API, and checks that the payments add up to the amount due before
 * writing discounts, dish income and stock data. After commit it starts the score upload, writes
 * logs, posts the consumption unless it is a re-settle, and calls AfterSubmitSettle. On failure it
 * rolls back only when userTran is true; MessageException and BusinessException are rethrown, and
 * any other exception is wrapped in a BusinessException.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business;
 
using Evt.Framework.Common;
using System.Linq;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Infrastructure;
using System.Diagnostics;
using DALLALIN.RMS.DTO.DataModel;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business.Infrastructure;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using RabbitMQ.Client.Impl;
using System.Linq.Expressions;
using System.Transactions;
using System.Security.Policy;
using DALLALIN.RMS.Services.Book;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 结账数据
    /// </summary>
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// 提交账单
        /// </summary>
        public SettleResult SubmitSettle(bool userTran, bool autoEndChargeTimer, int casher = 0)
        {
            // Returns null when the bill is already settled, so callers must treat null as
            // "nothing was done".
            if (IsSettled) return null;
            StopwatchLog sw = new StopwatchLog("结账");
            sw.Start();
            Stopwatch innerSw = new Stopwatch();
            innerSw.Start();
            if (Mode != SettleMode.FoodPlatformOrder) //外卖平台单下单时会直接生成账单，生成之后再创建账单就会统一计算价格， 而上游平台的账单抹零是通过传入统一抹零后的金额，在下单时手动优惠的策略生成的账单
            {
                CheckInvoiceAmount();
                CheckValidPaymentItem(null);

                // Each payment of the whole bill goes through CheckWxOrAlipayRefundResult; if it
                // reports true, the state is refreshed and settling stops before any data is
                // written, so the cashier retries on fresh data.
                foreach (var item in ConsumptionPaymentBiz.Instance.GetByConsumptionId(MainOrder.Order.WholeBillId))
                {
                    if (CheckWxOrAlipayRefundResult(item, null, out bool needRetry))
                    {
                        Refresh();
                        throw new MessageException("系统已自动修复了一笔异常退款,请刷新后重新结账");
                    }
                }
            }

            var consumption = GetConsumptionInfo();
            // A casher of 0 (the default) or a negative value falls back to the current user's
            // StaffId.
            consumption.CreatedBy = (casher > 0 ? casher : (int)ServiceContext.Current.User.StaffId);//以上班账号最终结账的人为准
            //存在未停止的计时时不允许结账
            if (MainOrder.Order.OrderProperty == 1 && !autoEndChargeTimer)
            {
                // Runs only for orders with OrderProperty 1 when the caller did not ask to end
                // timers automatically; any timer on any order with IsStop 0 aborts before the
                // transaction starts.
                Orders.ForEach(order =>
                {
                    order.OrderTimers.ForEach(t =>
                    {
                        if (t.IsStop == 0) throw new MessageException("存在未停止的计时，不允许结账！");
                    });
                });
            }

            ValidSettle();
            if (Mode != SettleMode.FoodPlatformOrder)
            {
                ValidTicketPaymentForSettle();
            }
            LogUtil.Debug("结账检查耗时：" + innerSw.ElapsedMilliseconds + "ms"); innerSw.Restart();
            //保存结账前的消费单原始数据，用于记录异常数据
            var exceptionConsumption = ObjectCopyUtil.DeepCloneByEmit(Consumption);
            // The value is restored in the finally block, so any change made to
            // HttpClientUtil.ConcurrencyCount while settling is undone on every exit path.
            int retryCount = HttpClientUtil.ConcurrencyCount;
            try
            {
                // When userTran is false the caller owns the transaction: nothing is committed
                // here, and none of the catch blocks roll back.
                if (userTran) DbUtil.DataManager.BeginTransaction();

                // Pending pay logs of business type 1 or 2 block settling with a member-payment
                // message, and types 3 or 4 with a ticket-payment message; they must be repaired
                // in the matching payment screen first.
                var needHandleLogs = ConsumptionRmsPayLogBiz.Instance.GetNeedHandleByConsumptionId(Consumption.ConsumptionId);

                if (needHandleLogs.Exists(t => t.BusinessType == 1 || t.BusinessType == 2))
                {
                    throw new MessageException("存在会员支付数据异常，请打开会员支付界面修复~");
                }
                if (needHandleLogs.Exists(t => t.BusinessType == 3 || t.BusinessType == 4))
                {
                    throw new MessageException("存在票券支付数据异常，请打开票券支付界面修复~");
                }
                ConsumptionOrder.LockOrder(EnterOrder.Order.OrderId, new List<DiningOrderStatus>
                {
                     DiningOrderStatus.Take,
                     DiningOrderStatus.Bill
                });

                if (Mode != SettleMode.FoodPlatformOrder)
                CheckOrders();

                // The serial number is generated only on the first settle (ReSettleCount 0) and
                // never for food platform orders, so a re-settle keeps its existing number.
                if (consumption.ReSettleCount == 0 && Mode != SettleMode.FoodPlatformOrder)
                    //如果是外卖平台订单已经生成了消费单号
                    consumption.SerialNumber = OrderSerialNumBiz.Instance.GenConsumptionSerialNumber();
                consumption.BillDate = RMSDateTime.Now;
                consumption.BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
                // Status 99 is set here on the consumption and below on every order; SyncStatus is
                // reset to 0.
                consumption.ConsumptionStatus = 99;
                consumption.SyncStatus = 0;
                // isEmpty is computed once and copied to every order as 1 or 0; each order also
                // takes the consumption's bill date (as both EndTime and BillDate), business date,
                // id and member ids, so all orders of the bill share them.
                var isEmpty = IsEmptyConsumption();
                Orders.ForEach(order =>
                {
                    order.Order.IsEmptyConsumption = isEmpty ? 1 : 0;
                    order.Order.EndTime = consumption.BillDate;
                    order.Order.BillDate = consumption.BillDate;
                    order.Order.BusinessDate = consumption.BusinessDate;
                    order.Order.ConsumptionId = consumption.ConsumptionId;
                    order.Order.MemberCardId = consumption.MemberCardId;
                    order.Order.MemberId = consumption.MemberId;
                    order.Order.OrderStatus = 99;
                });
                if (Mode == SettleMode.SnackDining)
                {
                    // Snack dining saves MainOrder's dishes now with IsUseTran false, no kitchen
                    // print and no price check; a take number is generated only when the entry
                    // order has none.
                    BusinessService.Instance.CreateDiningOrderDish(new SaveOrderDishViewModel
                    {
                        OrderIds = new List<long> { MainOrder.Order.OrderId },
                        OrderDishes = MainOrder.Dishes,
                        IsPrintKit = false,
                        IsAllowBill = false,
                        IsSnack = true,
                        IsUseTran = false,
                        NeedCheckPrice = false
                    });
                    if (string.IsNullOrWhiteSpace(EnterOrder.Order.SnackTakeNumber))
                    {
                        EnterOrder.Order.SnackTakeNumber = OrderSerialNumBiz.Instance.GenSnackTakeNumber();
                    }
                    EnterOrder.Order.OrderDishCount = 1;
                }
                //判断订单是哪一种营业市别规则，目前有一天一单和员工班次（注：当日已结账的单，自动暂结重算时，不更新）
                if (Mode == SettleMode.SnackDining
                    || Mode == SettleMode.FoodPlatformOrder
                    || Mode == SettleMode.SnackSendDish)
                {
                    // For snack, food platform and snack send-dish modes, the timespan covering
                    // the current time is written to both the consumption and the entry order; if
                    // none matches, both keep their previous value.
                    var currentBusinessTimespan = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(RMSDateTime.Now);
                    if (currentBusinessTimespan != null)
                    {
                        consumption.BusinessTimespanId = EnterOrder.Order.BusinessTimespanId = currentBusinessTimespan.BusinessTimespanId;
                    }
                }
                var systemStrategy = new SystemKeyValueCollect();
                // The system rule can overwrite BusinessTimespanId again: ByCreateTime uses the
                // timespan at the current time, and ByLoginChoose uses the one configured for the
                // current staff, changing nothing when no entry exists (id 0).
                if (systemStrategy.OrderBusinessTimespanBelongRule() == OrderBusinessTimespanBelongRuleType.ByCreateTime)
                {
                    var businessTimespan = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(RMSDateTime.Now);
                    ConsumptionBiz.Instance.ModifyBusinessTimespan(false, consumption, businessTimespan);
                    consumption.BusinessTimespanId = businessTimespan.BusinessTimespanId;
                    LogUtil.WriteBizLog(string.Format("消费单{0}[{1}]，根据结账时间自动更新营业市别:{2}", consumption.SerialNumber, consumption.ConsumptionId, businessTimespan.Name));
                }
                else if (systemStrategy.OrderBusinessTimespanBelongRule() == OrderBusinessTimespanBelongRuleType.ByLoginChoose)
                {
                    var timespanId = systemStrategy.OrderBusinessTimespanBelongRuleConfig().Find(x => x.StaffId == ServiceContext.Current.User.StaffId)?.BusinessTimespanId ?? 0;
                    if (timespanId > 0)
                    {
                        var businessTimespan = BusinessTimeSpanBiz.Instance.GetBusinessTimespan(timespanId);
                        ConsumptionBiz.Instance.ModifyBusinessTimespan(false, consumption, businessTimespan);
                        consumption.BusinessTimespanId = businessTimespan.BusinessTimespanId;
                        LogUtil.WriteBizLog(string.Format("消费单{0}[{1}]，根据员工选择的市别自动更新营业市别:{2}", consumption.SerialNumber, consumption.ConsumptionId, businessTimespan.Name));
                    }
                }
                // Payments are settled before orders; the returned list is reused below for ticket
                // income, score, the amount check and the exception log.
                var consumptionPayments = SettlePayments(consumption);
                SettleOrders(consumption);

                //读取会员等级、保存积分
                SettleConsumption();

                if (Mode == SettleMode.Restaurant)
                {
                    //更改所有台桌状态
                    TableBiz.Instance.Settle(Orders.Select(o => o.Order).ToList());
                }

                //使用次卡券
                List<TickPaymentModel> timesTicketList = new List<TickPaymentModel>();
                // Collects tickets paid as Voucher with TicketPatternType 5 that carry TicketData.
                foreach (var usedPaymentItem in UsedPaymentItems)
                {
                    if (usedPaymentItem.PatternType == PaymentPatternType.Voucher && usedPaymentItem.TicketPatternType == 5 && usedPaymentItem.TicketData != null)
                    {
                        timesTicketList.Add(usedPaymentItem.TicketData);
                    }
                }
                if (timesTicketList.Count > 0)
                {
                    List<TicketAndTimesParams> tickTimes = new List<TicketAndTimesParams>();
                    foreach (TickPaymentModel ticket in timesTicketList)
                    {
                        // The current use count is the ceiling of the quantity of dishes redeemed
                        // by this ticket (IsFreeDish 3, package children excluded), e.g. 1.5 gives
                        // 2; only tickets whose count differs from the number stored in the
                        // payment's Remark are sent to the pay API.
                        decimal thisDishCount = Dishes.Where(o => !o.IsPackageDishChild && o.IsFreeDish == 3 && o.CouponOfferId == ticket.TicketId).Sum(o => o.DishNum);
                        var currentPayment = consumptionPayments.Find(o => o.TicketId == ticket.TicketId);
                        int historyConsumeTimes = TryConvertUtil.ToInt(currentPayment?.Remark);
                        int currentConsumeTimes = (int)Math.Ceiling(thisDishCount);
                        if (historyConsumeTimes != currentConsumeTimes)
                        {
                            tickTimes.Add(new TicketAndTimesParams { TicketId = (uint)ticket.TicketId, ConsumeTimes = currentConsumeTimes });
                        }
                        if (currentPayment != null)//重新计算次卡券销售收入
                        {
                            // Sale income is recalculated with the current use count and saved by
                            // passing the field name SaleIncome.
                            currentPayment.SaleIncome = VoucherPaymentItem.CalcTimesTicketSaleIncome(currentPayment.PaymentTypeId, ticket, currentConsumeTimes, currentPayment.PaymentMoney);
                            ConsumptionPaymentBiz.Instance.UpdateConsumptionPayment(currentPayment, "SaleIncome");
                        }
                    }
                    if (tickTimes.Count > 0)
                    {
                        var rmsLog = RMSPayApiService.CreateUpdateTimesTicketPayLog(tickTimes, consumption.ConsumptionId, consumption.CreatedBy);
                        int updateRetryCount = 0;
                        // Allows up to 21 attempts (counter 0 to 20), 200 ms apart; Success or
                        // Failed ends the loop without an exception, and only running out of
                        // attempts (counter 21) throws and rolls back.
                        while (updateRetryCount <= 20)
                        {
                            var updateResult = new RMSPayApiService(rmsLog, this).Handle();
                            if (updateResult == RMSPayApiService.PayApiBusinessStatus.Success || updateResult == RMSPayApiService.PayApiBusinessStatus.Failed) { break; }
                            updateRetryCount++;
                            System.Threading.Thread.Sleep(200);
                        }
                        if (updateRetryCount > 20)
                        {
                            throw new MessageException("更新次卡券失败！");
                        }
                    }
                }

                // The score is computed before SettleMember, which receives it; it is stored on
                // the consumption only when both a member card and a member are set, otherwise the
                // consumption's score is 0.
                var score = CalcScore(consumption, consumptionPayments);
                var scoreInfo = SettleMember(consumption, consumptionPayments, score);
                if (score >= 0 && consumption.MemberCardId > 0 && consumption.MemberId > 0)
                {
                    ConsumptionBiz.Instance.UpdateScore(consumption.ConsumptionId, score);
                    consumption.Score = score;
                }
                else
                {
                    consumption.Score = 0;
                }

                //保存交易记录（会员交易记录、会员充值记录、实体卡交易记录）
                SettleConsumptionMemberTrade(consumption, MemberCardInfo);

                // The consumption's sale income is the sum over all payments, so it includes the
                // times-ticket income recalculated above.
                consumption.SaleIncome = consumptionPayments.Sum(o => o.SaleIncome);
                consumption.TerminalId = ServiceContext.Current.RequestTerminal.TerminalId;
                // When something is due, the payments must add up to it exactly; e.g. due 100 with
                // payments 60 and 30 gives -10, so the state is refreshed and settling aborts.
                if (consumption.NeedPayAmount > decimal.Zero)
                {
                    if (consumptionPayments.Sum(o => o.PaymentMoney) - consumption.NeedPayAmount != decimal.Zero)
                    {
                        Refresh();
                        throw new MessageException("支付数据错误,请重试");
                    }
                }
                //抹零折扣方案
                var discountSchemes = string.Empty;
                var clearEraseDiscount = string.Empty;
                // Dishes are copied into OrderDish objects for the discount lookup, which returns
                // the scheme id and fills the description through its out parameter.
                var dishes = Dishes.Select(a =>
                {
                    return ObjectCopyUtil.CopyFrom<OrderDishViewModel, OrderDish>(a);
                }).ToList();
                var discountSchemeId = ConsumptionBiz.Instance.GetConsumptionDiscountDesc(Orders, dishes, MainOrder.Order, out discountSchemes, out clearEraseDiscount);
                consumption.DiscountSchemeId = discountSchemeId;
                consumption.DiscountDesc = discountSchemes;
                // The consumption is saved only after every field above has been set.
                ConsumptionBiz.Instance.UpdateConsumption(consumption);
                CalcPackageDishSaleAmount();
                CalcDishSaleIncome(consumption);
                InsertImsBomForSettle(consumption.ConsumptionId);
                AddRepaymentConsumption(consumption, consumptionPayments);
                // Timers still running here can exist only when autoEndChargeTimer was true or
                // OrderProperty is not 1; they are stopped and saved one by one.
                Orders.ForEach(order =>
                {
                    order.OrderTimers.ForEach(t =>
                    {
                        if (t.IsStop == 0)
                        {
                            t.IsStop = 1;
                            DiningOrderTimerBiz.Instance.ModifyDiningOrderTimer(t);
                        }
                    });
                });

                // Hang-order dishes of every order in the bill are deleted.
                HangOrderDishBiz.Instance.DeleteByOrderId(Orders.Select(t => t.Order.OrderId).ToList());
                SettleResult result = new SettleResult();
                result.MainOrderId = MainOrder.Order.OrderId;
                result.ConsumptionId = consumption.ConsumptionId;
                result.IsKitchenPrint = IsKitchenPrint;
                result.ScoreInfo = scoreInfo;
                // Kitchen print data is built only when IsKitchenPrint is set; non-restaurant
                // modes that do not print get a log line instead.
                if (IsKitchenPrint)
                {
                    result.KitchenPrintData = BusinessService.Instance.PrintKitBill(GetPrintOrderCollection(), IsKitchenPrint,
                        false);
                }
                else if (Mode != SettleMode.Restaurant) //快餐、快餐外卖等 结账不打印的话进行日志记录
                {
                    LogUtil.WriteBizLog($"快餐单号:{consumption.SerialNumber},订单id:{consumption.ConsumptionId},下单不打印");
                }
                LogExceptionData(exceptionConsumption, consumptionPayments);

                foreach (var order in Orders)
                {
                    //消减过单处理
                    KdsCrossDishBiz.Instance.Settle(order.Dishes.Select(t => t.OrderDishId).ToList(), order.Table, order.Order, consumption);
                }
                // The cached member card gains the score only when it is positive, in both Score
                // and TotalScore.
                if (MemberCardInfo != null && score > 0)
                {
                    MemberCardInfo.Score += score;
                    MemberCardInfo.TotalScore += score;
                    MemberBiz.Instance.WriteMemberCardToDbCache(MemberCardInfo);
                }
                // The score upload starts on a background task only after commit and only on the
                // userTran path, so no upload is started here when the caller owns the
                // transaction.
                if (userTran)
                {
                    DbUtil.DataManager.CommitTransaction();
                    if (scoreInfo != null)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            RMSPayApiService.UploadMemberScore(scoreInfo);
                        });
                    }
                }
                LogUtil.Debug("结账保存耗时：" + innerSw.ElapsedMilliseconds + "ms"); innerSw.Restart();

                // Failures here are swallowed: the bill is already saved, and an exception
                // reaching the outer catch would report the settle as failed.
                try
                {
                    LogUtil.WriteBizLog($"结账成功，消费单号：{consumption.SerialNumber}，应收金额：{CommonUtil.ToFixedStr(consumption.NeedPayAmount)}");
                    AddLogBySettle(consumption, string.Join(",", Orders.Select(t => t.Table.TableName)));
                }
                catch
                {

                }
                // PostConsumption receives deep copies, so it does not work on the same objects
                // this method keeps using; its errors are only logged.
                try
                {
                    //异步上传消费记录
                    if (!IsReSettle)
                    {
                        PostConsumption(ObjectCopyUtil.DeepCloneByEmit(consumption), ObjectCopyUtil.DeepCloneByEmit(consumptionPayments), ObjectCopyUtil.DeepCloneByEmit(MainOrder.Dishes));
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("结账上传商场数据出现异常！", ex);
                }

                if (Mode == SettleMode.SnackDining)
                {
                    // Only snack dining saves the current order for reloading.
                    SaveCurrentOrderToLoad();
                }
                sw.Stop();
                LogUtil.Debug("结账日志及打印耗时：" + innerSw.ElapsedMilliseconds + "ms"); innerSw.Restart();
                var tableList = new List<DiningTableViewModel>();
                // Collects the table of each order for AfterSubmitSettle; an empty or null order
                // list gives an empty list.
                if (Orders != null && Orders.Count > 0)
                {
                    Orders.ForEach(order =>
                    {
                        tableList.Add(order.Table);
                    });
                }
                // Runs last, inside the try; its own errors are caught inside it and cannot fail
                // the settle.
                AfterSubmitSettle(consumption.ConsumptionId, tableList);
                return result;
            }
            catch (MessageException ex)
            {
                // Business errors roll back only when this method opened the transaction, are
                // logged, and are rethrown unchanged to the caller.
                if (userTran) DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("结账异常！", ex);
                throw ex;
            }
            catch (BusinessException ex)
            {
                if (userTran) DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("结账异常！", ex);
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other error clears the connection pools first, then rolls back when userTran
                // is true; the rollback text starts the new message, and it is empty when userTran
                // is false.
                var tran_result = string.Empty;
                DbUtil.ClearPools(ex);// 回滚前先清除连接池
                if (userTran)
                    tran_result = RollbackTran(false, exception: ex);
                LogUtil.Error("结账异常！", ex);

                throw new BusinessException(tran_result + ",详情请参阅日志");
            }
            finally
            {
                // Runs on success and on every failure path.
                HttpClientUtil.ConcurrencyCount = retryCount;
            }
        }

        /// <summary>
        /// Creates a settle task for consumptionId in each of four external services in turn; if
        /// IsOpenTableWithTurnOnLight is set, it then turns on the light for each table on a
        /// background task. Any exception is logged and swallowed, so a failure in one service
        /// skips the calls after it but never fails the settle.
        /// </summary>
        private void AfterSubmitSettle(long consumptionId, List<DiningTableViewModel> tableList)
        {
            try
            {
                KbdService.Instance.CreatedSettleTask(consumptionId);
                YidingService.Instance.CreatedSettleTask(consumptionId);
                YmsService.Instance.CreatedSettleTask(consumptionId);
                WklService.Instance.CreatedSettleTask(consumptionId);
                if (ConfigUtil.IsOpenTableWithTurnOnLight)
                {
                    // The light calls run off the settling thread; exceptions inside the task do
                    // not reach this catch.
                    Task.Factory.StartNew(() =>
                    {
                        if (tableList != null && tableList.Count > 0)
                        {
                            tableList.ForEach(table =>
                            {
                                ExternalDeviceService.Instance.AutoTurnOnLight(table.TableSerial, 2);
                            });
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("撤销开台的其他操作error", ex);
            }
        }
    }
}
