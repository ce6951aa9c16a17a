/*
 * Fetches one page of incremental third-party takeout data, upserts its orders, and replays its
 * events as local order operations. It then reports which event ids succeeded or failed and moves
 * a static in-memory event checkpoint forward. Every operation goes through ExecuteOrderOperation,
 * whether it comes from a sync event, from OperateOrderAsync (which calls the platform API first)
 * or from a due scheduled task. ValidateOperationAsync decides whether the operation is already
 * done or is allowed. A per-operation database step and the status update commit together in one
 * transaction, and an optional follow-up step runs after the commit. Follow-ups can chain: a
 * received order may auto-accept, an accept may start cooking or schedule a task, and starting
 * cooking prints tickets.
 */
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.NotifyMsg;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Business.Dals;
using Newtonsoft.Json;
using SqlSugar;
using System.Diagnostics;

namespace DALLALIN.RMS.Business.Services.ThirdTakeout
{
    /// <summary>
    /// The only instance state is the API client, so separate instances behave the same and share
    /// the checkpoint through the static fields below.
    /// </summary>
    public class ThirdTakeoutService
    {
        /// <summary>
        /// Client used for three calls: the sync package page, reporting event handling status, and
        /// the platform-side order operation in OperateOrderAsync.
        /// </summary>
        private readonly ThirdTakeoutApi _thirdTakeoutApi;
        /// <summary>
        /// Static and held only in memory, so all instances read and write one checkpoint. It
        /// starts at 0, and ManualIncrementalSync refuses to run until a sync has stored a positive
        /// value.
        /// </summary>
        private static long _lastEventId = 0;
        /// <summary>
        /// Guards every read and write of _lastEventId, so a sync on one thread and a manual sync
        /// on another see a whole value.
        /// </summary>
        private static readonly object _checkpointLock = new object();

        public ThirdTakeoutService()
        {
            _thirdTakeoutApi = new ThirdTakeoutApi();
        }

