/*
 * Saves, prices and checks out dining consumptions for the ConsumptionService partial class,
 * handing the business rules to ConsumptionLogic or ShopCartLogic and writing results through a
 * SqlSugar client. The standard save path checks status, assigns a serial number, settles the
 * consumption, can redeem promo codes through a stored procedure, builds order and dish rows and,
 * unless the caller only wants a calculation, summarizes and upserts the related tables in a
 * transaction and refreshes the consumption cache. Checkout runs the logic's checkout and operator
 * history on one client and commits only when it obtained that client itself. Static helpers
 * rebind child dish rows (feed, box, cook items) onto an order and turn payment records that carry
 * a promotional amount into consumption promotion rows.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using static DALLALIN.RMS.Models.Enums.EnumDict;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Maps the view model onto a FreeOrderParam and lets ConsumptionLogic carry out the whole
        /// free-order operation; no connection or transaction is handled here.
        /// </summary>
        public async Task StandartFreeOrder(FreeOrderParamVModel param)
        {
            var logicParam = param.CopyTo<FreeOrderParamVModel, FreeOrderParam>();
            var logic = new ConsumptionLogic(logicParam);
            await logic.StandartFreeOrder();
        }

        /// <summary>
        /// Same mapping as StandartFreeOrder, but the work is done by ShopCartLogic instead of
        /// ConsumptionLogic.
        /// </summary>
        public async Task SnackFreeOrder(FreeOrderParamVModel param)
        {
            var logicParam = param.CopyTo<FreeOrderParamVModel, FreeOrderParam>();
            var logic = new ShopCartLogic(logicParam);
            await logic.SnackFreeOrder();
        }

        /// <summary>
        /// When db is supplied the caller owns the client, its commit and its rollback; when it is
        /// null the pipeline below gets its own client and commits or rolls back itself.
        /// </summary>
        public async Task StandartSaveOrder(OrderDishParam param, SqlSugarClient db = null)
        {
            var logic = new ConsumptionLogic(param);
            await UpdateOrderIndexAndRowPre(logic, param, db);
        }

        /// <summary>
        /// The whole save is delegated to ShopCartLogic.SaveOrder; this method passes no client or
        /// transaction of its own.
        /// </summary>
        public async Task SaveSnackOrder(OrderDishParam param, bool createNewOrder)
        {
            var logic = new ShopCartLogic(param);
            await logic.SaveOrder();

        }

        /// <summary>
        /// Runs the full save pipeline: status check, serial number, settlement, optional promo
        /// redemption, order and dish row creation, price overwrite, amount building, summaries, a
        /// transactional upsert of every table and cache refresh. All database steps share one
        /// client, except the promo procedure and the trailing first-order query, which each get a
        /// fresh client from DataBaseFactory.
        /// </summary>
        private static async Task UpdateOrderIndexAndRowPre(ConsumptionLogic logic, OrderDishParam param, SqlSugarClient db)
        {
            // Called before the try block, so an exception from this check reaches the caller
            // directly, without the rollback, rewrapping or error logging done by the catch
            // clauses below.
            logic.CheckConsumptionStatus();
            // Set inside the try block but acted on only after it completes, so the trailing
            // first-order query runs only when the save finished without throwing and was not a
            // calculation-only call.
            var firstOrderFlag = false;
            SqlSugarClient connection = null;
            // Which branch is taken here also decides every later db == null test: only a client
            // obtained from DataBaseFactory is committed or rolled back by this method.
            if (null != db)
            {
                connection = db;
            }
            else
            {
                connection = DataBaseFactory.GeDataBase();
            }
            try
            {
                // The serial number is assigned on the same client that the rest of the pipeline
                // uses.
                logic.CreditConsumptionSerialNumber(connection);

                List<PosConsumptionInfo> orderInfos = new List<PosConsumptionInfo>();

                List<PosOrderInfo> posOrderInfos = new List<PosOrderInfo>();

                List<PosOrderDishInfo> posOrderDishInfos = new List<PosOrderDishInfo>();

                //如果没有生成序列号，且置业模式需要生成Order
                if (logic.ShopOrderRule == (int)OrderGenRuleType.CreatedByType)
                {
                    // The flag needs three things: the CreatedByType rule, a consumption that had
                    // no serial number, and a first dish of ItemType 1. The ?. makes an empty
                    // DishData leave the flag false instead of throwing.
                    if (true == logic.ConsumptionSerialnoIsEmpty && logic.DishData.FirstOrDefault()?.ItemType == 1)
                    {
                        firstOrderFlag = true;
                    }
                }

                // The breakfast check and the price precomputation run on the shared client before
                // Settle, whose result code decides whether saving continues at all.
                logic.CheckCurrenBreakfast(connection);

                logic.PreComputePrice(connection);

                // Settle reports success as ResultCode 50000. Any other code throws a
                // DALLALINBusinessException carrying Settle's code and message, which the first
                // catch clause rolls back and rethrows.
                var resultVModle = logic.Settle(connection);
                // Only a non-null LogMessage is written to the text log; a null one is skipped
                // silently.
                if (resultVModle.LogMessage != null)
                {
                    TxtLogger.Info($"结算结果:{resultVModle.LogMessage}");
                }
                // Both the outer and inner tests accept only 50000; any other code ends in a throw
                // with the settlement's own code and message.
                if (resultVModle.ResultCode == 50000)
                {
                    if (resultVModle.ResultCode.IsAny(50000))
                    {
                        var promo = param.PromoCode;
                        // Promo codes are redeemed only when the list has at least one entry and
                        // the call is not IsCalculate, so a calculation-only preview never
                        // consumes codes.
                        if (null != promo && promo.Count > 0)
                        {
                            if (resultVModle.ResultCode == 50000 && !param.IsCalculate)
                            {
                                //调用优惠使用存储
                                var @params = new List<DbParameter>();
                                // Codes are joined with "|" before being sent, so ["A","B","C"]
                                // becomes "A|B|C". Aggregate would throw on an empty list, which
                                // the Count > 0 guard above rules out.
                                @params.Add(DataBaseFactory.CreateDbParameter("v_PromoCodes", promo.Aggregate((a, b) => a + "|" + b)));
                                @params.Add(DataBaseFactory.CreateDbParameter("v_ConsumptionId", param.ConsumptionId));
                                @params.Add(DataBaseFactory.CreateDbParameter("v_CreatedBy", param.OperatorId));
                                // CreatedOn is passed as text in the "yyyy-MM-dd HH:mm:ss" form
                                // rather than as a date parameter.
                                @params.Add(DataBaseFactory.CreateDbParameter("v_CreatedOn", param.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss")));

                                // Runs on a client newly obtained from DataBaseFactory, not on
                                // connection, and before this method begins its own transaction.
                                var promoResult = DataBaseFactory.GeDataBase().CallPorcJson<WriteOffResult>("CALL WS_UsePromo(?v_PromoCodes, ?v_ConsumptionId, ?v_CreatedBy, ?v_CreatedOn)", @params);

                                // Any procedure result other than 50000 stops the save with the
                                // procedure's code and message.
                                if (!promoResult.ResultCode.IsAny(50000))
                                {
                                    throw new DALLALINBusinessException(promoResult.ResultCode, promoResult.ResultMessage);
                                }
                            }
                        }

                        // Start time for the two elapsed-time log lines below.
                        var time = DateTimeExtend.UtcTimeNow();

                        // Orders are built first because the dish-row builder receives
                        // posOrderInfos and needs those orders to attach dish rows to.
                        posOrderInfos.AddRange(logic.CreateNewOrderAndOrderLogOrderLog(param.PosOrderInfos, param.CreatedOn, param.OperatorId, param.OperatorName, param.IsCalculate, param.IsNoNeedToSuperAdmin));
                        posOrderDishInfos.AddRange(logic.CreateOrderItemAndOrderItemLogAndOrderItemExtra(param.MergeOrderItem, param.CreatedOn, param.OperatorId, param.OperatorName, posOrderInfos));

                        var now = DateTimeExtend.UtcTimeNow();
                        TxtLogger.Info($"{nameof(logic.CreateOrderItemAndOrderItemLogAndOrderItemExtra)}：{(now - time).TotalMilliseconds}");

                        // Settlement prices are computed for the new orders on the shared client
                        // before per-item prices are read back from the logic.
                        logic.ComputeOrderInfoSettlementPrice(connection, posOrderInfos);

                        // Maps ItemUniFlag to a settled price. Every dish row whose flag matches a
                        // key gets that price. For example, a key "X" with price 12.5 sets
                        // ItemPrice to 12.5 on all rows flagged "X", and rows whose flag has no
                        // key keep their existing price.
                        var result = logic.BuildShopCarItemSettlePrice();

                        foreach (var key in result.Keys)
                        {
                            foreach (var item in posOrderDishInfos)
                            {
                                if (item.ItemUniFlag == key)
                                {
                                    item.ItemPrice = result[key];
                                }
                            }
                        }

                        // Receives the dish rows after the price overwrite above, so it sees the
                        // settled ItemPrice values.
                        logic.BuildOrderAmount(param.CreatedOn, param.OperatorId, param.OperatorName, posOrderInfos, posOrderDishInfos);
                        now = DateTimeExtend.UtcTimeNow();
                        // Elapsed time is measured from the same start as the first log line, so
                        // this figure covers order creation, price settlement and amount building
                        // together, not BuildOrderAmount alone.
                        TxtLogger.Info($"{nameof(logic.BuildOrderAmount)}：{(now - time).TotalMilliseconds}");
                    }
                    else
                    {
                        throw new DALLALINBusinessException(resultVModle.ResultCode, resultVModle.ResultMessage);
                    }
                }
                else
                {
                    throw new DALLALINBusinessException(resultVModle.ResultCode, resultVModle.ResultMessage);
                }

                // A calculation-only call ends here, after pricing in memory: nothing further is
                // written, no transaction starts, the cache is not touched and the first-order
                // query is skipped.
                if (true == param.IsCalculate)
                {
                    return;
                }
                // con is the consumption record whose Id, ShopCode, SerialNumber and BusinessDate
                // key all the writes and cache calls below.
                var con = logic.MakeConsumptionData();

                // These summary steps run in this fixed order on the logic's state before the
                // child rows are gathered; SignOrderFeedItemID also uses the shared client.
                logic.CheckSummaryConsumptionsCreate();
                logic.SignOrderFeedItemID(posOrderInfos, param.MergeOrderItem, connection);
                logic.SummayShopUserSummary();

                logic.CalcFreeOrder();
                logic.RestSets();
                logic.SummaryShopMemberProp();
                var consumptions = logic.SummaryConsumptionsConsumption();

                // Per-order child collections are flattened into one list per table so that each
                // table can be upserted in a single batch call.
                List<PosOrderLogInfo> posOrderLogInfos = new List<PosOrderLogInfo>();
                List<PosOrderSpecInfo> posOrderSpecInfos = new List<PosOrderSpecInfo>();
                List<PosConsumptionTaxInfo> posConsumptionTaxInfos = new List<PosConsumptionTaxInfo>();
                List<PosConsumptionCheckItemInfo> posConsumptionCheckItems = new List<PosConsumptionCheckItemInfo>();
                List<PosConsumptionUserLogInfo> posConsumptionUserLogInfos = new List<PosConsumptionUserLogInfo>();
                List<PosOrderWashCarInfo> posOrderWashCarInfos = new List<PosOrderWashCarInfo>();
                List<PosConsumptionWashCarInfo> posConsumptionWashCarInfos = new List<PosConsumptionWashCarInfo>();
                foreach (var orderInfo in posOrderInfos)
                {
                    // Order log rows are stamped with the consumption serial number and their own
                    // order's serial number while being gathered, so the stored logs carry both.
                    foreach (var order1 in orderInfo.OrderLogInfos)
                    {
                        posOrderLogInfos.Add(order1);
                        order1.ConsumptionSerialNumber = con.SerialNumber;
                        order1.OrderSerialNumber = orderInfo.OrderSerialNumber;
                    }
                    foreach (var spec in orderInfo.ConsumptionOrderSpecInfos)
                    {
                        posOrderSpecInfos.Add(spec);
                    }
                    foreach (var tax in orderInfo.ConsumptionTaxInfos)
                    {
                        posConsumptionTaxInfos.Add(tax);
                    }

                    foreach (var washcar in orderInfo.PosOrderWashCarInfos)
                    {
                        posOrderWashCarInfos.Add(washcar);
                    }
                    foreach (var washcar in orderInfo.PosConsumptionWashCarInfos)
                    {
                        posConsumptionWashCarInfos.Add(washcar);
                    }
                }
                // Check items and user logs come from the consumption record itself, not from the
                // orders.
                foreach (var item in con.ConsumptionCheckItemInfos)
                {
                    posConsumptionCheckItems.Add(item);
                }
                foreach (var item in con.PosConsumptionUserLogInfos)
                {
                    posConsumptionUserLogInfos.Add(item);
                }
                // The business date is passed as eight digits in year, month, day order, together
                // with the shop code and consumption id.
                ComputeCodeCommand.Instance.Recompute(con.ShopCode, con.BusinessDate.ToString("yyyyMMdd"), con.Id);

                // Rows are written only when the logic reports NeedUpload. Otherwise the method
                // goes straight to the cache refresh, and no transaction is begun or committed.
                if (logic.NeedUpload)
                {
                    con.CopyTo(logic.MCommon);
                    // The transaction is begun here even when the caller supplied db; the commit
                    // below is still left to that caller.
                    await connection.BeginTranAsync();
                    // Wash-car and tax rows of this consumption and shop are deleted first. The
                    // keyed upserts below only insert or update by Id, so without this delete rows
                    // that the new save no longer produces would remain.
                    await connection.DeleteAsync<Pos_OrderItemWashCar>(x => x.ConsumptionId == con.Id && x.ShopCode == con.ShopCode);
                    await connection.DeleteAsync<Pos_ConsumptionWashCarInfo>(x => x.ConsumptionId == con.Id && x.ShopCode == con.ShopCode);
                    await connection.DeleteAsync<Pos_OrderTaxInfo>(x => x.ConsumptionId == con.Id && x.ShopCode == con.ShopCode);
                    // StorageableOneAsync with WhereColumns on Id updates the rows whose Id
                    // already exists and inserts the rest, so saving the same consumption again
                    // overwrites it instead of duplicating it.
                    await connection.StorageableOneAsync<Pos_ConsumptionInfo>(con.CopyTo<PosConsumptionInfo, Pos_ConsumptionInfo>()).WhereColumns(x => x.Id).ExecuteCommandAsync();
                    // Orders, order logs, dish rows, specs and taxes are upserted even when their
                    // list is empty; the four optional lists below are written only when they have
                    // rows.
                    await connection.StorageableOneAsync<Pos_OrderInfo>(posOrderInfos.CopyTo<PosOrderInfo, Pos_OrderInfo>()).WhereColumns(x => new { x.Id }).ExecuteCommandAsync();
                    await connection.StorageableOneAsync<Pos_OrderLogInfo>(posOrderLogInfos.CopyTo<PosOrderLogInfo, Pos_OrderLogInfo>()).WhereColumns(x => new { x.Id }).ExecuteCommandAsync();
                    await connection.StorageableOneAsync<Pos_OrderItemInfo>(posOrderDishInfos.CopyTo<PosOrderDishInfo, Pos_OrderItemInfo>()).WhereColumns(x => new { x.Id }).ExecuteCommandAsync();
                    await connection.StorageableOneAsync<Pos_OrderSpecInfo>(posOrderSpecInfos.CopyTo<PosOrderSpecInfo, Pos_OrderSpecInfo>()).WhereColumns(x => new { x.Id }).ExecuteCommandAsync();
                    await connection.StorageableOneAsync<Pos_OrderTaxInfo>(posConsumptionTaxInfos.CopyTo<PosConsumptionTaxInfo, Pos_OrderTaxInfo>()).WhereColumns(x => new { x.Id }).ExecuteCommandAsync();
                    if (posConsumptionCheckItems.Count > 0)
                    {
                        await connection.StorageableOneAsync<Pos_ConsumptionCheckItemInfo>(posConsumptionCheckItems.CopyTo<PosConsumptionCheckItemInfo, Pos_ConsumptionCheckItemInfo>()).WhereColumns(x => new { x.Id }).ExecuteCommandAsync();
                    }
                    if (posConsumptionUserLogInfos.Count > 0)
                    {
                        await connection.StorageableOneAsync<Pos_ConsumptionUserLogInfo>(posConsumptionUserLogInfos.CopyTo<PosConsumptionUserLogInfo, Pos_ConsumptionUserLogInfo>()).WhereColumns(x => new { x.Id }).ExecuteCommandAsync();
                    }
                    if (posOrderWashCarInfos.Count > 0)
                    {
                        await connection.StorageableOneAsync<Pos_OrderItemWashCar>(posOrderWashCarInfos.CopyTo<PosOrderWashCarInfo, Pos_OrderItemWashCar>()).WhereColumns(x => new { x.Id }).ExecuteCommandAsync();
                    }
                    if (posConsumptionWashCarInfos.Count > 0)
                    {
                        await connection.StorageableOneAsync<Pos_ConsumptionWashCarInfo>(posConsumptionWashCarInfos.CopyTo<PosConsumptionWashCarInfo, Pos_ConsumptionWashCarInfo>()).WhereColumns(x => new { x.Id }).ExecuteCommandAsync();
                    }
                    if (logic.ConsumptionJournalInfo != null)
                    {
                        // The journal entry is a plain insert rather than a keyed upsert, and it
                        // is written only when the logic produced one.
                        await connection.Insertable<Pos_ConsumptionJournalInfo>(logic.ConsumptionJournalInfo).ExecuteCommandAsync();
                    }
                    // The consumption, member-property and operator-history saves run on the same
                    // client, inside the transaction begun above.
                    await SaveConsumption(logic, logic.OperatorId, logic.OperatorName, connection);
                    
                    // Commit happens only when this method obtained the client; with a
                    // caller-supplied db the commit is left to the caller.
                    if (db == null)
                    {
                        await connection.CommitTranAsync();
                    }
                }

                // The cache is refreshed after the writes, and also when NeedUpload was false and
                // nothing was written here.
                CacheLinkStorage.Instance.SCacheConsumption(con.CopyTo<PosConsumptionInfo, Pos_ConsumptionInfo>());
                CacheLinkStorage.Instance.StoreConsumptionToDb(con.Id, con.ShopCode);

                TxtLogger.Info($"{con.Id},{con.SerialNumber}store all succeed");
            }
            catch (DALLALINBusinessException bbe)
            {
                if (db == null) await connection.RollbackTranAsync();
                throw new DALLALINBusinessException(bbe.ErrorCode, bbe.Message);
            }
            catch (DALLALINBusinessUIMessageException buimse)
            {
                if (db == null) await connection.RollbackTranAsync();
                throw new DALLALINBusinessUIMessageException(buimse.ErrorCode, buimse.Message);
            }
            catch (Exception e)
            {
                if (db == null) await connection.RollbackTranAsync();
                // Any other exception is logged with local time, consumption id, the serialized
                // parameters and the full exception, and the caller receives only a generic
                // DALLALINException.
                TxtLogger.Error($"{DateTimeExtend.UtcTimeNow().ToLocalTime():G}, 订单保存出错. {param.ConsumptionId}. " +
                           $"{param.ToJson(new JsonLibraryAdapter())} , {e}");
                throw new DALLALINException(" 订单保存出错.");
            }

            // Reached only after a successful, non-calculation save of a first order: a fresh
            // client waits briefly, then reads that consumption's orders.
            if (firstOrderFlag)
            {
                SqlSugarClient first = DataBaseFactory.GeDataBase();
                // new TimeSpan(1000) is measured in ticks, so this is 1000 ticks, which is 0.1
                // millisecond.
                await Task.Delay(new TimeSpan(1000));
                // The query keeps only rows of ItemType Order whose Status and StatusCode are both
                // not 9, and it applies that filter through MergeTable as an outer query.
                await first.SqlQueryable<Pos_OrderInfo>("select * from Pos_OrderInfo where ConsumptionId = @ConsumptionId")
                    .AddParameters(new { ConsumptionId = param.ConsumptionId })
                    .Select(x => new PosOrderInfo()).Where(x => x.ItemType == (int)OrderType.Order && x.Status != 9 && x.StatusCode != 9)
                    .MergeTable().ToListAsync();
            }
        }

        /// <summary>
        /// Runs the three saves in this order on the client it is given, so they share whatever
        /// transaction that client holds.
        /// </summary>
        private static async Task SaveConsumption(ConsumptionLogic logic, long operatorId, string operatorName, SqlSugarClient db)
        {
            await logic.SummaryConsumptionsSave(operatorId, operatorName, db);
            await logic.SummayShopMemberPropSave(db);
            await logic.SaveOperatorHistory(db);
        }
        /// <summary>
        /// Replaces null string fields with empty strings so that later steps and stored rows see
        /// "" instead of null; a field that already has a value, even whitespace, is kept.
        /// </summary>
        private static void AnalysisParams(PosOrderDishInfo entity)
        {
            entity.WaiterName ??= string.Empty;
            entity.OlDishExtra ??= string.Empty;
            entity.ThirdDishExtra ??= string.Empty;
            entity.BusinessExtra ??= string.Empty;
            entity.PromoExtra ??= string.Empty;
            entity.SubItemAmountExtra ??= string.Empty;
            entity.ChangePriceExtra ??= string.Empty;
            entity.BoxAmountExtra ??= string.Empty;
            entity.CookAmountExtra ??= string.Empty;
            entity.DishMustRequestExtra ??= string.Empty;
            entity.FeedingAmountExtra ??= string.Empty;
            entity.ItemTypeExtra ??= string.Empty;
            entity.PriceItemExtra ??= string.Empty;
            entity.GroupUniFlag ??= string.Empty;
        }
        /// <summary>
        /// Walks the feed, box and cook children of tableItem in that order and rebinds each one
        /// under orderDishInfo. The shared ref index keeps SortIndex rising across all three lists.
        /// Only one level is walked, because the called overload does not recurse into
        /// grandchildren.
        /// </summary>
        private static void RebindItem(PosOrderInfo posOrderInfo, ref int index, PosOrderLogInfo posOrderLog, OrderItemData tableItem, PosOrderDishInfo orderDishInfo, List<PosOrderDishInfo> lst)
        {
            if (!tableItem.FeedItems.IsNullOrEmpty())
            {
                foreach (var feed in tableItem.FeedItems)
                {
                    RebindItem(posOrderInfo, ref index, posOrderLog, orderDishInfo, feed, lst);
                }
            }
            if (!tableItem.BoxItems.IsNullOrEmpty())
            {
                foreach (var feed in tableItem.BoxItems)
                {
                    RebindItem(posOrderInfo, ref index, posOrderLog, orderDishInfo, feed, lst);
                }
            }
            if (!tableItem.CookItems.IsNullOrEmpty())
            {
                foreach (var feed in tableItem.CookItems)
                {
                    RebindItem(posOrderInfo, ref index, posOrderLog, orderDishInfo, feed, lst);
                }
            }
        }
        /// <summary>
        /// index is increased before use, so with index 3 coming in the first child gets SortIndex
        /// 4 and the next gets 5. isAfterResettle is true when the order has been resettled at
        /// least once.
        /// </summary>
        private static PosOrderDishInfo RebindItem(PosOrderInfo posOrderInfo, ref int index, PosOrderLogInfo posOrderLog, PosOrderDishInfo parentOrderDishInfo, OrderItemData tableItem, List<PosOrderDishInfo> lst)
        {
            var isAfterResettle = posOrderInfo.ResettleCount > 0;
            index++;
            var item = ObjectCopyUtil.CopyFrom<OrderItemData, PosOrderDishInfo>(tableItem);

            RebindItem(item, posOrderInfo, isAfterResettle, index, posOrderLog, parentOrderDishInfo, lst);

            return item;
        }
        /// <summary>
        /// Copies order-level fields onto a child dish row, fills income subject, department and
        /// tax rate from cached dish data, normalizes strings, inherits status and terminal data
        /// from the parent and appends the row to lst.
        /// </summary>
        private static void RebindItem(PosOrderDishInfo currentItem, PosOrderInfo posOrderInfo, bool isAfterResettle, int index, PosOrderLogInfo posOrderLog, PosOrderDishInfo parentOrderDishInfo, List<PosOrderDishInfo> lst)
        {
            currentItem.OrderId = posOrderInfo.Id;
            currentItem.SortIndex = index;
            currentItem.ConsumptionId = posOrderInfo.ConsumptionId;
            currentItem.ShopCode = posOrderInfo.ShopCode;
            currentItem.ShopName = posOrderInfo.ShopName;
            currentItem.OrgId = posOrderInfo.OrgId;
            currentItem.BrandId = posOrderInfo.BrandId;
            currentItem.BusinessDate = posOrderInfo.BusinessDate;
            currentItem.TableId = posOrderInfo.TableId;
            currentItem.TableName = posOrderInfo.DisplayTableName;
            currentItem.OrderProperty = posOrderInfo.OrderProperty;
            if (currentItem.ItemType == (int)OrderType.Order || currentItem.ItemType == (int)OrderType.PriceItem || currentItem.ItemType == (int)OrderType.Feed)
            {
                // For Order, PriceItem and Feed rows, items 90000000 and 90000006 skip the dish
                // lookup and keep their copied income subject, department and tax rate.
                if (currentItem.ItemId != 90000000 && currentItem.ItemId != 90000006)
                {
                    var target = DataCache.Instance.GetBaseDishById(currentItem.ItemId);

                    currentItem.IncomeSubjectId = target.IncomeSubjectId;

                    if (currentItem.IncomeSubjectId > 0)
                    {
                        // The name lookups run only for ids above zero and fall back to an empty
                        // string when the cached list has no match.
                        currentItem.IncomeSubjectName = DataCache.Instance.IncomeSubjects.Find(x => x.Id == currentItem.IncomeSubjectId)?.IncomeSubjectName ?? string.Empty;
                    }

                    currentItem.DepartmentId = target.DepartmentId;

                    if (currentItem.DepartmentId > 0)
                    {
                        currentItem.DepartmentName = DataCache.Instance.Departments.Find(x => x.Id == currentItem.DepartmentId)?.DepartmentName ?? string.Empty;
                    }

                    currentItem.TaxRate = target.TaxRate;
                }
            }

            // Runs first so that WaiterName is non-null for the whitespace test below; it runs
            // again afterwards so the name stays non-null even if the staff lookup yields null.
            AnalysisParams(currentItem);

            if (currentItem.WaiterId > 0 && currentItem.WaiterName.IsNullOrWhiteSpace())
            {
                currentItem.WaiterName = DataCache.Instance.GetStaffDisplayNameById(currentItem.WaiterId);
            }

            AnalysisParams(currentItem);

            currentItem.CreatedName = DataCache.Instance.GetStaffDisplayNameById(currentItem.CreatedBy);

            // A child row inherits its parent's id, status, crossed flag and terminal; the call-up
            // flag is copied only for Snack dishes.
            currentItem.ParentItemId = parentOrderDishInfo.Id;

            // Without an order log the row keeps the OrderLogId and CreatedOn values copied from
            // the source item.
            if (null != posOrderLog)
            {
                currentItem.OrderLogId = posOrderLog.Id;
                currentItem.CreatedOn = posOrderLog.CreatedOn;
            }

            currentItem.StatusCode = parentOrderDishInfo.StatusCode;
            currentItem.IsCrossed = parentOrderDishInfo.IsCrossed;

            currentItem.TerminalName = parentOrderDishInfo.TerminalName;
            currentItem.TerminalId = parentOrderDishInfo.TerminalId;

            if (currentItem.DishProperty == (int)DishClass.Snack)
            {
                currentItem.IsCallUp = parentOrderDishInfo.IsCallUp;
            }
            // IsAfterResettle is set only on free or returned items (1 after a resettle, 0
            // before); other rows keep their copied value.
            if (currentItem.FreeType == 1 || currentItem.IsReturn == 1)
            {
                currentItem.IsAfterResettle = isAfterResettle ? 1 : 0;
            }

            // Rows are appended in traversal order, so lst order matches the SortIndex sequence.
            lst.Add(currentItem);
        }

        /// <summary>
        /// Passing null makes CheckOutCommPre obtain its own client and commit it.
        /// </summary>
        public async Task StandartCheckOut(CheckoutParamVModel param)
        {
            var logicParam = param.CopyTo<CheckoutParamVModel, CheckoutParam>();
            var logic = new ConsumptionLogic(logicParam);
            await this.CheckOutCommPre(logic, param.OperatorId, param.OperatorName, null);
        }

        /// <summary>
        /// ShopCartLogic is passed where a ConsumptionLogic is expected, so the shared checkout
        /// code runs on it unchanged.
        /// </summary>
        public async Task SnackCheckOut(CheckoutParamVModel param)
        {
            var logicParam = param.CopyTo<CheckoutParamVModel, CheckoutParam>();
            var logic = new ShopCartLogic(logicParam);
            await this.CheckOutCommPre(logic, param.OperatorId, param.OperatorName, null);
        }

        private async Task CheckOutCommPre(ConsumptionLogic logic, long operatorId, string operatorName, SqlSugarClient db)
        {
            // Store
            var conn = db ?? DataBaseFactory.GeDataBase();
            try
            {
                // The same logic instance fills both the logic and the shopCartLogic parameters.
                await CheckOutComm(logic, logic, operatorId, operatorName, conn);

                if (db == null)
                {
                    await conn.CommitTranAsync();
                }

                // Reached only after checkout and any commit succeed; the cache store is keyed by
                // the logic's consumption id and shop code.
                CacheLinkStorage.Instance.StoreConsumptionToDb(logic.ConsumptionId, logic.ShopCode);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Checkout runs first and the operator history is saved after it, both on the same client.
        /// </summary>
        private static async Task CheckOutComm(ConsumptionLogic logic, ConsumptionLogic shopCartLogic, long operatorId, string operatorName, SqlSugarClient db)
        {
            await logic.CheckOutConsumption(shopCartLogic, operatorId, operatorName, db);

            await logic.SaveOperatorHistory(db);
        }

        /// <summary>
        /// Turns each qualifying payment into one promotion row for the consumption. A payment
        /// qualifies only with PayStatus 3 or 8 and with both PaidAmount and PaidPromoAmount above
        /// zero; for example a payment of 50 with a promo amount of 0 is skipped. Rows are inserted
        /// one at a time with synchronous calls.
        /// </summary>
        private static void SavePayPromoInfos(PosConsumptionInfo entity, List<PosConsumptionPayInfo> payInfos, SqlSugarClient db)
        {
            foreach (var item in payInfos)
            {
                if (item.PayStatus != 3 && item.PayStatus != 8)
                {
                    continue;
                }

                if (item.PaidAmount <= 0 || item.PaidPromoAmount <= 0)
                {
                    continue;
                }

                // Kindle card, time card, WeChat Pay and Alipay payments go through UpdatePayInfo
                // with their own PromotionCode; coupon and points payments and every other pattern
                // build their row inline.
                var paymentPatternType = (PaymentPatternType)item.PaymentPatternType;
                switch (paymentPatternType)
                {
                    case PaymentPatternType.Kindle_Card:
                        UpdatePayInfo(entity, db, item, PromotionCode.KINDLE_CARD);
                        break;
                    case PaymentPatternType.Time_Card:
                        UpdatePayInfo(entity, db, item, PromotionCode.VALUE_CARD);
                        break;
                    case PaymentPatternType.WXPay:
                        UpdatePayInfo(entity, db, item, PromotionCode.WECHAT);
                        break;
                    case PaymentPatternType.ALIPay:
                        UpdatePayInfo(entity, db, item, PromotionCode.ALIPAY);
                        break;
                    case PaymentPatternType.Coupon:
                        {
                            // Coupon row: activity and template both come from the payment's
                            // coupon id and name, the use count comes from CouponCounts, and the
                            // row uses PromoCode 7000001 with PromoType 20. OrderId holds the
                            // consumption id.
                            PosConsumptionPromoInfo consumptionPromoInfo = new PosConsumptionPromoInfo()
                            {
                                StatusCode = 1,
                                Id = SnowFlakeUtil.GetId(),
                                ActivityId = item.CouponId,
                                ActivityName = item.CouponName,
                                BrandId = entity.BrandId,
                                ActivityType = item.PaymentPatternId,
                                ActivityTypeName = item.PaymentSubName,
                                ActivityUniqueId = string.Empty,
                                AuthId = item.AuthId,
                                AuthName = item.AuthName,
                                ConsumptionId = entity.Id,
                                CreatedBy = item.CreatedBy,
                                BatchId = string.Empty,
                                BusinessDate = entity.BusinessDate,
                                CreatedOn = item.CreatedOn,
                                TotalPromoAmount = item.PaidPromoAmount,
                                ConsumptionSerialNumber = entity.SerialNumber,
                                SpecName = string.Empty,
                                CardId = 0L,
                                CardNo = string.Empty,
                                CompItemPromoAmount = 0,
                                CouponId = item.CouponId,
                                CouponNo = item.CouponNo,
                                CouponTemplateId = item.CouponId,
                                CouponTemplateName = item.CouponName,
                                CouponType = item.CouponType,
                                CreatedName = item.CreatedName,
                                CurrentUseNum = item.CouponCounts,
                                ExtraInfo = string.Empty,
                                IsManual = 1,
                                ItemBatchId = string.Empty,
                                ShopCode = entity.ShopCode,
                                ShopName = entity.ShopName,
                                OrgId = entity.OrgId,
                                ItemGroupUniFlag = string.Empty,
                                ItemId = 0L,
                                ItemName = string.Empty,
                                ItemNum = 0,
                                ItemPrice = 0,
                                ItemPromoAmount = 0,
                                ItemProperty = 0,
                                MemberId = 0L,
                                ModifiedOn = item.ModifiedOn,
                                OrderId = entity.Id,
                                SpecId = 0L,
                                PromoCode = 7000001,
                                PromoDimension = 99,
                                PromoName = "抵扣券优惠",
                                PromoType = 20,
                                Reason = string.Empty,
                                ReasonId = 0L,
                                Remark = string.Empty,
                                SortIndex = 0,
                                SubItemPromoAmount = 0,
                            };
                            // Written with a synchronous insert on the given client, so it joins
                            // whatever transaction that client holds.
                            db.Insertable(consumptionPromoInfo).ExecuteCommand();
                        }
                        break;
                    case PaymentPatternType.Integral:
                        {
                            // Points row: the activity comes from the payment pattern, the unique
                            // id from the payment id, card and member from the payment, and the
                            // use count from UsedScore; it uses PromoCode 7000004 with PromoType
                            // 40.
                            PosConsumptionPromoInfo consumptionPromoInfo = new PosConsumptionPromoInfo()
                            {
                                StatusCode = 1,
                                Id = SnowFlakeUtil.GetId(),
                                ActivityId = item.PaymentPatternId,
                                ActivityName = item.PaymentName,
                                BrandId = entity.BrandId,
                                ActivityType = item.PaymentPatternId,
                                ActivityTypeName = item.PaymentSubName,
                                ActivityUniqueId = item.Id.ToStr(),
                                AuthId = item.AuthId,
                                AuthName = item.AuthName,
                                ConsumptionId = entity.Id,
                                CreatedBy = item.CreatedBy,
                                BatchId = string.Empty,
                                BusinessDate = entity.BusinessDate,
                                CreatedOn = item.CreatedOn,
                                TotalPromoAmount = item.PaidPromoAmount,
                                ConsumptionSerialNumber = entity.SerialNumber,
                                SpecName = string.Empty,
                                CardId = item.CardId,
                                CardNo = item.CardNo,
                                CompItemPromoAmount = 0,
                                CouponId = 0L,
                                CouponNo = string.Empty,
                                CouponTemplateId = 0L,
                                CouponTemplateName = string.Empty,
                                CouponType = 0,
                                CreatedName = item.CreatedName,
                                CurrentUseNum = item.UsedScore,
                                ExtraInfo = string.Empty,
                                IsManual = 1,
                                ItemBatchId = string.Empty,
                                ShopCode = entity.ShopCode,
                                ShopName = entity.ShopName,
                                OrgId = entity.OrgId,
                                ItemGroupUniFlag = string.Empty,
                                ItemId = 0L,
                                ItemName = string.Empty,
                                ItemNum = 0,
                                ItemPrice = 0,
                                ItemPromoAmount = 0,
                                ItemProperty = 0,
                                MemberId = item.MemberId,
                                ModifiedOn = item.ModifiedOn,
                                OrderId = entity.Id,
                                SpecId = 0L,
                                PromoCode = 7000004,
                                PromoDimension = 99,
                                PromoName = "积分抵现",
                                PromoType = 40,
                                Reason = string.Empty,
                                ReasonId = 0L,
                                Remark = string.Empty,
                                SortIndex = 0,
                                SubItemPromoAmount = 0
                            };
                            db.Insertable(consumptionPromoInfo).ExecuteCommand();
                        }
                        break;
                    default:
                        {
                            // Any other pattern: no card, coupon or member data is copied, the
                            // promo name is the payment's sub-name, and the row uses PromoCode
                            // 7000003 with PromoType 30.
                            PosConsumptionPromoInfo consumptionPromoInfo = new PosConsumptionPromoInfo()
                            {
                                StatusCode = 1,
                                Id = SnowFlakeUtil.GetId(),
                                ActivityId = item.PaymentPatternId,
                                ActivityName = item.PaymentName,
                                BrandId = entity.BrandId,
                                ActivityType = item.PaymentPatternId,
                                ActivityTypeName = item.PaymentSubName,
                                ActivityUniqueId = string.Empty,
                                AuthId = item.AuthId,
                                AuthName = item.AuthName,
                                ConsumptionId = entity.Id,
                                CreatedBy = item.CreatedBy,
                                BatchId = string.Empty,
                                BusinessDate = entity.BusinessDate,
                                CreatedOn = item.CreatedOn,
                                TotalPromoAmount = item.PaidPromoAmount,
                                ConsumptionSerialNumber = entity.SerialNumber,
                                SpecName = string.Empty,
                                CardId = 0L,
                                CardNo = string.Empty,
                                CompItemPromoAmount = 0,
                                CouponId = 0L,
                                CouponNo = string.Empty,
                                CouponTemplateId = 0L,
                                CouponTemplateName = string.Empty,
                                CouponType = 0,
                                CreatedName = item.CreatedName,
                                CurrentUseNum = item.CouponCounts,
                                ExtraInfo = string.Empty,
                                IsManual = 1,
                                ItemBatchId = string.Empty,
                                ShopCode = entity.ShopCode,
                                ShopName = entity.ShopName,
                                OrgId = entity.OrgId,
                                ItemGroupUniFlag = string.Empty,
                                ItemId = 0L,
                                ItemName = string.Empty,
                                ItemNum = 0,
                                ItemPrice = 0,
                                ItemPromoAmount = 0,
                                ItemProperty = 0,
                                MemberId = 0L,
                                ModifiedOn = item.ModifiedOn,
                                OrderId = entity.Id,
                                SpecId = 0L,
                                PromoCode = 7000003,
                                PromoDimension = 99,
                                PromoName = item.PaymentSubName,
                                PromoType = 30,
                                Reason = string.Empty,
                                ReasonId = 0L,
                                Remark = string.Empty,
                                SortIndex = 0,
                                SubItemPromoAmount = 0
                            };
                            db.Insertable(consumptionPromoInfo).ExecuteCommand();
                        }
                        break;
                }

            }
        }
        /// <summary>
        /// Inserts a new promotion row for a card or third-party payment rather than changing the
        /// payment. The coupon template id, name and type are read from the payment's BusinessExtra
        /// JSON, and PromoCode comes from the promotionCode argument.
        /// </summary>
        private static void UpdatePayInfo(PosConsumptionInfo entity, SqlSugarClient db, PosConsumptionPayInfo posConsumptionPayInfo, PromotionCode promotionCode)
        {
            // The initializer below reads ThridGroupCouponExtraInfo.CouponInfo without null
            // checks, so that nested data must be present in BusinessExtra or building the row
            // throws a NullReferenceException.
            PayBizExtraVModel extraModel = SystemJsonConvert.Deserialize<PayBizExtraVModel>(posConsumptionPayInfo.BusinessExtra);
            var consumptionPromoInfo = new PosConsumptionPromoInfo()
            {
                StatusCode = 1,
                Id = SnowFlakeUtil.GetId(),
                ActivityId = posConsumptionPayInfo.CouponId,
                ActivityName = posConsumptionPayInfo.CouponName,
                BrandId = entity.BrandId,
                ActivityType = posConsumptionPayInfo.PaymentPatternId,
                ActivityTypeName = posConsumptionPayInfo.PaymentSubName,
                ActivityUniqueId = posConsumptionPayInfo.Id.ToStr(),
                AuthId = posConsumptionPayInfo.AuthId,
                AuthName = posConsumptionPayInfo.AuthName,
                ConsumptionId = entity.Id,
                CreatedBy = posConsumptionPayInfo.CreatedBy,
                BatchId = string.Empty,
                BusinessDate = entity.BusinessDate,
                CreatedOn = posConsumptionPayInfo.CreatedOn,
                TotalPromoAmount = posConsumptionPayInfo.PaidPromoAmount,
                ConsumptionSerialNumber = entity.SerialNumber,
                SpecName = string.Empty,
                CardId = 0L,
                CardNo = string.Empty,
                CompItemPromoAmount = 0,
                CouponId = posConsumptionPayInfo.CouponId,
                CouponNo = posConsumptionPayInfo.CouponNo,
                CouponTemplateId = extraModel.ThridGroupCouponExtraInfo.CouponInfo.ThirdCouponTemplateId,
                CouponTemplateName = extraModel.ThridGroupCouponExtraInfo.CouponInfo.ThirdCouponItemName,
                CouponType = extraModel.ThridGroupCouponExtraInfo.CouponInfo.ThirdCouponType,
                CreatedName = posConsumptionPayInfo.CreatedName,
                CurrentUseNum = posConsumptionPayInfo.CouponCounts,
                ExtraInfo = string.Empty,
                IsManual = 1,
                ItemBatchId = string.Empty,
                ShopCode = entity.ShopCode,
                ShopName = entity.ShopName,
                OrgId = entity.OrgId,
                ItemGroupUniFlag = string.Empty,
                ItemId = 0L,
                ItemName = string.Empty,
                ItemNum = 0,
                ItemPrice = 0,
                ItemPromoAmount = 0,
                ItemProperty = 0,
                MemberId = 0L,
                ModifiedOn = posConsumptionPayInfo.ModifiedOn,
                OrderId = entity.Id,
                SpecId = 0L,
                PromoCode = (int)promotionCode,
                PromoDimension = 99,
                PromoName = "团购券优惠",
                PromoType = 10,
                Reason = string.Empty,
                ReasonId = 0L,
                Remark = string.Empty,
                SortIndex = 0,
                SubItemPromoAmount = 0
            };
            // A plain synchronous insert; calling this twice for the same payment produces two
            // rows, each with its own snowflake id.
            db.Insertable(consumptionPromoInfo).ExecuteCommand();
        }
    }
}
