/*
 * Manages a POS consumption order held by one service instance. It lists consumption records page
 * by page, runs changes to the loaded ConsumptionLogic through one async lock, saves the shopping
 * cart, and starts consumption sync after database work. Most changing methods pass a lambda to
 * ExecuteAmountLogic, which hands it a logic instance and a database client. Cart additions first
 * work on a deep clone of _orderLogic, then copy the clone's items into the logic given inside the
 * lock. CheckOrderAmountModelChanged and its helpers compare stored and in-memory order items
 * property by property. Static helpers send sync notices through UploadConsumptionAction and
 * SyncConsumptionManager.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using SqlSugar;
using System.Collections;
using System.Reflection;
using System.Threading;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 订单
    /// </summary>
    public partial class ConsumptionService
    {
        /// <summary>
        /// 订单逻辑器
        /// </summary>
        private ConsumptionLogic _orderLogic;
        private PosShopCartInfo _shopCartInfo;
        /// <summary>
        /// 用于保证 ExecuteAmountLogic 全局互斥的异步锁，防止并发操作购物车和消费单
        /// 必须确保getter要返回同一个实例，否则掉锁
        /// </summary>
        private readonly SemaphoreSlim amountLogicLock = new(1, 1);

        /// <summary>
        /// Marks that the current async flow already holds amountLogicLock, so a nested
        /// ExecuteAmountLogic call made from inside an action skips WaitAsync instead of waiting
        /// forever on the one-slot semaphore.
        /// </summary>
        private readonly AsyncLocal<bool> amountLogicLockOwned = new();

        /// <summary>
        /// 更新消费单同步标识的异步方法（UploadConsumptionSyncEvt注册到此委托）
        /// </summary>
        protected static Action? UploadConsumptionAction;

        public ConsumptionService()
        {
        }

        /// <summary>
        /// Returns one page of consumption records, filtered by the optional request fields, with
        /// OrderStatus filled in for each row.
        /// </summary>
        public async Task<PageData<ConsumeListResponse>> QueryConsumePageList(QueryConsumePageListVModel request)
        {
            // Each AndIF only applies when its request value is set. The last one is a keyset
            // cursor: with LastDeviceTimestamp=100 and LastExecInstanceId=5, it keeps rows with
            // DeviceTimestamp above 100, plus rows at exactly 100 whose ExecInstanceId is above 5.
            var where = Expressionable.Create<PosConsumptionInfo>()
            .AndIF(request.WithdrawState is not null, it => it.WithdrawState == request.WithdrawState)
            .AndIF(request.DelFlag is not null, it => it.DelFlag == request.DelFlag)
            .AndIF(request.LastSyncTime is not null, it => it.UpdateTime >= request.LastSyncTime)
            .AndIF(request.LastDeviceTimestamp is not null || request.LastExecInstanceId.HasValue,
            it => it.DeviceTimestamp > (request.LastDeviceTimestamp ?? 0) || (it.DeviceTimestamp == request.LastDeviceTimestamp && it.ExecInstanceId > (request.LastExecInstanceId ?? 0)));

            // When LastSyncTime is given, rows are ordered by UpdateTime. Otherwise they are
            // ordered by DeviceTimestamp and then ExecInstanceId, ascending, which matches the
            // cursor filter so the next page can continue from the last row. A null DeclareAmount
            // is returned as 0.
            var pageResult = await Db.Queryable<PosConsumptionInfo>()
            .Where(where.ToExpression())
            .OrderByIF(request.LastSyncTime is not null, it => it.UpdateTime)
            .OrderByIF(request.LastSyncTime is null, it => it.DeviceTimestamp, OrderByType.Asc)
            .OrderByIF(request.LastSyncTime is null, it => it.ExecInstanceId, OrderByType.Asc)
            .Select(it => new ConsumeListResponse()
            {
                TabledotNumber = it.TabledotNumber,

                TabledotCode = it.TabledotCode,

                TabledotId = it.TabledotId,

                DeclareAmount = it.DeclareAmount == null ? 0 : it.DeclareAmount,

                ActureAmount = it.ActureAmount,

                DiscountAmount = it.DiscountAmount,

                OrderAmount = it.OrderAmount,

                Id = it.Id,

                OrderNo = it.OrderNo,

                ExecInstanceId = it.ExecInstanceId,

                CreateTime = it.CreateTime,

                ConsumptionStatus = it.ConsumptionStatus,

                UpdateTime = it.UpdateTime,

                DeviceTimestamp = it.DeviceTimestamp,

                WithdrawState = it.WithdrawState,

                DelFlag = it.DelFlag,
            })
            .ToPageAsync(request.PageIndex, request.PageSize);

            if (pageResult.Items.IsNotNullOrEmpty())
            {
                foreach (var item in pageResult.Items)
                {
                    // OrderStatus is not a stored column, so each row's logic is loaded by Id and
                    // asked for its status; a page of N rows costs N extra loads.
                    var logic = await LoadConsumptionLogic(item.Id, true);
                    item.OrderStatus = logic.GetOrderStatus();
                }
            }
            return pageResult;
        }

        /// <summary>
        /// 订单逻辑器
        /// </summary>
        public ConsumptionLogic OrderLogic => _orderLogic;

        /// <summary>
        /// (UploadConsumptionSyncEvt注册到此委托)
        /// </summary>
        public static void SendUploadConsumptionNotify()
        {
            // A failing registered handler is logged and swallowed, so callers that notify after
            // saving are not failed by the upload step.
            try
            {
                UploadConsumptionAction?.Invoke();
            }
            catch (Exception ex)
            {
                LogUtil.Error("操作数据错误！", ex);
            }
        }

        /// <summary>
        /// 埋点增加同步的方案
        /// ConsumptionLogicEventReceiver在triggerEvent方法里面，以TempItems作为同步标记，传递信息到提交方法
        /// </summary>
        private static void NotifyUploadIfNoTransaction(SqlSugarClient db)
        {
            //非事务。事务需要业务层主动调用SendUploadConsumptionNotify触发上传
            if (db.Ado.IsNoTran() && ((Dictionary<string, object?>)db.Context.TempItems).ContainsKey("CONSUMPTION_SYNC_FLAG"))
            {
                // Runs only outside a transaction and only when the context's TempItems carries
                // the sync flag key; inside a transaction the business code must call
                // SendUploadConsumptionNotify itself once it has committed.
                SendUploadConsumptionNotify();
            }
        }

        /// <summary>
        /// Hands the consumption to SyncConsumptionManager for sync with
        /// SyncMethod.ModifyWithTransaction.
        /// </summary>
        public static async Task TriggerConsumptionSync(PosConsumptionInfo consumption, SqlSugarClient db)
        {
            // A deleted record (DelFlag 1) that never reached Paid is not synced; deleted records
            // at Paid or later still are.
            if (consumption.DelFlag == 1 && consumption.ConsumptionStatus < ConsumptionStatus.Paid)
            {
                return;
            }

            // Whether a sync failure should propagate is read from the presence of the
            // CONSUMPTION_SYNC_THROW_EXCEPTION key in the context's TempItems, not from its value.
            bool throwIfException = ((Dictionary<string, object?>)db.Context.TempItems).ContainsKey(SyncFlag.CONSUMPTION_SYNC_THROW_EXCEPTION);
            await SyncConsumptionManager.Instance.WriteOrModifySyncInfoAndTriggerSync(consumption, db, SyncMethod.ModifyWithTransaction, false, throwIfException);

        }


        public static async Task TriggerConsumptionSync(ConsumptionData consumption, SqlSugarClient db)
        {
            // Reloads the record by Id from the database, so what is synced is the stored row and
            // not the fields of the passed ConsumptionData.
            await TriggerConsumptionSync(await db.Queryable<PosConsumptionInfo>().InSingleAsync(consumption.Id), db);
        }

        public static Task TriggerConsumptionSync(long consumptionId, SqlSugarClient db)
        {
            // Loads the row synchronously with InSingle before handing it to the async overload.
            return TriggerConsumptionSync(db.Queryable<PosConsumptionInfo>().InSingle(consumptionId), db);
        }

        public static Task TriggerConsumptionSync(ConsumptionLogic logic, SqlSugarClient db)
        {
            // Syncs the consumption entity the logic currently holds in memory, without reloading
            // it.
            return TriggerConsumptionSync(logic.Consumption, db);
        }

        private static void ThrowIfOrderHasPaid(ConsumptionLogic logic, string msg = "")
        {
            // The statuses are compared as integers, so any status ordered at or after Paid counts
            // as paid.
            if ((int)logic.Consumption.ConsumptionStatus >= (int)BusinessLogicCommon.Enums.ConsumptionStatus.Paid)
            {
                // A non-blank custom message replaces the default "订单已结账" text.
                if (!msg.IsNullOrWhiteSpace()) throw new MessageException(msg);
                throw new MessageException("订单已结账");
            }
        }

        /// <summary>
        /// 对数据进行新增修改后续操作
        /// </summary>
        /// <param name="db"></param>
        protected static async Task AfterDbExecute(SqlSugarClient db)
        {
            // The upload notice is sent first; the sync below runs only when db.Ads() yields a
            // SqlSugarClient, and it uses the Id from db.GetObjId() on that client.
            NotifyUploadIfNoTransaction(db);
            if (db.Ads() is SqlSugarClient client)
            {
                await TriggerConsumptionSync(db.GetObjId(), client);
            }


        }

        /// <summary>
        /// 执行异步业务逻辑方法，每次方法执行前，从数据库获取最新的消费单信息
        /// </summary>
        /// <typeparam name="T">返回值类型</typeparam>
        /// <param name="action">执行方法</param>
        /// <param name="checkDataHasChanged"> 执行前是否需要检查数据已发生变化的标识（默认为true) </param>
        /// <param name="dbTran"></param>
        /// <returns></returns>
        public async Task<T> ExecuteAmountLogic<T>(Func<ConsumptionLogic, SqlSugarClient, Task<T>> action, bool checkDataHasChanged = true, SqlSugarClient? dbTran = null)
        {
            // Re-entrant path: the outer call already holds the semaphore, so waiting again here
            // would deadlock.
            if (amountLogicLockOwned.Value)
            {
                return await _ExecuteAmountLogic(action, checkDataHasChanged, dbTran);
            }
            else
            {
                try
                {
                    // The flag is set before waiting, so that nested calls started by the action
                    // see it through the AsyncLocal flow.
                    amountLogicLockOwned.Value = true;
                    await amountLogicLock.WaitAsync();
                    return await _ExecuteAmountLogic(action, checkDataHasChanged, dbTran);
                }
                finally
                {
                    // The semaphore is released only while the flag is still set, so the slot
                    // taken by this call is given back once.
                    if (amountLogicLockOwned.Value)
                    {
                        amountLogicLockOwned.Value = false;
                        amountLogicLock.Release();
                    }
                }
            }
        }

        /// <summary>
        /// 执行异步业务逻辑方法，每次方法执行前，从数据库获取最新的消费单信息
        /// </summary>
        /// <param name="action">执行方法</param>
        /// <param name="checkDataHasChanged"> 执行前是否需要检查数据已发生变化的标识（默认为true) </param>
        /// <param name="dbTran"></param>
        /// <returns></returns>
        public async Task ExecuteAmountLogic(Func<ConsumptionLogic, SqlSugarClient, Task> action, bool checkDataHasChanged = true, SqlSugarClient? dbTran = null, Func<ConsumptionLogic, Task>? afterSuccess = null)
        {
            // Becomes true when the caller's dbTran uses a different transaction from this
            // service's Db. In that case dbTran is committed right after the action succeeds,
            // still inside the lock.
            var addSameTransaction = false;
            if (dbTran != null)
            {
                if (!dbTran.Ado.Transaction.Equals(Db.Ado.Transaction))
                    //菜品操作的事务 与 消费单操作的事务 不在同一个，则需要再开一个事务执行
                    addSameTransaction = true;
            }

            // Wraps the action in the generic overload. The returned true is only there to satisfy
            // the Task<T> signature.
            await ExecuteAmountLogic(async (logic, db) =>
            {
                await action(logic, db);
                if (addSameTransaction && dbTran != null)
                    await dbTran.Commit();
                if (afterSuccess != null)
                {
                    // afterSuccess runs only when the action and any extra commit finished without
                    // throwing, and it gets the same logic instance.
                    await afterSuccess(logic);
                }
                return true;
            }, checkDataHasChanged, dbTran);

        }

        /// <summary>
        /// 确保购物车不为null，不存在则创建
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task<PosShopCartInfo> CreateOrUpdateShopCartIfNotExists(ConsumptionLogic orderLogic, SqlSugarClient db)
        {

            // Saves the logic's cart items as one JSON row per consumption, or removes that row
            // when the cart is empty. On the empty path the method returns null, even though the
            // return type is not nullable.
            PosShopCartInfo? shopCartInfo = null;

            // The cart state is brought up to date before ShopCartItems is read, so the saved
            // content matches the current items.
            orderLogic.UpdateShopCartState();
            var shopCartItems = orderLogic.ShopCartItems;
            if (shopCartItems.Any())
            {
                var cartItems = OrderItemConvert.Convert2CartItem(shopCartItems);

                // DataVersion 0, an empty Remark and ScartInvest are only written when a new row
                // is inserted.
                shopCartInfo = new PosShopCartInfo
                {
                    ConsumptionId = orderLogic.Consumption.Id,
                    DataVersion = 0,
                    Remark = string.Empty,
                    ScartContent = JsonConvert.SerializeObject(cartItems, Formatting.None),
                    ScartInvest = orderLogic.Consumption.ConsumptionInvest
                };
                // Inserts when no matching stored row exists; otherwise only ScartContent is
                // updated, so the stored DataVersion, Remark and ScartInvest are kept.
                await db.Storageable(shopCartInfo).SplitInsert(it => !it.Any()).SplitUpdateIF(
                it => it.Any(),
                it => it.UpdateColumns = [nameof(it.ScartContent)])
                .ExecuteCommandAsync();
            }
            else
            {
                // An empty cart deletes every cart row for this consumption.
                await db.Deleteable<PosShopCartInfo>().Where(it => it.ConsumptionId == orderLogic.Consumption.Id).ExecuteCommandAsync();
            }
            return shopCartInfo;
        }

        //检查消费是否发生变化（服务器值和服务器值的实体对象保持一致，但客户端这边加载时可能发生变化，因此需要检查）
        //检测AmountLogic中保存的实体对象:this.Consumption与数据库对象是否一致，一致时继续进行后续补菜、加菜、点菜等操作
        //检测不一致时：则提示菜品已发生变化，需要重新读取订单
        private static bool CheckOrderAmountModelChanged(ConsumptionLogic dbLogic, ConsumptionLogic memoryLogic)
        {
            // Returns true when the item counts differ. It throws OrderChangedException when the
            // Ids differ or a dish item's compared properties differ, and returns false when
            // nothing has changed.
            var dbItems = dbLogic.OrderItems;
            var memoryItems = memoryLogic.OrderItems;
            if (dbItems.Count != memoryItems.Count)
            {
                LogUtil.Warn($"检测到订单项数量变化，数据库项数={dbItems.Count}，内存项数={memoryItems.Count}，消费单={dbLogic.Consumption?.Id}");
                return true;
            }

            var dbItemIds = dbItems.Select(x => x.Id);
            var oldItemIds = memoryItems.Select(x => x.Id);
            // With equal counts, this checks that every stored Id exists in memory. For example,
            // stored {1,2} against memory {1,3} fails on Id 2.
            if (!dbItemIds.All(id => oldItemIds.Contains(id)))
            {
                LogUtil.Warn($"检测到订单项ID变化，数据库项ID={string.Join(",", dbItemIds)}，内存项ID={string.Join(",", oldItemIds)}，消费单={dbLogic.Consumption?.Id}");
                throw new OrderChangedException(OrderChangedException.ExceptionType.DataChanged, string.Empty);
            }

            // ToDictionary throws ArgumentException if two items share an Id.
            var dbItemDict = dbItems.ToDictionary(x => x.Id, x => x);
            var memoryItemDict = memoryItems.ToDictionary(x => x.Id, x => x);
            foreach (var (itemId, dbItem) in dbItemDict)
            {
                // Only Dish items are compared here; cooking, feeding and lunch box items are
                // skipped, so changes that exist only on them are not detected by this loop.
                if (dbItem.ItemType != OrderDishItemType.Dish)
                {
                    continue;
                }

                if (memoryItemDict.TryGetValue(itemId, out var memoryItem))
                {
                    if (!IsOrderItemEqual(dbItem, memoryItem))
                    {
                        LogUtil.Warn($"检测到订单项数据变化，消费单={dbLogic.Consumption?.Id}，订单项={memoryItem.Id}，分组={memoryItem.GroupUniFlag}，菜品={memoryItem.ItemName}，是否购物车={memoryItem.IsShopCart}，差异字段={GetDifferentPropertyNames(dbItem, memoryItem)}");
                        // Builds the user-facing type word for the message; the last arm sends any
                        // other type to the "菜品" text.
                        var typeName = memoryItem.ItemType switch
                        {
                            OrderDishItemType.Dish => "菜品",
                            OrderDishItemType.Cooking => "做法",
                            OrderDishItemType.Feeding => "加料",
                            OrderDishItemType.LunchBox => "餐盒",
                            _ => "菜品"
                        };
                        throw new OrderChangedException(OrderChangedException.ExceptionType.DataChanged, typeName + "[" + memoryItem.ItemName + "]数据已发生变化");
                    }
                }
                else
                {
                    LogUtil.Warn($"检测到订单项缺失，消费单={dbLogic.Consumption?.Id}，订单项={dbItem.Id}，分组={dbItem.GroupUniFlag}，菜品={dbItem.ItemName}，是否购物车={dbItem.IsShopCart}");
                    throw new OrderChangedException(OrderChangedException.ExceptionType.DataChanged, "订单项[" + dbItem.ItemName + "]数据已发生变化");
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the log text naming which compared properties differ between the two items. Any
        /// failure is reported as a text value instead of being thrown.
        /// </summary>
        private static string GetDifferentPropertyNames(OrderItemData dbItem, OrderItemData memoryItem)
        {
            try
            {
                var names = new List<string>();
                foreach (var property in GetComparableProperties())
                {
                    var dbValue = property.GetValue(dbItem);
                    var memoryValue = property.GetValue(memoryItem);
                    if (!IsValueEqual(dbValue, memoryValue))
                    {
                        names.Add(property.Name);
                    }
                    // The check runs after adding, so the list stops at 20 names.
                    if (names.Count >= 20)
                    {
                        break;
                    }
                }
                // "未知字段" is returned when no compared property differs.
                return names.IsNullOrEmpty() ? "未知字段" : string.Join(",", names);
            }
            catch (Exception ex)
            {
                LogUtil.Warn("获取订单项变化字段失败：" + ex.Message);
                return "获取差异失败";
            }
        }

        /// <summary>
        /// Returns false at the first property whose values differ, so later properties are not
        /// read.
        /// </summary>
        private static bool IsOrderItemEqual(OrderItemData dbItem, OrderItemData memoryItem)
        {
            foreach (var property in GetComparableProperties())
            {
                if (!IsValueEqual(property.GetValue(dbItem), property.GetValue(memoryItem)))
                {
                    return false;
                }
            }
            return true;
        }

        private static IEnumerable<PropertyInfo> GetComparableProperties()
        {
            return ComparableOrderItemProperties;
        }

        /// <summary>
        /// Two values that are both non-string collections are equal when their JSON forms match,
        /// so order matters: [1,2] and [2,1] differ. Everything else goes through object.Equals,
        /// where two nulls are equal and a null against a value is not.
        /// </summary>
        private static bool IsValueEqual(object? dbValue, object? memoryValue)
        {
            if (dbValue is IEnumerable dbList && dbValue is not string
                && memoryValue is IEnumerable memoryList && memoryValue is not string)
            {
                return JsonConvert.SerializeObject(dbList) == JsonConvert.SerializeObject(memoryList);
            }
            return Equals(dbValue, memoryValue);
        }

        /// <summary>
        /// 加载订单
        /// </summary>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task Refresh(bool saveChanged = false, SqlSugarClient? dbTran = null)
        {
            // Refresh needs an order already loaded, because the Id to reload comes from the
            // current logic.
            if (_orderLogic == null || _orderLogic.OrderItems == null)
            {
                throw new MessageException("订购料理为NULL");
            }

            var id = _orderLogic.Consumption.Id;
            // Replaces _orderLogic with a fresh load of the same consumption; the optional dbTran
            // is passed so the load can run on the caller's transaction.
            _orderLogic = await LoadConsumptionLogic(id, false, dbTran);
            if (saveChanged && _orderLogic.IsConsumptionItemDataChanged())
            {
                // The cart row is rewritten only when asked to and only when the reloaded item
                // data reports a change; the caller's transaction is used if given, otherwise Db.
                await CreateOrUpdateShopCartIfNotExists(_orderLogic, dbTran ?? Db);
            }

        }

        public async Task RefreshTimeServiceFeeAmount()
        {
            // Recomputes the service fee through ServiceFeeStrategyBiz inside the lock, with the
            // default data-change check.
            await ExecuteAmountLogic(async (logic, db) =>
            {

                return await ServiceFeeStrategyBiz.ExecStrategy(logic, db);
            });
        }

        /// <summary>
        /// Adds items to a clone of the loaded logic and copies the clone's items into the logic
        /// given inside the lock. It returns the resulting cart items and resets the passed items
        /// through ShopCartUtils.
        /// </summary>
        public async Task<List<OrderItemData>> AddToShopCart(List<OrderItemData> items, bool sameItemNumAddUp = false, bool autoBanquentNum = false, SqlSugarClient? db = null)
        {
            var serviceFeeIncludesShopCart = (await GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;
            var logic = _orderLogic.DeepClone();

            // 获取即将被修改的数据 ID 列表
            var oldShopCartItemIds = items
                .Where(e => !e.OrderedItemId.HasValue || e.OrderedItemId == 0)
                .Select(x => x.Id)
                .ToList();

            logic.AddToShopCart(items, sameItemNumAddUp, autoBanquentNum);

            var shopCartItems = logic.GetShopCartItems();

            //这里需要保证Id不变化，不然前端需要重新赋值，方式：复制原来存在的

            foreach (var item in shopCartItems)
            {
                // A cart item whose DishId (or its own Id when DishId is null) is among the
                // recorded Ids gets that Id back. For example, a request item with Id 7 that comes
                // back with DishId 7 keeps Id 7.
                if (oldShopCartItemIds.Contains(item.DishId ?? item.Id))
                {
                    item.Id = item.DishId ?? item.Id;
                }
            }
            await ExecuteAmountLogic(async (logic2, db2) =>
                {
                    // Replaces all items of the freshly loaded logic with the copy's, so the copy
                    // must have been built from current data; the data-change check is on for
                    // this call.
                    logic2.OrderItems = logic.OrderItems;
                    //这里需要保证Id不变化，不然前端需要重新赋值，方式：复制原来存在的
                    //算法：从购物车对象中计算得到会修改的对象，根据这些对象Id去self.OrderItems对应得到对象，然后赋值

                    await ServiceFeeStrategyBiz.ExecStrategy(logic2, db2);
                    return new object();
                }, true, dbTran: db);
            // Runs after the lock is released and only once the save succeeded, so a failed save
            // leaves the request items untouched.
            Utils.ShopCartUtils.ResetToShopCartItems(items);
            return shopCartItems;
        }

        public async Task AddShopCartItems(List<OrderItemData> items, SqlSugarClient? db = null)
        {
            // Items are added to the logic given inside the lock, with the data-change check
            // turned off, so nothing is compared against _orderLogic first.
            await ExecuteAmountLogic((l, d) =>
            {
                l.AddToShopCart(items);
                return Task.CompletedTask;
            }, false, dbTran: db);
            // The service fee is recomputed in a second locked call, after the item addition above
            // has finished.
            await ExecuteAmountLogic(async (logic2, db2) =>
            {
                var serviceFeeIncludesShopCart = (await GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;

                return await ServiceFeeStrategyBiz.ExecStrategy(logic2, db2);
            }, false, dbTran: db);
            // Reloads _orderLogic afterwards so later calls see the added items; no cart save is
            // requested.
            await Refresh(false, dbTran: db);
        }

        /// <summary>
        /// Returns the cart items the addition would produce, working only on a clone; nothing is
        /// saved and _orderLogic is unchanged.
        /// </summary>
        public List<OrderItemData> TryAddToShopCart(List<OrderItemData> items, bool sameItemNumAddUp = false, bool autoBanquentNum = false)
        {
            var logic = _orderLogic.DeepClone();
            logic.AddToShopCart(items, sameItemNumAddUp, autoBanquentNum);
            return logic.GetShopCartItems();
        }


        public Task ChangeShopCartPackageInfo(string uniKey, List<OrderItemData> newPackageItems)
        {
            // Changes a cart package inside the lock, with the data-change check on.
            return ExecuteAmountLogic(async (logic, db) =>
            {
                var serviceFeeIncludesShopCart = (await GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;
                await logic.ChangeShopCartPackageInfo(uniKey, newPackageItems);
            }, true);
        }

        /// <summary>
        /// Changes the child items and remark of a cart group inside the lock, with the data-change
        /// check on.
        /// </summary>
        public Task ChangeShopCartChildItemInfo(string groupUniFlag, string? remark, List<OrderItemData> itemRequests)
        {
            return ExecuteAmountLogic(async (logic, db) =>
            {
                var serviceFeeIncludesShopCart = (await GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;
                await logic.ChangeShopCartChildItemInfo(groupUniFlag, remark, itemRequests);
            }, true);
        }

        /// <summary>
        /// Changes the cart items named by dishKeys inside the lock, with the data-change check on.
        /// </summary>
        public Task ChangeShopCartItems(List<string> dishKeys, List<OrderItemData> editItems)
        {
            return ExecuteAmountLogic(async (logic, db) =>
            {
                var serviceFeeIncludesShopCart = (await GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;
                await logic.ChangeShopCartItems(dishKeys, editItems);
            }, true);
        }
        /// <summary>
        /// Changes a cart multi-item entry inside the lock, with the data-change check on.
        /// </summary>
        public Task ChangeShopCartMultilInfo(string uniKey, List<OrderItemData> newMultilItems)
        {
            return ExecuteAmountLogic(async (logic, db) =>
            {
                var serviceFeeIncludesShopCart = (await GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;
                await logic.ChangeShopCartMultilInfo(uniKey, newMultilItems);
            }, true);
        }
        /// <summary>
        /// Changes a cart cohere-dish entry inside the lock, with the data-change check on.
        /// </summary>
        public Task ChangeShopCartCohereDishInfo(string uniKey, List<OrderItemData> newCohereItems)
        {
            return ExecuteAmountLogic(async (logic, db) =>
            {
                var serviceFeeIncludesShopCart = (await GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;
                await logic.ChangeShopCartCohereDishInfo(uniKey, newCohereItems);
            }, true);
        }

        public async Task UpdateHasCheckMustDishStatus()
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Sets the must-check request status under the lock, with the default data-change
                // check.
                logic.SetMustCheckedRequestStatus();
                return true;
            });
        }

        /// <summary>
        /// 设置菜品备注
        /// </summary>
        /// <param name="groupUniFlags"></param>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public async Task SetItemRemarks(List<string> groupUniFlags, List<string> remarks)
        {

            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Sets remarks on the named groups; the two lists are passed to the logic
                // together.
                logic.SetItemRemarks(groupUniFlags, remarks);
            });
        }

        /// <summary>
        /// 取消整单优惠
        /// </summary>
        /// <returns></returns>
        public async Task CancelWholeOrderManualDiscount()
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Removes the whole-order manual discount under the lock, with the default
                // data-change check.
                logic.CancelWholeOrderManualDiscount();
                return true;
            });
        }

        /// <summary>
        /// 设置整单优惠
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public async Task SetOrderManualDiscount(BusinessParams.ManualOrderDiscountParamVModel val)
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Applies the whole-order manual discount under the lock, with the default
                // data-change check.
                logic.SetOrderManualDiscount(val);
                return true;
            });
        }

        /// <summary>
        /// 手动使用促销活动
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        /// <exception cref="KeyValueException"></exception>
        public Task ManualUsePromoActivity(long activityId, MemberEquitiesCardVModel equitiesCard)
        {
            // Wraps the single Id in a one-element list and forwards it to the list overload
            // together with the card.
            return ManualUsePromoActivity(new List<long>(1) { activityId }, equitiesCard);
        }

        public Task ManualUsePromoActivity(long activityId)
        {
            // Wraps the single Id in a one-element list and forwards it to the list overload
            // without a card.
            return ManualUsePromoActivity(new List<long>(1) { activityId });
        }

        /// <summary>
        /// 手动使用促销活动，支持设置多个促销
        /// </summary>
        /// <param name="activityIds">活动列表</param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        /// <exception cref="KeyValueException"></exception>
        public Task ManualUsePromoActivity(List<long> activityIds, MemberEquitiesCardVModel equitiesCard)
        {
            return ExecuteAmountLogic(async (logic, db) =>
            {
                // The promotion is applied first and the service fee is recomputed afterwards, so
                // the fee reflects the discounted items. The strategy's result becomes the return
                // value.
                await logic.ManualUsePromoActivity(activityIds, equitiesCard);
                var serviceFeeIncludesShopCart = (await GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;

                return await ServiceFeeStrategyBiz.ExecStrategy(logic, db);
            });
        }

        public Task ManualUsePromoActivity(List<long> activityIds)
        {
            return ExecuteAmountLogic(async (logic, db) =>
            {
                // Same order as the card overload: the promotions are applied, then the service
                // fee is recomputed.
                await logic.ManualUsePromoActivity(activityIds);
                var serviceFeeIncludesShopCart = (await GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;

                return await ServiceFeeStrategyBiz.ExecStrategy(logic, db);
            });
        }

        /// <param name="activityId"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        /// <exception cref="KeyValueException"></exception>
        public async Task ManualUseMemberPriceActivity(long activityId)
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Applies the member-price activity under the lock, with the default data-change
                // check. No service fee recompute follows.
                await logic.ManualUseMemberPriceActivity(activityId);
                return true;
            });
        }

        /// <summary>
        /// 手动使用促销活动
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        /// <exception cref="KeyValueException"></exception>
        public async Task ManualUseMemberDayActivity(long activityId)
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
                // Applies the member-day activity under the lock, with the default data-change
                // check. No service fee recompute follows.
                await logic.ManualUseMemberDayActivity(activityId);
                return true;
            });
        }
        /// <summary>
        /// 添加加烹加附
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="compItem"></param>
        /// <param name="mustRequestExtraVm"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        /// <exception cref="KeyValueException"></exception>
        public async Task<List<OrderItemData>> AddOrderItemCookingOrFeeding(string groupUniFlag, OrderItemData compItem, ExtraVModels.DishMustRequestExtraVModel mustRequestExtraVm)
        {
            // Adds a cooking or feeding item to a cart group on a clone of the loaded logic, then
            // saves the clone's items inside the lock. It returns only the cart items the addition
            // created.
            var serviceFeeIncludesShopCart = (await this.GetSettingGroups()).ServiceFee.ServiceFeeIncludesShopCart;
            var logic = _orderLogic.DeepClone();

            // 获取即将被修改的数据 ID 列表
            var oldShopCartItemIds = _orderLogic.OrderItems
                .Where(e => e.IsShopCart && e.FlagGroupUniKey == groupUniFlag)
                .Select(x => x.Id)
                .ToList();

            await logic.AddOrderItemCookingOrFeeding(groupUniFlag, compItem, mustRequestExtraVm);

            //查找：新增数据
            var oldIds = _orderLogic.OrderItems.Where(e => e.IsShopCart == true).Select(x => x.Id).ToHashSet();
            var newIds = logic.OrderItems.Where(e => e.IsShopCart == true).Select(x => x.Id).ToHashSet();
            // New cart items are those whose Ids are in the clone's cart but were not in the
            // loaded logic's cart before the change.
            var shopIds = newIds.Except(oldIds);
            var shopCartItems = logic.OrderItems.Where(e => e.IsShopCart == true && shopIds.Contains(e.Id)).ToList();
            foreach (var item in shopCartItems)
            {
                // A new item whose DishId (or its own Id when DishId is null) matches a recorded
                // group Id takes that Id.
                if (oldShopCartItemIds.Contains(item.DishId ?? item.Id))
                {
                    item.Id = item.DishId ?? item.Id;
                }
            }

            // Runs with the default data-change check, as AddToShopCart does, so a stale
            // _orderLogic fails here instead of overwriting stored items.
            await this.ExecuteAmountLogic(async (logic2, db2) =>
            {
                // Replaces all items of the logic given inside the lock with the clone's items,
                // then recomputes the service fee.
                logic2.OrderItems = logic.OrderItems;
                //这里需要保证Id不变化，不然前端需要重新赋值，方式：复制原来存在的
                //算法：从购物车对象中计算得到会修改的对象，根据这些对象Id去self.OrderItems对应得到对象，然后赋值
                await ServiceFeeStrategyBiz.ExecStrategy(logic2, db2);
                return new object();
            });
            // Returns only the newly created cart items, not the whole cart.
            return shopCartItems;

        }

    }
}