        /// <summary>
        /// 同步第三方外卖订单数据
        /// </summary>
        public async Task SyncThirdTakeout()
        {
            // Times the whole run for the completion log; the finally block stops it on both
            // success and failure.
            var stopwatch = Stopwatch.StartNew();
            try
            {
                LogUtil.Debug("开始同步外卖订单");

                // 本地最后事件ID
                var lastEventId = GetLastEventId();
                // Only one page is requested per call, so a backlog larger than the page size is
                // drained over several calls, each starting from the checkpoint the previous call
                // stored.
                LogUtil.Info($"本地最后事件ID: {lastEventId}");

                await SyncActiveOrders(lastEventId);

                LogUtil.Info($"同步第三方外卖订单数据完成，总耗时: {stopwatch.ElapsedMilliseconds}ms");
            }
            catch (Exception ex)
            {
                LogUtil.Error("同步第三方外卖订单数据失败", ex);
                // Rethrown after logging so the scheduler or caller sees the failure. The
                // checkpoint was not moved, so the next run asks for the same range again.
                throw;
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// 增量同步订单数据
        /// </summary>
        private async Task SyncActiveOrders(long sinceEventId)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                LogUtil.Info($"开始增量同步数据，从EventId: {sinceEventId}");

                // Asks for events after SinceEventId, at most 500 per page. With a checkpoint of 0
                // the platform is asked from the start.
                var request = new ThirdTakeoutSyncPackageRequestModel
                {
                    SinceEventId = sinceEventId,
                    PageSize = 500,
                };

                var response = await _thirdTakeoutApi.GetSyncPackagePage(request);

                // 保存订单数据
                if (response?.Orders.Count > 0)
                {
                    // Orders are saved before events are replayed. ValidateOperationAsync loads
                    // each event's order from the local store and throws when it is missing, so an
                    // event for an order that arrives in the same page needs the upsert done
                    // first. A failing upsert rethrows, which aborts the rest of this sync and
                    // leaves the checkpoint unchanged.
                    await SaveOrders(response.Orders);
                    LogUtil.Info($"增量同步活跃订单成功，数量: {response.Orders.Count}");
                }

                // 保存订单事件
                if (response?.OrderEvents?.Count > 0)
                {
                    // Errors in individual events are caught inside SaveOrderEvents. If reporting
                    // the event status to the server throws, the exception reaches the catch below
                    // and the checkpoint is not advanced.
                    await SaveOrderEvents(response.OrderEvents);
                    LogUtil.Info($"增量同步订单事件成功，数量: {response.OrderEvents.Count}");
                }

                // 更新本地最后处理的事件ID
                if (response?.LastEventId > 0)
                {
                    // Advanced only when the server returns a positive id and everything above
                    // finished without throwing. For example, a page ending at event 1200 makes
                    // the next call send SinceEventId 1200.
                    UpdateLocalCheckpoint(response.LastEventId);
                }

                LogUtil.Info($"增量数据同步完成，总耗时: {stopwatch.ElapsedMilliseconds}ms");
            }
            catch (Exception ex)
            {
                LogUtil.Error("增量数据同步失败", ex);
                throw;
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// 保存活跃订单到本地
        /// </summary>
        private async Task SaveOrders(List<TpThirdTakeoutOrderInfo> orders)
        {
            try
            {
                foreach (var order in orders)
                {
                    // Upserts run one at a time, each through a fresh business object. The first
                    // failure stops the loop, while orders already upserted stay saved.
                    await new ThirdTakeoutBusiness().UpsertOrder(order);
                }

                LogUtil.Info($"本地保存订单成功，数量: {orders.Count}");
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存订单到本地失败", ex);
                throw;
            }
        }

        /// <summary>
        /// 保存订单事件到本地
        /// </summary>
        private async Task SaveOrderEvents(List<TpThirdTakeoutOrderEventInfo> orderEvents)
        {
            // Event ids sorted by outcome, sent back to the server in one call after all groups
            // are processed.
            var successEvents = new List<long>();
            var failedEvents = new List<long>();

            // 按订单分组处理事件
            var eventGroups = orderEvents.GroupBy(e => e.OrderId);
            // Each group holds one order's events, sorted by event Id so that order's operations
            // are validated and applied in event order. For example, ids 10 and 12 for the same
            // order run as 10 then 12 even if the page lists 12 first. Groups themselves run in
            // the order their first event appears.
            foreach (var group in eventGroups)
            {
                var orderId = group.Key;
                var events = group.OrderBy(e => e.Id).ToList();

                foreach (var evt in events)
                {
                    try
                    {
                       // The raw event type is cast straight to the operation enum. A value with
                       // no case in ValidateOperationAsync reaches its default branch, throws and
                       // is counted as failed.
                       var actionType = (ThirdTakeoutOperationType)evt.EventType;
                       
                       LogUtil.Info($"处理事件: EventId={evt.Id}, 类型={actionType.GetDescription()}");

                       // No transaction is passed, so each event opens its own transaction in
                       // ThirdTakeoutOperate. An event whose operation was already applied returns
                       // without error and is reported as a success, so replaying the same event
                       // is harmless.
                       await ExecuteOrderOperation(orderId, (ThirdTakeoutOperationType)actionType);

                       successEvents.Add(evt.Id);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"处理事件失败: EventId={evt.Id}, Type={evt.EventType}", ex);
                        // A failure does not stop later events of the same order. The next event
                        // is validated against whatever state the failed one left, so it may fail
                        // validation too.
                        failedEvents.Add(evt.Id);
                    }
                }
            }

            // 通知服务端事件处理状态
            await _thirdTakeoutApi.UpdateEventHandleStatus(new ThirdTakeoutEventUpdateRequestModel
            {
                SuccessEventIds = successEvents,
                FailedEventIds = failedEvents,
            });
        }

        /// <summary>
        /// 获取最后事件ID
        /// </summary>
        public long GetLastEventId()
        {
            // Reads the shared checkpoint under the lock. The catch returns 0, which callers treat
            // as having no checkpoint.
            try
            {
                lock (_checkpointLock)
                {
                    return _lastEventId;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取最后事件ID失败", ex);
                return 0;
            }
        }

        /// <summary>
        /// 更新本地检查点
        /// </summary>
        private void UpdateLocalCheckpoint(long lastEventId)
        {
            // Stores the checkpoint under the lock. Errors are only logged and not rethrown, so a
            // sync that has finished its saves still completes.
            try
            {
                lock (_checkpointLock)
                {
                    _lastEventId = lastEventId;
                }
                LogUtil.Info($"更新内存检查点成功: {lastEventId}");
            }
            catch (Exception ex)
            {
                LogUtil.Error($"更新内存检查点失败: {lastEventId}", ex);
            }
        }

        /// <summary>
        /// 验证订单操作是否有效
        /// </summary>
        /// <param name="takeoutOrderId">订单ID</param>
        /// <param name="operateType">操作类型</param>
        /// <returns>验证结果元组：(是否已执行过操作, 订单对象), 如果验证失败则抛出异常</returns>
        /// <exception cref="MessageException">当订单验证失败时抛出，包含详细的错误信息</exception>
        private async Task<(bool IsOperated,TpThirdTakeoutOrderInfo Order)> ValidateOperationAsync(long takeoutOrderId, ThirdTakeoutOperationType operateType)
        {
            // Loads the order fresh from the store, so the checks below see the state committed by
            // any earlier operation, including one from an earlier event of the same sync.
            var order = await new ThirdTakeoutBusiness().GetOrderById(takeoutOrderId);
            if (order == null)
            {
                throw new MessageException($"订单验证失败: 订单ID={takeoutOrderId}, 操作类型={operateType}, 原因: 订单不存在");
            }

            // 获取订单当前状态
            var currentOrderStatus = (ThirdTakeoutOrderStatus)order.OrderStatus;
            // Raw integer status fields are cast to their enums. Several checks below use <, > or
            // >=, so they depend on the numeric ordering of those enum values.
            var currentAcceptStatus = (ThirdTakeoutAcceptStatus)order.AcceptStatus;
            var currentCookStatus = (ThirdTakeoutCookStatus)order.CookStatus;
            var currentMealStatus = (ThirdTakeoutMealStatus)order.MealStatus;
            var currentDeliveryStatus = (ThirdTakeoutDeliveryStatus)order.DeliveryStatus;
            var currentRefundStatus = (ThirdTakeoutRefundStatus)order.RefundStatus;

            // isOperated is tested before canDo, so repeating an operation that is already done
            // returns without error. For example, Accept on an order already Accepted returns
            // (true, order), while Accept on a Rejected order has both flags false and throws.
            bool isOperated = false;
            bool canDo = false;
            // 根据操作类型验证订单状态是否允许该操作
            switch (operateType)
            {
                // Receiving an order is allowed only while acceptance is Pending. Any later
                // acceptance state counts as already received.
                case ThirdTakeoutOperationType.RecOrder:
                    canDo = currentAcceptStatus == ThirdTakeoutAcceptStatus.Pending;
                    isOperated = currentAcceptStatus > ThirdTakeoutAcceptStatus.Pending;
                    break;
                case ThirdTakeoutOperationType.Accept:
                    isOperated = currentAcceptStatus == ThirdTakeoutAcceptStatus.Accepted;
                    canDo = currentAcceptStatus == ThirdTakeoutAcceptStatus.Pending;
                    break;
                case ThirdTakeoutOperationType.UnAccept:
                    isOperated = currentAcceptStatus == ThirdTakeoutAcceptStatus.Rejected;
                    canDo = currentAcceptStatus == ThirdTakeoutAcceptStatus.Pending;
                    break;
                case ThirdTakeoutOperationType.StartCook:
                    // Starting cooking needs the order accepted and cooking still Pending. Any
                    // cooking state past Pending counts as already started.
                    isOperated = currentCookStatus > ThirdTakeoutCookStatus.Pending;
                    canDo = currentAcceptStatus == ThirdTakeoutAcceptStatus.Accepted && currentCookStatus == ThirdTakeoutCookStatus.Pending;
                    break;
                case ThirdTakeoutOperationType.CompleteCook:
                    isOperated = currentCookStatus == ThirdTakeoutCookStatus.Completed;
                    // Completing cooking is allowed only from Preparing, so StartCook must come
                    // before CompleteCook.
                    canDo = currentAcceptStatus == ThirdTakeoutAcceptStatus.Accepted && currentCookStatus == ThirdTakeoutCookStatus.Preparing;
                    break;
                case ThirdTakeoutOperationType.Meal:
                    isOperated = currentMealStatus > ThirdTakeoutMealStatus.Pending;
                    canDo = currentAcceptStatus == ThirdTakeoutAcceptStatus.Accepted && currentMealStatus == ThirdTakeoutMealStatus.Pending;
                    break;
                case ThirdTakeoutOperationType.Delivery:
                    // Delivery needs acceptance, a meal in Prepared state and delivery still
                    // Pending. Any delivery state past Pending counts as already done.
                    isOperated = currentDeliveryStatus > ThirdTakeoutDeliveryStatus.Pending;
                    canDo = currentAcceptStatus == ThirdTakeoutAcceptStatus.Accepted &&
                            currentMealStatus == ThirdTakeoutMealStatus.Prepared && currentDeliveryStatus == ThirdTakeoutDeliveryStatus.Pending;
                    break;
                case ThirdTakeoutOperationType.Complete:
                    isOperated = currentDeliveryStatus == ThirdTakeoutDeliveryStatus.Completed;
                    // Completion is allowed only from Shipped, so Delivery must have run first.
                    canDo = currentAcceptStatus == ThirdTakeoutAcceptStatus.Accepted &&
                            currentDeliveryStatus == ThirdTakeoutDeliveryStatus.Shipped;
                    break;
                case ThirdTakeoutOperationType.Cancelled:
                    isOperated = currentOrderStatus == ThirdTakeoutOrderStatus.Cancelled;
                    // Cancellation is allowed from every state except Cancelled itself, which is
                    // reported as already done instead of as an error.
                    canDo = !(currentOrderStatus == ThirdTakeoutOrderStatus.Cancelled);
                    break;
                case ThirdTakeoutOperationType.RefundApply:
                    // A refund application is allowed only when no refund has started. Processing
                    // or any later refund state counts as already applied.
                    isOperated = currentRefundStatus >= ThirdTakeoutRefundStatus.Processing;
                    canDo = currentRefundStatus == ThirdTakeoutRefundStatus.None;
                    break;
                case ThirdTakeoutOperationType.AgreeRefund:
                    isOperated = currentRefundStatus >= ThirdTakeoutRefundStatus.Completed;
                    // Agreeing to a refund is allowed from Processing and also from None, so it
                    // can run without a prior RefundApply. Completed or any later state counts as
                    // already done.
                    canDo = currentRefundStatus == ThirdTakeoutRefundStatus.Processing || currentRefundStatus == ThirdTakeoutRefundStatus.None;
                    break;
                case ThirdTakeoutOperationType.RejectRefund:
                    isOperated = currentRefundStatus == ThirdTakeoutRefundStatus.Rejected;
                    canDo = currentRefundStatus == ThirdTakeoutRefundStatus.Processing;
                    break;
                case ThirdTakeoutOperationType.OrderBackExceptionOrder://收到异常退单
                    // Allowed only while the order status is below Completed. At Completed or
                    // later it is treated as already done.
                    isOperated = currentOrderStatus >= ThirdTakeoutOrderStatus.Completed;
                    canDo = currentOrderStatus < ThirdTakeoutOrderStatus.Completed;
                    break;
                // Unknown operation types throw before the isOperated and canDo checks, so they
                // never return a result.
                default:
                    throw new MessageException($"订单验证失败: 订单ID={takeoutOrderId}, 操作类型={operateType.GetDescription()}, 原因: 未知的操作类型");
            }

            if (isOperated)
            {
                LogUtil.Warn($"订单ID={takeoutOrderId}, 操作类型={operateType.GetDescription()}已执行过执行");
                return (true,order);
            }

            if (!canDo)
            {
                // The same message is logged and thrown, so it appears both in the log and in the
                // exception the caller or sync loop sees.
                LogUtil.Error($"订单验证失败: 订单ID={takeoutOrderId}, 操作类型={operateType.GetDescription()}, 原因: 当前订单状态不允许执行 '{operateType.GetDescription()}' 操作");
                throw new MessageException($"订单验证失败: 订单ID={takeoutOrderId}, 操作类型={operateType.GetDescription()}, 原因: 当前订单状态不允许执行 '{operateType.GetDescription()}' 操作");
            }

            return (false,order);
        }

        /// <summary>
        /// Decides the IsCallThirdApi flag that OperateOrderAsync sends. Only these five operations
        /// set it to true. Every other type, such as the StartCook issued after an accept, still
        /// calls the platform API, but with the flag false.
        /// </summary>
        private bool IsCallThirdPlatform(ThirdTakeoutOperationType operateType)
        {
            switch (operateType)
            {
                case ThirdTakeoutOperationType.Accept:
                case ThirdTakeoutOperationType.UnAccept:
                case ThirdTakeoutOperationType.Meal:
                case ThirdTakeoutOperationType.AgreeRefund:
                case ThirdTakeoutOperationType.RejectRefund:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes raw integer codes into the in-memory order right before ThirdTakeoutOperate saves
        /// it. These codes must match the enum values ValidateOperationAsync compares against. Meal
        /// writes the same CookStatus code as CompleteCook, so a meal that goes out also marks
        /// cooking finished. Operation types without a case leave the order unchanged.
        /// </summary>
        private static void ChangeOrderStatus(TpThirdTakeoutOrderInfo order, ThirdTakeoutOperationType operateType)
        {
            switch (operateType)
            {
                case ThirdTakeoutOperationType.RecOrder:
                    order.OrderStatus = 0;
                    order.AcceptStatus = 0;
                    break;
                case ThirdTakeoutOperationType.Accept:
                    order.OrderStatus = 1;
                    order.AcceptStatus = 1;
                    break;
                case ThirdTakeoutOperationType.UnAccept:
                    order.AcceptStatus = 2;
                    order.OrderStatus = 5;
                    break;
                case ThirdTakeoutOperationType.StartCook:
                    order.CookStatus = 1;
                    break;
                case ThirdTakeoutOperationType.CompleteCook:
                    order.CookStatus = 2;
                    break;
                case ThirdTakeoutOperationType.Meal:
                    order.MealStatus = 2;
                    order.CookStatus = 2;
                    order.OrderStatus = 2;
                    break;
                case ThirdTakeoutOperationType.Delivery:
                    order.DeliveryStatus = 1;
                    break;
                case ThirdTakeoutOperationType.Complete:
                    order.OrderStatus = 2;
                    order.DeliveryStatus = 2;
                    break;
                case ThirdTakeoutOperationType.Cancelled:
                    order.OrderStatus = 5;
                    break;
                case ThirdTakeoutOperationType.RefundApply:
                    order.RefundStatus = 1;
                    break;
                case ThirdTakeoutOperationType.AgreeRefund:
                    order.OrderStatus = 3;
                    order.RefundStatus = 2;
                    break;
                case ThirdTakeoutOperationType.RejectRefund:
                    order.OrderStatus = 4;
                    order.RefundStatus = 3;
                    break;
                case ThirdTakeoutOperationType.OrderBackExceptionOrder:
                    order.OrderStatus = 2;
                    break;
            }
        }

        //操作通知商家处理异常情况
        private bool IsNotifyMerchNotifyException(ThirdTakeoutOperationType operateType)
        {
           return operateType == ThirdTakeoutOperationType.AgreeRefund|| operateType == ThirdTakeoutOperationType.RejectRefund;
        }

        private bool IsStatusAllowed(int primaryStatus, int secondaryStatus, int extraStatus)
        {
            return primaryStatus == 0 || primaryStatus == 1 && (secondaryStatus <= 2 || extraStatus == 0);
        }

        /// <summary>
        /// 操作订单
        /// </summary>
        /// <param name="request">订单操作请求模型</param>
        /// <returns></returns>
        public async Task OperateOrderAsync(ThirdOrderOperateRequestModel request)
        {
            // The platform is called first and the local operation runs only if the platform
            // succeeds. A platform rejection leaves local data untouched. A local failure after a
            // platform success is logged and rethrown, and the platform-side change remains.
            try
            {
                // Logs with null-conditional access because this runs before the null check below.
                LogUtil.Info($"开始执行订单操作: 订单ID={request?.OrderId}, 操作类型={request?.OperationType}");

                if (request == null)
                {
                    throw new MessageException("参数错误");
                }

                if (request.OrderId <= 0)
                {
                    throw new MessageException("参数错误: 订单ID无效");
                }
               

                #region 先调用第三方

                // Overwrites any IsCallThirdApi value the caller set, so the flag always comes
                // from the operation type.
                request.IsCallThirdApi = IsCallThirdPlatform(request.OperationType);
                var resonse = await _thirdTakeoutApi.OperateOrder(request);
                if (!resonse.IsSuccess)
                {
                    // A failure with no message is thrown with an empty string.
                    throw new MessageException(resonse.Message ?? "");
                }

                #endregion

                // No outer transaction is passed, so ThirdTakeoutOperate opens its own.
                // ExtendParams carries operation-specific JSON, such as the reject reason or the
                // refund print choice.
                await ExecuteOrderOperation(request.OrderId, request.OperationType, null, request.ExtendParams);



                LogUtil.Info($"订单操作执行成功: 订单ID={request.OrderId}, 操作类型={request.OperationType}");
            }
            catch (Exception ex)
            {
                LogUtil.Error($"订单操作异常: 订单ID={request?.OrderId}, 操作类型={request?.OperationType}, 错误: {ex.Message}", ex);
                throw;
            }
        }

        /// <summary>
        /// 执行订单操作
        /// </summary>
        public async Task ExecuteOrderOperation(long takeoutOrderId, ThirdTakeoutOperationType operateType, SqlSugarClient? dbTran = null,string? extendParams = null)
        {
            #region 验证

            // Throws for a missing order or a disallowed state. When the operation was already
            // performed it still returns the order, so the refund notice below runs even for a
            // repeated RefundApply.
            var data = await ValidateOperationAsync(takeoutOrderId, operateType);
            var order = data.Order;

            string temp;
             
            if (operateType == ThirdTakeoutOperationType.RefundApply && order != null)
            {
                try
                {
                    // Known platform type codes map to a platform name shown in the voice prompt
                    // and the message, and any other code maps to a generic takeout word.
                    temp = order.ThirdPlatformType switch
                    {
                        11 => "美团外卖",
                        12 => "淘宝闪购外卖",
                        13 => "京东外卖",
                        _ => "外卖"
                    };

                    // Both client delegates are optional and are invoked only if they are set.
                    ClientBusinessDelegate.PlayVoice?.Invoke($"您有一笔{temp}退款申请", 1, true);
                     
                    NotifyMsgService.AddNotifyMsg(new NotifyMsgVModel
                    {
                        Content = $"您有一笔{temp}(单号#{order.ThirdDaySeq})退款申请 ，请及时处理！",
                        NotifyMsgLevel = NotifyMsgLevel.Info,
                        NotifyMsgType = NotifyMsgType.营业通知_外卖消息,
                        RelationData = JsonConvert.SerializeObject(
                            new ThirdTakeoutDataNoteVModel
                            {
                                ConsumptionId = order.ConsumptionId,
                                ThirdTakeoutId = order.ThirdOrderId
                            }),
                        TargetId = ShopConfig.Instance.OrgId
                    });
                     
                    ClientBusinessDelegate.NoticeRefreshMsg?.Invoke();
                }
                catch (Exception ex)
                {
                    // Notice failures are logged and swallowed, so the refund application still
                    // goes on to update the order status.
                    LogUtil.Error("添加外卖消息通知错误", ex);
                }
            }


            #endregion

            // An operation already performed skips both the database step and the follow-up step,
            // so repeats do not write logs, check out twice or print again.
            if (!data.IsOperated)
            {
                // task runs inside the transaction with the status update. fasyncunc runs only
                // after that transaction commits. Operations with no case below, such as Delivery,
                // Complete, RefundApply and OrderBackExceptionOrder, leave both null, so only
                // their status columns change.
                Func<TpThirdTakeoutOrderInfo, SqlSugarClient, Task>? task= null;
                Func<TpThirdTakeoutOrderInfo, Task>? fasyncunc = null;
                switch (operateType)
                {
                    case ThirdTakeoutOperationType.RecOrder:
                        // Creates the local consumption record for the new order inside the same
                        // transaction as its status change.
                        task = async (order, db) =>
                        {
                            await ConsumptionService.SaveThirdTakeoutOrder(order, db);
                        };
                        // Auto-accept runs after the received order is committed. It stops when
                        // auto-accept is disabled, or when AutoAcceptRule is 2 and the order total
                        // exceeds ManualAcceptOrderAmount. For example, with a threshold of 100 an
                        // order of 120 waits for manual acceptance, while one of 80 is accepted.
                        fasyncunc = async order =>
                        {
                            // 自动接单
                            var config = DataCache.Instance.OnlineConfig.ShopTakeoutConfig;
                            if (!config.IsEnableAutoAccept)
                            {
                                return;
                            }

                            if (config.AutoAcceptRule == 2 && order.TotalActualAmount > config.ManualAcceptOrderAmount)
                            {
                                return;
                            }

                            var model = new DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform.ThirdTakeout.ThirdTakeoutAcceptParamModel
                            {
                                ConsumptionId = order.ConsumptionId,
                                ConsumptionSerialNumber = order.ConsumptionSerialNumber,
                                OperationType = 3
                            };

                            // Goes through OperateOrderAsync, so the platform is called and a
                            // nested ExecuteOrderOperation validates Accept against the committed
                            // state. An exception here propagates out of ThirdTakeoutOperate after
                            // the received order is already committed, and a sync event is then
                            // counted as failed.
                            await OperateOrderAsync(new ThirdOrderOperateRequestModel
                            {
                                OrderId = order.Id,
                                OperationType = ThirdTakeoutOperationType.Accept,
                                ExtendParams = JsonConvert.SerializeObject(model)
                            });
                        };
                        break;
                    case ThirdTakeoutOperationType.Accept:
                        task = async (order, db) =>
                        {
                            // 添加接单日志
                            await BaseService.SaveOrderOperationLog(db, new OrderOperationLogParam
                            {
                                LogLevel = PosOperationLogLevel.Info,
                                OperationType = LogOperationType.外卖_接单,
                                ConsumptionId = order.ConsumptionId,
                                ConsumptionSerialNumber = order.ConsumptionSerialNumber,
                                OrderId = order.ConsumptionId,
                                OrderSerialNumber = order.ConsumptionSerialNumber,
                                OperationTime = RMSDateTime.Now,
                                Content = $"外卖接单"
                            });

                            // The accept log and the checkout share the transaction with the
                            // status update, so an error in either rolls all three back.
                            await ConsumptionService.ThirdTakeoutCheckout(order.Id, db);
                        };
                        fasyncunc = async order =>
                        {
                            // 即时单直接开始制作，预订单按配置时间生成定时任务
                            var config = DataCache.Instance.OnlineConfig.ShopTakeoutConfig;
                            // Non-booking orders, and every order when the print rule is 1, go
                            // straight to StartCook through OperateOrderAsync. Other booking
                            // orders get a scheduled task instead.
                            if (order.IsBooking == 0 || config.BookAndSelfPickupOrderPrintTimeRule == 1)
                            {
                                await OperateOrderAsync(new ThirdOrderOperateRequestModel
                                {
                                    OrderId = order.Id,
                                    OperationType = ThirdTakeoutOperationType.StartCook
                                });
                                return;
                            }

                            // The run time is the expected time minus a configured lead. For
                            // example, an expected time of 12:00 with DeliveryType 1 and a
                            // 30-minute delivery lead gives 11:30. Any other delivery type uses
                            // the self-pickup lead.
                            var executeTime = order.DeliveryType == 1
                                ? order.ExpectTime.AddMinutes(-config.BoookOrderPrintBeforeDeliveryMinutes)
                                : order.ExpectTime.AddMinutes(-config.SlefPickupOrderPrintBeforePickupMinutes);

                            // TaskStatus 1 and StatusCode 1 match the filter in
                            // TakeoutOrderTaskHandle, which picks the task up once ExecuteTime has
                            // passed and casts OperationType back to an operation enum.
                            await new ThirdTakeoutBusiness().CreateAsync(new PosThirdTakeoutOrderTaskInfo
                            {
                                Id = SnowFlakeUtil.GetId(),
                                OrgId = order.OrgId,
                                ThirdTakeoutOrderId = order.Id,
                                OperationType = 4,
                                ExecuteTime = executeTime,
                                TaskStatus = 1,
                                CreatedBy = ServiceContext.Current.User.StaffId,
                                CreatedOn = DateTime.Now,
                                ModifiedOn = DateTime.Now,
                                StatusCode = 1
                            });
                        };
                        break;
                    case ThirdTakeoutOperationType.UnAccept:
                        task = async (order, db) =>
                        {
                            DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform.ThirdTakeout.ThirdTakeoutCancelParamModel? model = null;
                            // An empty extendParams leaves the model null, so the log content ends
                            // with no reason text.
                            if (!extendParams.IsNullOrEmpty())
                            {
                                model = JsonConvert.DeserializeObject<DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform.ThirdTakeout.ThirdTakeoutCancelParamModel>(extendParams);
                            }

                            // 添加拒单日志
                            await BaseService.SaveOrderOperationLog(db, new OrderOperationLogParam
                            {
                                LogLevel = PosOperationLogLevel.Info,
                                OperationType = LogOperationType.外卖_拒单,
                                ConsumptionId = order.ConsumptionId,
                                ConsumptionSerialNumber = order.ConsumptionSerialNumber,
                                OrderId = order.ConsumptionId,
                                OrderSerialNumber = order.ConsumptionSerialNumber,
                                OperationTime = RMSDateTime.Now,
                                Content = $"外卖拒单:{model?.ReasonText}"
                            });

                            await ConsumptionService.ThirdTakeoutRejectOrder(order, db);
                        };
                        break;
                    case ThirdTakeoutOperationType.StartCook:
                        // StartCook has no database step, only the status change. Printing runs
                        // after the commit, so a print failure propagates without undoing the
                        // status change.
                        fasyncunc = async order =>
                        {
                            await Print(new ThirdTakeoutPrintParamModel
                            {
                                TakeoutOrderId = order?.Id ?? 0,
                                IsPrintTakeout = true,
                                IsPrintTakeoutKitchenTotal = true,
                                IsPrintTakeoutTangkou = true
                            }, false);
                        };
                        break;
                    case ThirdTakeoutOperationType.Meal:
                        // Meal only writes an operation log inside the transaction. The status
                        // columns change through ChangeOrderStatus.
                        task = async (order, db) =>
                        {
                            // 添加出餐日志
                            await BaseService.SaveOrderOperationLog(db, new OrderOperationLogParam
                            {
                                LogLevel = PosOperationLogLevel.Info,
                                OperationType = LogOperationType.外卖_出餐,
                                ConsumptionId = order.ConsumptionId,
                                ConsumptionSerialNumber = order.ConsumptionSerialNumber,
                                OrderId = order.ConsumptionId,
                                OrderSerialNumber = order.ConsumptionSerialNumber,
                                OperationTime = RMSDateTime.Now,
                                Content = $"外卖出餐"
                            });
                        };
                        break;
                    case ThirdTakeoutOperationType.CompleteCook:
                        task = async (order, db) =>
                        {
                            // 添加制作完成日志
                            await BaseService.SaveOrderOperationLog(db, new OrderOperationLogParam
                            {
                                LogLevel = PosOperationLogLevel.Info,
                                OperationType = LogOperationType.外卖_制作完成,
                                ConsumptionId = order.ConsumptionId,
                                ConsumptionSerialNumber = order.ConsumptionSerialNumber,
                                OrderId = order.ConsumptionId,
                                OrderSerialNumber = order.ConsumptionSerialNumber,
                                OperationTime = RMSDateTime.Now,
                                Content = $"外卖制作完成"
                            });
                        };
                        break;
                    case ThirdTakeoutOperationType.Cancelled:
                        task = async (order, db) =>
                        {
                            // An empty extendParams passes a null parameter object to the cancel
                            // routine.
                            CancelOrderParamVModel? param= StringExtend.IsNullOrEmpty(extendParams) ? null : JsonConvert.DeserializeObject<CancelOrderParamVModel>(extendParams);

                            await ConsumptionService.ThirdTakeoutOrderCancel(order, param,db);
                        };
                        break;
                    case ThirdTakeoutOperationType.AgreeRefund:
                        {
                            // The JSON is parsed before any transaction opens, so malformed JSON
                            // throws before anything is written. Without JSON, or with a JSON
                            // null, refunded dishes are printed.
                            bool isPrintRefundDish = true;
                            if (!extendParams.IsNullOrWhiteSpace())
                            {
                                var model = JsonConvert.DeserializeObject<ThirdTakeoutAgreeRefundParamModel>(extendParams);
                                if (model != null)
                                {
                                    isPrintRefundDish = model.IsPrintRefundDish;
                                }
                            }

                            task = async (order, db) =>
                            {
                                // 添加同意退单日志
                                await BaseService.SaveOrderOperationLog(db, new OrderOperationLogParam
                                {
                                    LogLevel = PosOperationLogLevel.Info,
                                    OperationType = LogOperationType.外卖_接受赔偿,
                                    ConsumptionId = order.ConsumptionId,
                                    ConsumptionSerialNumber = order.ConsumptionSerialNumber,
                                    OrderId = order.ConsumptionId,
                                    OrderSerialNumber = order.ConsumptionSerialNumber,
                                    OperationTime = RMSDateTime.Now,
                                    Content = $"商家同意退单"
                                });

                                await ConsumptionService.ThirdTakeoutRefundOrder(order, isPrintRefundDish, db);
                            };
                            break;
                        }
                    case ThirdTakeoutOperationType.RejectRefund:
                        // Rejecting a refund writes only the log here. The refund and order status
                        // codes are set by ChangeOrderStatus.
                        task = async (order, db) =>
                        {
                            // 添加拒绝退单日志
                            await BaseService.SaveOrderOperationLog(db, new OrderOperationLogParam
                            {
                                LogLevel = PosOperationLogLevel.Info,
                                OperationType = LogOperationType.外卖_拒绝赔偿,
                                ConsumptionId = order.ConsumptionId,
                                ConsumptionSerialNumber = order.ConsumptionSerialNumber,
                                OrderId = order.ConsumptionId,
                                OrderSerialNumber = order.ConsumptionSerialNumber,
                                OperationTime = RMSDateTime.Now,
                                Content = $"商家拒绝退单"
                            });
                        };
                        break;
                } 

                // Order is non-null at this point because ValidateOperationAsync throws when the
                // order is not found.
                await ThirdTakeoutOperate(order, operateType, task, fasyncunc,dbTran);
            }
        }

        /// <summary>
        /// Runs the database step and the status update as one unit of work, then the follow-up
        /// step. When dbTran is null the business object supplies its own client.
        /// </summary>
        private async Task ThirdTakeoutOperate(TpThirdTakeoutOrderInfo order, ThirdTakeoutOperationType operateType, Func<TpThirdTakeoutOrderInfo, SqlSugarClient,Task>? func, Func<TpThirdTakeoutOrderInfo, Task>? afterFunc = null,SqlSugarClient? dbTran = null)
        {
            try
            {
                var business = new ThirdTakeoutBusiness(dbTran);
                var db = business.GetDb();  
                // Passing IsNoTran makes the context begin a transaction only when the client is
                // not already in one, so a caller's open transaction is joined instead of nested.
                using (var tran = db.CreateContext(db.Ado.IsNoTran()))
                {
                    if (func != null)
                    {
                        // If this step throws, Commit is never reached and the context is disposed
                        // without committing, so neither this step's writes nor the status update
                        // are kept.
                        await func(order, db);
                    }

                    // Mutates the in-memory order first so the Updateable call below writes the
                    // new codes.
                    ChangeOrderStatus(order,operateType);

                    // Only the six status columns and OrderInfoJson are written. Other fields of
                    // the loaded order are not overwritten.
                    await db.Updateable(order).UpdateColumns(m => new
                    {
                        m.OrderStatus,
                        m.AcceptStatus,
                        m.CookStatus,
                        m.MealStatus,
                        m.DeliveryStatus,
                        m.RefundStatus,
                        m.OrderInfoJson
                    }).ExecuteCommandAsync().ConfigureAwait(false);

                    // Committing before afterFunc means a follow-up that reloads the order, such
                    // as the nested Accept or StartCook, sees the new status.
                    tran.Commit();
                }
                
                if (afterFunc != null)
                {
                    // Runs outside the transaction. Its failure is logged and rethrown below, but
                    // the committed changes stay.
                    await afterFunc(order);
                }

                db = null;
            }
            catch (Exception ex)
            {
                LogUtil.Error($"订单执行操作失败", ex);
                throw;
            }
        }


        /// <summary>
        /// 处理外卖订单定时任务
        /// </summary>
        public async Task TakeoutOrderTaskHandle()
        {
            // Selects only tasks that are due, with TaskStatus 1 and StatusCode 1. Because each
            // task's status is then set to 3 or 4, a task is picked up by this query at most once.
            var tasks = await new ThirdTakeoutBusiness().QueryAsync<PosThirdTakeoutOrderTaskInfo>(x => x.ExecuteTime <= DateTime.Now && x.TaskStatus == 1 && x.StatusCode == 1);
            if (tasks.IsNullOrEmpty())
            {
                return;
            }
            foreach (var item in tasks)
            {
                try
                {
                    LogUtil.Info($"开始执行外卖订单定时任务: 任务ID={item.Id}, 订单ID={item.ThirdTakeoutOrderId}, 操作类型={((ThirdTakeoutOperationType)item.OperationType).GetDescription()}");

                    // An operation that was already performed returns normally, so its task is
                    // still marked 3.
                    await ExecuteOrderOperation(item.ThirdTakeoutOrderId, (ThirdTakeoutOperationType)item.OperationType);

                    LogUtil.Info($"外卖订单定时任务执行成功: 任务ID={item.Id}, 订单ID={item.ThirdTakeoutOrderId}, 操作类型={((ThirdTakeoutOperationType)item.OperationType).GetDescription()}");

                    item.TaskStatus = 3;

                }
                catch (Exception ex)
                {
                    LogUtil.Error($"外卖订单定时任务执行异常: 任务ID={item.Id}, 订单ID={item.ThirdTakeoutOrderId}, 操作类型={((ThirdTakeoutOperationType)item.OperationType).GetDescription()}, 错误: {ex.Message}", ex);
                    // Failed tasks get status 4 and are not retried by the query above.
                    item.TaskStatus = 4;
                }
                finally
                {
                    item.ModifiedOn = DateTime.Now;

                    // Saved in finally, so both outcomes are stored. If this save throws, the
                    // exception leaves the loop and the remaining due tasks wait for the next
                    // call.
                    await new ThirdTakeoutBusiness().UpdateAsync(item);
                }
            }
        }


        /// <summary>
        /// 外卖订单打印
        /// </summary>
        public async Task Print(ThirdTakeoutPrintParamModel param, bool isRepair = false)
        {
            #region 基础校验

            // Checked before the try, so these parameter errors are thrown without the print error
            // log.
            if (param == null)
            {
                throw new MessageException("参数为空");
            }

            if (param.TakeoutOrderId <= 0)
            {
                throw new MessageException("外卖订单不存在");
            }

            #endregion

            try
            {
                //获取餐单和外卖单
                var str = await GetPrintDataByOrderId(param.TakeoutOrderId);
                // Only the first order of the consumption logic is used for the cloned ticket
                // data.
                var ud = str.ConsumptionLogicData.Orders.FirstOrDefault();

                //打印任务
                var _printService = new PrintService();
                _printService.OpertionOn = DateTime.Now;
                // Deep copies give the ticket tasks their own order and logic objects, separate
                // from the print data passed to the takeout ticket.
                var printOrderDatas = new PrintOrderModel()
                {
                    OrderModel = ud.DeepClone(),
                    Logic = str.ConsumptionLogicData.DeepClone(),
                };
                if (param.IsPrintTakeout)
                {
                    // Only the takeout ticket receives the caller's isRepair value. The
                    // kitchen-side tickets below always pass true.
                    await _printService.AddTicketPrintTask<TakeoutPrintDataModel>(str, PrintTicketType.外卖打印, isRepair);
                }
                if (param.IsPrintTakeoutKitchenTotal)
                {
                    await _printService.AddTicketPrintTask<PrintOrderModel>(printOrderDatas, PrintTicketType.外卖备货小票, true);
                }
                if (param.IsPrintTakeoutTangkou)
                {
                    await _printService.AddTicketPrintTask<PrintOrderModel>(printOrderDatas, PrintTicketType.外卖堂口备货小票, true);
                }
               
                // The kitchen ticket is added on every call, whatever the three flags say.
                await _printService.AddTicketPrintTask<PrintOrderModel>(printOrderDatas, PrintTicketType.厨房打印, true);
                // Records for all queued tickets are saved in one batch after every task has been
                // added.
                await _printService.BatchSaveRecord();
                _printService = null;
                printOrderDatas = null;
            }
            catch (Exception ex)
            {
                LogUtil.Error("外卖订单打印异常", ex);
                throw;
            }
        }

        /// <summary>
        /// 获取打印数据
        /// </summary>
        /// <param name="orderId">外卖订单Id</param>
        /// <returns></returns>
        private async Task<TakeoutPrintDataModel> GetPrintDataByOrderId(long orderId)
        {
            // Looks the order up by takeout order id, builds the consumption logic from its
            // PosOrderId, and deserializes the stored order JSON. Either part coming back null
            // throws.
            var order = await GetByOrderId(orderId);
            if (order is null)
            {
                throw new MessageException("外卖单不存在");
            }
            var logic = await ConsumptionService.CreateConsumptionLogicByConsumptionId(order.PosOrderId);
            var orderInfo = JsonConvert.DeserializeObject<ThirdTakeoutOrderInfoModel>(order.OrderInfoJson);
            if (logic is null || orderInfo is null)
            {
                throw new MessageException("获取打印信息失败");
            }
            return new TakeoutPrintDataModel
            {
                TakeoutOrderInfo = orderInfo,
                ConsumptionLogicData = logic
            };
        }

        /// <summary>
        /// 获取打印数据
        /// </summary>
        /// <param name="posOrderId">业务订单Id</param>
        /// <returns></returns>
        public async Task<TakeoutPrintDataModel> GetPrintDataByPosOrderId(long posOrderId)
        {
            // Same assembly as GetPrintDataByOrderId, but the takeout order is found by its
            // business order id, taking the first match.
            var order = await GetByPosOrderId(posOrderId);
            if (order is null)
            {
                throw new MessageException("外卖单不存在");
            }
            var logic = await ConsumptionService.CreateConsumptionLogicByConsumptionId(order.PosOrderId);
            var orderInfo = JsonConvert.DeserializeObject<ThirdTakeoutOrderInfoModel>(order.OrderInfoJson);
            if (logic is null || orderInfo is null)
            {
                throw new MessageException("获取打印信息失败");
            }
            return new TakeoutPrintDataModel
            {
                TakeoutOrderInfo = orderInfo,
                ConsumptionLogicData = logic
            };
        }
        /// <summary>
        /// 根据外卖订单Id获取三方订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        private static async Task<TpThirdTakeoutOrderInfo> GetByOrderId(long orderId, SqlSugarClient? dbTran = null)
        {
            // The business object joins dbTran when one is given.
            var business = new ThirdTakeoutBusiness(dbTran);

            return await business.GetOrderById(orderId);
        }

        private static async Task<TpThirdTakeoutOrderInfo> GetByPosOrderId(long posOrderId, SqlSugarClient? dbTran = null)
        {
            var business = new ThirdTakeoutBusiness(dbTran);

            // Returns the first takeout order whose PosOrderId matches, or null when none does.
            return await business.GetDb().Queryable<TpThirdTakeoutOrderInfo>().FirstAsync(x => x.PosOrderId == posOrderId);
        }



        /// <summary>
        /// 手动增量同步外卖订单
        /// </summary>
        /// <returns>同步结果</returns>
        public async Task<bool> ManualIncrementalSync()
        {
            // Unlike SyncThirdTakeout, this returns false instead of throwing. A checkpoint of 0,
            // as before any sync has stored one, gives false without calling the server.
            try
            {
                var lastEventId = GetLastEventId();

                if (lastEventId > 0)
                {
                    await SyncActiveOrders(lastEventId);
                    return true;
                }

                LogUtil.Warn("没有检查点记录，无法进行增量同步");
                return false;
            }
            catch (Exception ex)
            {
                LogUtil.Error("手动增量同步失败", ex);
                return false;
            }
        }


        /// <summary>
        /// 处理订单取消事件
        /// </summary>
        private async Task ProcessOrderCancelEvent(TpThirdTakeoutOrderEventInfo evt)
        {
            try
            {
                // 直接取消本地订单
                await new ThirdTakeoutBusiness().UpdateOrderStatus(evt.OrderId, ThirdTakeoutOrderStatus.Cancelled);
                LogUtil.Info($"处理订单取消事件: OrderId={evt.OrderId}");
            }
            catch (Exception ex)
            {
                LogUtil.Error($"处理订单取消事件失败: OrderId={evt.OrderId}", ex);
            }
        }
    }
}
