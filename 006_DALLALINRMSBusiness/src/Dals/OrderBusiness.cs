/*
 * Reads order, cart, booking, hang-order, takeout and consumption data for the POS, using SqlSugar
 * queries and raw SQL. The table-order path runs from FindTableOrderList through
 * GetShopCartCartIds into GetCartMetaAsync and GetShopCartContent. Along that path, a process-wide
 * static cache of cart contents, keyed by consumption ID, is checked against each cart's ID, time
 * stamp and content MD5, and ClearTableOrderShopCartContentCache prunes it at the end of every
 * lookup. Snack carts are fetched or created per device under a per-device SemaphoreSlim held in a
 * second static dictionary. The other methods are counts, sums and paged searches, many built as
 * SQL strings.
 */
using Flurl.Http;
using MySqlConnector;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Business.Services;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using SqlSugar;
using System.Collections.Concurrent;
using System.Data;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Dals
{
    /// <summary>
    /// 订单相关业务
    /// </summary>
    public class OrderBusiness : BaseBusiness
    {
        /// <summary>
        /// 台位订单缓存
        /// </summary>
        private static readonly ConcurrentDictionary<long, TableOrderShopCartContentCacheItem> TableOrderShopCartContentCache = new ConcurrentDictionary<long, TableOrderShopCartContentCacheItem>();

        /// <summary>
        /// 快餐购物车设备级锁缓存
        /// </summary>
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> SnackShopCartDeviceLocks = new ConcurrentDictionary<string, SemaphoreSlim>();

        /// <summary>
        /// 台位订单缓存
        /// </summary>
        private class TableOrderShopCartContentCacheItem
        {
            /// <summary>
            /// Together with TimeStamp and CartHashCode, this forms the key that decides reuse: an
            /// entry is served only when all three equal the values just read from the database.
            /// </summary>
            public long CartId { get; set; }
            public long ConsumptionId { get; set; }
            public DateTime TimeStamp { get; set; }
            /// <summary>
            /// MD5 text computed by MySQL over the cart content, with a NULL content hashed as an
            /// empty string.
            /// </summary>
            public string? CartHashCode { get; set; }
            public string? CartContent { get; set; }
            /// <summary>
            /// Set when the entry is written or hit; entries not touched for more than 30 minutes
            /// are removed by ClearTableOrderShopCartContentCache.
            /// </summary>
            public DateTime BaseTime { get; set; }
        }

        /// <summary>
        /// 购物车时间戳和哈希值（仅GROUP BY查询）
        /// </summary>
        private class CartMetaDto
        {
            /// <summary>
            /// Filled by hand from a DataTable in GetCartMetaAsync; an ID that cannot be converted
            /// becomes 0.
            /// </summary>
            public long Id { get; set; }
            public long ConsumptionId { get; set; }
            public DateTime TimeStamp { get; set; }
            public string? ContentHash { get; set; }
        }

        /// <summary>
        /// 台位订单内部DTO
        /// </summary>
        private class TableOrderInternalDto
        {
            public long TableId { get; set; }
            public long OrderId { get; set; }
            public string? CartContent { get; set; }

        }

        public OrderBusiness()
        {

        }

        public OrderBusiness(SqlSugarClient db)
        {
            // Hands the caller's SqlSugar client to BaseBusiness through SetDbClient.
            SetDbClient(db);
        }
        /// <summary>
        /// A tableId or orderId of 0 or less means no filter on that field. The result has one row
        /// per open order on an available table that has a cart, plus one placeholder row per free
        /// table that has no order. When containBookInfo is true, matching bookings are attached to
        /// every row.
        /// </summary>
        public async Task<List<TableOrderVModel>> FindTableOrderList(long tableId, long orderId, bool containBookInfo = true)
        {
            var db = GetDb();
            // Open table orders: available, not cleared and of the table-order property,
            // optionally narrowed by order ID and table ID.
            var orderQuery = await db.Queryable<PosOrderInfo>()
               .Where(t => t.StatusCode == (int)StatusCode.Available && t.IsClearTable == 0 && t.OrderProperty == (int)OrderProperty.OrderTable)
               .WhereIF(orderId > (long)0, t => t.Id == orderId)
               .WhereIF(tableId > 0, t => t.TableId == tableId)
               .Select(t => new { ConsumptionId = t.ConsumptionId, TableId = t.TableId, OrderId = t.Id }).ToListAsync();
            // Orders are kept only if their table exists in DataCache, whatever its status; the
            // later loop further limits output to tables whose StatusCode is Available.
            var tableIds = DataCache.Instance.Tables.Select(x => x.DiningTableId).ToHashSet();
            orderQuery = orderQuery.Where(x => tableIds.Contains(x.TableId)).ToList();
            var consumptionIds = orderQuery.Select(x => x.ConsumptionId).Distinct().ToList();
            var result = new List<TableOrderVModel>();
            if (!consumptionIds.IsNullOrEmpty())
            {
                // Only an unfiltered call counts as a full query, and only that lets the cache
                // prune drop entries for consumptions that are no longer open.
                var isFullTableOrderQuery = tableId <= 0 && orderId <= 0;
                var shopCarts = await GetShopCartCartIds(db, consumptionIds, isFullTableOrderQuery);
                var shopCartConsumptionIds = shopCarts.Select(x => x.ConsumptionId).ToList();
                // Consumptions that have an open order but no order_type 1 cart row.
                var missShopCartConsumptionIds = consumptionIds.Where(x => !shopCartConsumptionIds.Contains(x)).Distinct().ToList();
                if (missShopCartConsumptionIds.Any())
                {
                    LogUtil.Info("准备修复购物车数据");
                    foreach (var id in missShopCartConsumptionIds)
                    {
                        // Each missing cart is rebuilt by its own call, and an exception is
                        // swallowed so the remaining IDs are still tried. IDs that still have no
                        // cart after the second lookup produce no order row.
                        try
                        {
                            //自动修复方法，会自动创建购物车
                            await ConsumptionService.CreateConsumptionServiceByConsumptionId(id);
                        }
                        catch
                        {
                            //一个单号修复失败继续修复下一个
                        }
                    }
                    LogUtil.Info("修复购物车数据完成，ID:" + string.Join(",", missShopCartConsumptionIds));

                    //修复完成后重新查询一次购物车
                    shopCarts = await GetShopCartCartIds(db, consumptionIds, isFullTableOrderQuery);
                }
                // If several carts belong to one consumption, the first one returned is used.
                var shopCartDict = shopCarts
                    .GroupBy(x => x.ConsumptionId)
                    .ToDictionary(x => x.Key, x => x.FirstOrDefault());
                foreach (var orderItem in orderQuery)
                {
                    // Orders with no cart are left out of the result instead of being returned
                    // without content.
                    if (shopCartDict.TryGetValue(orderItem.ConsumptionId, out var shopCart))
                    {
                        result.Add(new TableOrderVModel { CartId = shopCart!.Id, ConsumptionId = shopCart.ConsumptionId, TableId = orderItem.TableId, OrderId = orderItem.OrderId, CartContent = shopCart.Content });
                    }
                }
            }
            // Groups the order rows by table, so one table can yield several rows.
            var tableOrderDict = result.GroupBy(x => x.TableId).ToDictionary(x => x.Key, x => x.ToList());
            var tables = DataCache.Instance.Tables.Where(t => t.StatusCode == (int)StatusCode.Available);
            var tableList = new List<TableOrderVModel>();
            foreach (var table in tables)
            {
                // With a table filter, every other cached table is skipped, including free ones.
                if (tableId > 0 && table.DiningTableId != tableId) continue;
                if (tableOrderDict.TryGetValue(table.DiningTableId, out var tableOrders))
                {
                    foreach (var order in tableOrders)
                    {
                        // The order filter is applied again here, so with orderId set, tables
                        // holding other orders add nothing.
                        if (orderId > 0 && orderId != order.OrderId) continue;
                        order.FloorId = table.FloorId;
                        order.TableName = table.TableName;
                        order.TablePeopleNum = table.TablePeopleNum;
                        // SignFlag is the MD5 of the two IDs written side by side; for example,
                        // table 12 with order 345 hashes the text "12345". Free-table rows use the
                        // plain table ID instead.
                        order.SignFlag = $"{order.TableId}{order.OrderId}".ConvertToMD5();
                        tableList.Add(order);
                    }
                }
                else if (table.TableStatus == (int)TableStatus.Free)
                {
                    // Placeholder for a free table with no open order. A table whose status is not
                    // Free and that has no matching order gets no row at all.
                    tableList.Add(new TableOrderVModel { TableName = table.TableName, FloorId = table.FloorId, TablePeopleNum = table.TablePeopleNum, CartContent = string.Empty, CartId = 0, ConsumptionId = 0, OrderId = 0, SignFlag = $"{table.DiningTableId}", TableId = table.DiningTableId });
                }
            }
            //分批并发加载，以提高台位较多时的查询效率
            var tasks = new List<Task>();
            foreach (var order in tableList)
            {
                // Rows reported empty by IsEmpty get no promo activity.
                if (order.IsEmpty)
                {
                    continue;
                }
                // 启动任务（异步但不立即等待）
                tasks.Add(Task.Factory.StartNew(state => ConsumptionService.SetPromoActivity((state as TableOrderVModel)!.OrderLogic), order));

                // 达到最大并发数时等待当前批次完成
                if (tasks.Count >= Environment.ProcessorCount * 2)
                {
                    // Batches are capped at twice the processor count; with 8 processors, the loop
                    // waits after every 16 started tasks. StartNew receives the row as state, so
                    // each task reads its own row.
                    await Task.WhenAll(tasks);
                    tasks.Clear(); // 清空当前批次
                }
            }
            // 处理剩余任务
            if (!tasks.IsNullOrEmpty())
            {
                // Waits for the last, partial batch.
                await Task.WhenAll(tasks);
            }
       
            if (containBookInfo)
            {
                // Bookings are loaded for one day either side of now, and the display window below
                // narrows them per table.
                var now = RMSDateTime.Now;
                var beginDate = now.AddDays(-1);
                var endDate = now.AddDays(1);
                // Only reserved, available bookings that are tied to specific tables.
                var bookings = await db.Queryable<PosBookingOrderInfo>()
                    .Where(t => t.BookingTime >= beginDate && t.BookingTime <= endDate &&
                                 t.Status == (int)BookingStatus.Reserved && t.StatusCode == (int)StatusCode.Available && t.IsAppointTable == (int)ReservationTableType.Yes)
                    .Select(t => new { t.AccountManagerId, t.BookingTime, t.AccountManagerName, t.ActualArriveTime, t.BookingTableConfig, t.BookingTimeType, t.BusinessTimespanId, t.BusinessTimespanName, t.CustomerGender, t.CustomerName, t.CustomerPhone, t.DinerCount, t.ExpectedArriveTime, t.Id, t.OrderDishType, t.CreatedByName })
                    .ToListAsync();
                if (!bookings.IsNullOrEmpty())
                {
                    // Both values are minutes: how long before the booking a label appears, and
                    // how long after the time it stays.
                    var beginShowMinutes = DataCache.Instance.OnlineConfig.ReservationLabelDisplayTimeBeforeBooking;
                    var expireTimeAfterMinutes = DataCache.Instance.OnlineConfig.ReservationExpireTimeAfterTimeout;
                    foreach (var table in tableList)
                    {
                        // Every row, including free-table placeholders, has BookOrders replaced by
                        // the matching bookings, or by an empty list when none match.
                        table.BookOrders = bookings.Where(x =>
                        {
                            // The table ID is matched as text inside BookingTableConfig.
                            if (x.BookingTableConfig.Contains(table.TableId.ToStr()))
                            {
                                if (x.BookingTimeType == (int)ReservationTimeType.SpecifyTime)
                                {
                                    // For a specified-time booking at 18:00, with 30 minutes
                                    // before and 15 after, the booking shows from 17:30 to 18:15.
                                    if (now >= x.BookingTime.AddMinutes(-beginShowMinutes) && now <= x.BookingTime.AddMinutes(expireTimeAfterMinutes))
                                    {
                                        return true;
                                    }
                                }
                                else
                                {
                                    // For other time types, the window starts the same way but
                                    // ends a set time after ExpectedArriveTime rather than
                                    // BookingTime.
                                    if (now >= x.BookingTime.AddMinutes(-beginShowMinutes) && now <= x.ExpectedArriveTime.AddMinutes(expireTimeAfterMinutes))
                                    {
                                        return true;
                                    }
                                }
                            }
                            return false;
                        }).Select(t => new BookOrderVModel { BookingTime = t.BookingTime, ManagerName = t.AccountManagerName, ActualArriveTime = t.ActualArriveTime, CustomerGender = t.CustomerGender, CustomerName = t.CustomerName, CustomerPhone = t.CustomerPhone, DinerCount = t.DinerCount, ExpectedArriveTime = t.ExpectedArriveTime, Id = t.Id, OrderDishType = t.OrderDishType, CreatedByName = t.CreatedByName }).ToList();
                    }
                }
            }
            return tableList;
        }

        /// <summary>
        /// 查询所有台位的订单购物车信息
        /// </summary>
        /// <param name="containBookInfo"></param>
        /// <returns></returns>
        public async Task<List<TableOrderVModel>> FindTableOrderList(bool containBookInfo = true)
        {
            // Unfiltered form: both IDs are 0, so it runs as a full query and prunes the cache.
            return await FindTableOrderList(0, 0, containBookInfo);
        }

        /// <summary>
        /// 查找购物车模型
        /// </summary>
        /// <param name="db"></param>
        /// <param name="consumptionIds"></param>
        /// <param name="isFullTableOrderQuery"></param>
        /// <returns></returns>
        private async Task<List<PosShopCartInfo>> GetShopCartCartIds(SqlSugarClient db, List<long> consumptionIds,bool isFullTableOrderQuery)
        {
            // Empty input returns at once, without touching the database or pruning the cache.
            if (consumptionIds.IsNullOrEmpty()) return new List<PosShopCartInfo>();
            var inputConsumptionIds = consumptionIds.Distinct().ToList();

            //第一层：查询ID与时间戳
            var metaList = await GetCartMetaAsync(db, inputConsumptionIds);
            var cachedItems = new List<PosShopCartInfo>();

            //第二层：缓存命中，内存获取
            var needQueryIds = new List<long>();
            foreach (var meta in metaList)
            {
                // A hit needs the same cart ID, time stamp and content hash. A hit refreshes
                // BaseTime, which keeps the entry from expiring.
                if (TableOrderShopCartContentCache.TryGetValue(meta.ConsumptionId, out var cacheItem) && cacheItem.CartId == meta.Id && cacheItem.TimeStamp == meta.TimeStamp && cacheItem.CartHashCode == meta.ContentHash)
                {
                    cacheItem.BaseTime = DateTime.Now;
                    // Rows served from the cache carry only Id, ConsumptionId and Content; every
                    // other field is left at its default.
                    cachedItems.Add(new PosShopCartInfo { Id = meta.Id, ConsumptionId = meta.ConsumptionId, Content = cacheItem.CartContent });
                }
                else
                {
                    // Misses are collected by cart ID, not consumption ID, because the content
                    // query filters on cart ID.
                    needQueryIds.Add(meta.Id);
                }
            }

            //第三层：缓存未命中，查DB
            if (!needQueryIds.IsNullOrEmpty())
            {
                // Loads full cart rows only for the misses.
                var dbItems = await GetShopCartContent(db, needQueryIds);
                foreach (var shopCart in dbItems)
                {
                    // The time stamp and hash stored in the cache come from the first query. If
                    // the cart changed between the two queries, the next call sees a mismatch and
                    // reloads it.
                    var meta = metaList.FirstOrDefault(x => x.Id == shopCart.Id);
                    if (meta != null)
                    {
                        // The indexer overwrites any stale entry for the same consumption.
                        TableOrderShopCartContentCache[shopCart.ConsumptionId] = new TableOrderShopCartContentCacheItem
                        {
                            CartId = shopCart.Id,
                            TimeStamp = meta.TimeStamp,
                            CartContent = shopCart.Content,
                            CartHashCode = meta.ContentHash,
                            ConsumptionId = shopCart.ConsumptionId,
                            BaseTime = DateTime.Now
                        };
                        // Fetched rows keep their terminal, device, hang, lock and status fields,
                        // but CreatedOn is set to the current time.
                        cachedItems.Add(new PosShopCartInfo { Id = shopCart.Id, ConsumptionId = shopCart.ConsumptionId, Content = shopCart.Content, TerminalId = shopCart.TerminalId, CreatedOn = DateTime.Now, DeviceSn = shopCart.DeviceSn, IsHang = shopCart.IsHang, LockStatus = shopCart.LockStatus, OrderType = shopCart.OrderType, StatusCode = shopCart.StatusCode });
                    }
                }
            }

            //清理缓存
            ClearTableOrderShopCartContentCache(inputConsumptionIds, isFullTableOrderQuery);

            // Cache hits come first, then fetched rows, so the order does not follow the input
            // list.
            return cachedItems;
        }

        /// <summary>
        /// 查询购物车ID、时间戳与内容哈希
        /// </summary>
        /// <param name="db"></param>
        /// <param name="consumptionIds"></param>
        /// <returns></returns>
        private static async Task<List<CartMetaDto>> GetCartMetaAsync(SqlSugarClient db, List<long> consumptionIds)
        {
            // The IDs are joined into a comma list for the IN clause; callers return early on an
            // empty list, so the clause is never empty.
            var ids = string.Join(",", consumptionIds);
            // The hash is computed by MySQL, so the content stays on the server. Only carts with
            // order_type 1 are read.
            var sql = @"SELECT
  id AS Id,
  consumption_id AS ConsumptionId,
  time_stamp AS TimeStamp,
  MD5(IFNULL(content, '')) AS ContentHash
FROM pos_shop_cart
WHERE order_type = 1 AND consumption_id IN (" + ids + ")";
            var dt = await db.Ado.GetDataTableAsync(sql);
            var metaList = new List<CartMetaDto>();
            foreach (DataRow row in dt.Rows)
            {
                // Each DataRow is converted field by field with fallbacks, because the query is
                // not mapped to an entity.
                metaList.Add(new CartMetaDto
                {
                    Id = TryConvertUtil.ToInt64(row["Id"], 0L),
                    ConsumptionId = TryConvertUtil.ToInt64(row["ConsumptionId"], 0L),
                    TimeStamp = TryConvertUtil.ToDateTime(row["TimeStamp"]),
                    ContentHash = row["ContentHash"]?.ToString()
                });
            }
            return metaList;
        }

        /// <summary>
        /// 根据购物车ID查询购物车内容
        /// </summary>
        /// <param name="db"></param>
        /// <param name="cartIds"></param>
        /// <returns></returns>
        private static Task<List<PosShopCartInfo>> GetShopCartContent(SqlSugarClient db, List<long> cartIds)
        {
            // The Contains call becomes an IN clause over the cart IDs.
            return db.Queryable<PosShopCartInfo>().Where(t => cartIds.Contains(t.Id)).ToListAsync();
        }


        /// <summary>
        /// 清理台位订单购物车缓存
        /// </summary>
        /// <param name="consumptionIds"></param>
        /// <param name="isFullTableOrderQuery"></param>
        private static void ClearTableOrderShopCartContentCache(List<long> consumptionIds, bool isFullTableOrderQuery)
        {
            var now = DateTime.Now;
            var consumptionIdSet = consumptionIds.ToHashSet();
            // 全量释放过期的台位订单缓存
            foreach (var item in TableOrderShopCartContentCache)
            {
                // An entry is removed when it has not been touched for more than 30 minutes, for
                // example if it was last used 31 minutes ago. On a full query, it is also removed
                // when its consumption is not among the IDs just queried.
                if ((now.Subtract(item.Value.BaseTime).TotalMinutes > 30) || (isFullTableOrderQuery && !consumptionIdSet.Contains(item.Key)))
                {
                    // Removing entries while enumerating is allowed for ConcurrentDictionary, so
                    // the loop needs no snapshot.
                    TableOrderShopCartContentCache.TryRemove(item.Key, out TableOrderShopCartContentCacheItem cartCache);
                }
            }
        }


        /// <summary>
        /// 获取待结账订单数量
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetNotSettleOrderNum()
        {
            // Counts unsettled table and fast-food consumptions that were modified within the last
            // 30 days.
            return await CountAsync<PosConsumptionInfo>(t => t.StatusCode == (int)StatusCode.Available && t.ModifiedOn > DateTime.Now.AddDays(-30) && t.ConsumptionStatus < (int)ConsumptionStatus.Settled && (t.OrderProperty == (int)OrderProperty.OrderTable || t.OrderProperty == (int)OrderProperty.FastFood));
        }

        /// <summary>
        /// 获取已结账订单数量
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetSettleOrderNumByDate(DateTime beginTime, DateTime endTime)
        {
            // Both bill-date bounds are inclusive.
            return await CountAsync<PosConsumptionInfo>(t => t.StatusCode == (int)StatusCode.Available && t.BillDate >= beginTime && t.BillDate <= endTime && t.ConsumptionStatus == (int)ConsumptionStatus.Settled);
        }

        /// <summary>
        /// 获取指定营业日或日期范围内已结单/未结单的订单数量
        /// </summary>
        public async Task<(int settleOrderNum, int returnedOrderNum)> GetSettleOrderByDate(bool byBusinessDate, DateTimeRange dateTimeRange)
        {
            // With byBusinessDate, only the date of BeginTime is used. Otherwise both counts use
            // the half-open range from BeginTime up to EndTime.
            var db = GetDb();
            //结单数量
            int settleOrderNum = await db.Queryable<PosOrderInfo>()
                .Where(x => x.StatusCode == (int)StatusCode.Available && (x.OrderStatus == (int)OrderStatus.Settled || x.OrderStatus == (int)OrderStatus.MinusSettled))
                .WhereIF(byBusinessDate, x => x.BusinessDate == dateTimeRange.BeginTime.Date)
                .WhereIF(!byBusinessDate, x => x.CreatedOn >= dateTimeRange.BeginTime && x.CreatedOn < dateTimeRange.EndTime)
                .CountAsync();
            //挂单数量
            int hungOrderNum = await db.Queryable<PosOrderInfo>()
                .Where(x => x.StatusCode == (int)StatusCode.Available && x.OrderStatus < (int)OrderStatus.Settled)
                .WhereIF(byBusinessDate, x => x.BusinessDate == dateTimeRange.BeginTime.Date)
                .WhereIF(!byBusinessDate, x => x.CreatedOn >= dateTimeRange.BeginTime && x.CreatedOn < dateTimeRange.EndTime)
                .CountAsync();
            // The second value counts available orders whose status is below Settled.
            return (settleOrderNum, hungOrderNum);

        }

        /// <summary>
        /// 获取首笔消费信息
        /// </summary>
        /// <returns></returns>
        public async Task<PosConsumptionInfo> FirstConsumptionInfo()
        {
            // Returns the first available consumption that was not canceled, in whatever order the
            // base helper uses.
            return await QueryFirstOrDefaultAsync<PosConsumptionInfo>(t => t.StatusCode == (int)StatusCode.Available && t.ConsumptionStatus != (int)ConsumptionStatus.OrderCanceled);
        }

        /// <summary>
        /// 获取员工本月已用额度
        /// </summary>
        /// <returns></returns>
        public decimal GetMonthUsedMoney(long staffId, RolePermissionLimitType roleType)
        {
            // The month is taken from the current business date, not the clock.
            var now = DataCache.Instance.CurrentBusinessDate;
            var begin = new DateTime(now.Year, now.Month, 1);
            // end is the last day of that month, reached by going to the first of the next month
            // and stepping back one day.
            var end = begin.AddMonths(1).AddDays(-1);
            // The date column is compared with yyyyMMdd numbers, so both bounds are inclusive over
            // the whole month.
            var sql = $"SELECT SUM(amount) FROM pos_staff_authorizer_amount_map WHERE  `date`>= {begin:yyyyMMdd} AND `date`<={end:yyyyMMdd} AND staff_id={staffId} AND premission_type={(int)roleType} AND status_code=1";
            return AdoGetScalar(sql).ToDecimal();
        }

        /// <summary>
        /// 获取员工本日已用额度
        /// </summary>
        /// <returns></returns>
        public decimal GetTodayUsedMoney(long staffId, RolePermissionLimitType roleType)
        {
            var now = DataCache.Instance.CurrentBusinessDate;
            // Same sum as GetMonthUsedMoney, but limited to the current business date.
            var sql = $"SELECT SUM(amount) FROM pos_staff_authorizer_amount_map WHERE  `date` = {now:yyyyMMdd} AND staff_id={staffId} AND premission_type={(int)roleType} AND status_code=1";
            return AdoGetScalar(sql).ToDecimal();
        }

        /// <summary>
        /// 根据订单关联ID获取菜品明细
        /// </summary>
        /// <param name="consumptionIds"></param>
        /// <returns></returns>
        public async Task<List<PosOrderDishInfo>> GetOrderItemsByConsumptionId(List<long> consumptionIds)
        {
            // Empty or null input returns an empty list without querying.
            if (consumptionIds.IsNullOrEmpty()) return new List<PosOrderDishInfo>();
            return await QueryAsync<PosOrderDishInfo>(t => consumptionIds.Contains(t.ConsumptionId) && t.StatusCode == (int)StatusCode.Available);
        }

        /// <summary>
        /// 根据orderId查询订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public Task<PosOrderInfo> GetOrderByOrderId(long orderId)
        {
            return QueryFirstOrDefaultAsync<PosOrderInfo>(t => t.Id == orderId && t.StatusCode == (int)StatusCode.Available);
        }

        #region 快餐相关

        /// <summary>
        /// 获取购物车设备级锁
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        private static SemaphoreSlim GetSnackShopCartDeviceLock(string deviceId)
        {
            // GetOrAdd creates one single-slot semaphore per device ID on first use and returns
            // the same one afterwards; nothing shown here removes it.
            return SnackShopCartDeviceLocks.GetOrAdd(deviceId, _ => new SemaphoreSlim(1, 1));
        }

        /// <summary>
        /// 根据订单设备查询购物车信息
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="terminalId"></param>
        /// <param name="emptyAutoCreate"></param>
        /// <returns></returns>
        public async Task<PosShopCartInfo?> GetSnackShopCartByDeviceId(string deviceId, long terminalId, bool emptyAutoCreate = true)
        {
            // Holding the device lock across both the lookup and the insert keeps two concurrent
            // calls for one device from creating two carts.
            var deviceLock = GetSnackShopCartDeviceLock(deviceId);

            await deviceLock.WaitAsync();
            try
            {
                // The device's active snack cart is the one that is not hung.
                var shopCart = await QueryFirstOrDefaultAsync<PosShopCartInfo>(t => t.DeviceSn == deviceId && t.IsHang == 0 && t.OrderType == (int)OrderTypeShortcut.SnackOrder);
                if (shopCart == null && emptyAutoCreate)
                {
                    // A new cart starts with no consumption (ID 0) and empty content, and gets a
                    // snowflake ID.
                    shopCart = new PosShopCartInfo
                    {
                        Id = SnowFlakeUtil.GetId(),
                        ConsumptionId = 0,
                        Content = string.Empty,
                        CreatedOn = DateTime.Now,
                        DeviceSn = deviceId,
                        IsHang = 0,
                        StatusCode = (int)StatusCode.Available,
                        OrderType = (int)OrderTypeShortcut.SnackOrder,
                        TerminalId = terminalId
                    };
                    await CreateAsync(shopCart);
                }
                // Returns null when no cart exists and emptyAutoCreate is false.
                return shopCart;
            }
            finally
            {
                // Release is in finally, so a failed query or insert does not leave the device
                // locked.
                deviceLock.Release();
            }
        }

        /// <summary>
        /// 获取挂单数量
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetSnackHangOrderCount()
        {
            // Counts available hang orders with hang_type 2.
            return (await AdoGetScalarAsync($"SELECT COUNT(id) FROM pos_hang_order WHERE hang_type = 2 AND status_code=1")).ToInt();
        }

        /// <summary>
        /// 获取快餐挂单列表
        /// </summary>
        /// <returns></returns>
        public List<PosHangOrderInfo> GetSnackHangOrders()
        {
            // All available snack hang orders, with no date limit.
            return Query<PosHangOrderInfo>(t => t.StatusCode == (int)StatusCode.Available && t.HangType == (int)HangOrderType.SnackOrder);
        }

        /// <summary>
        /// 查找快餐挂单信息
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public PosHangOrderInfo? GetSnackHangOrder(long consumptionId)
        {
            // Returns null when the consumption has no available snack hang order.
            return QueryFirstOrDefault<PosHangOrderInfo>(t => t.StatusCode == (int)StatusCode.Available && t.HangType == (int)HangOrderType.SnackOrder && t.ConsumptionId == consumptionId);
        }
        #endregion

        /// <summary>
        /// 获取最大排序编号
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public async Task<int> GetMaxOrderDishSortIndex(long orderId)
        {
            // Highest sort_index among the order's available dishes; ToInt is called with 1 as its
            // argument.
            return (await AdoGetScalarAsync($"SELECT MAX(sort_index) FROM pos_order_dish WHERE order_id={orderId} AND status_code=1")).ToInt(1);
        }

        public Task<List<PosOrderDishInfo>> GetDishesByConsumptionId(long consumptionId)
        {
            // All available dishes of one consumption, across all of its orders.
            return QueryAsync<PosOrderDishInfo>(t => t.ConsumptionId == consumptionId && t.StatusCode == (int)StatusCode.Available);
        }

        #region 外卖相关

        /// <summary>
        /// Lists takeout and online orders created within the last three days whose data type lies
        /// in the DineOrTakeOut to TakeOutBySystem range. A status of 1, 2 or 3 filters the list,
        /// and any other value returns all of them.
        /// </summary>
        public async Task<(List<PosWctOrderInfo>, int)> GetWctOrders(int status)
        {
            var sql = $@"SELECT    `id`,
  `wct_order_id`,
  `local_order_id`,
  `consumption_id`,
  `consumption_serial_number`,
  `wct_order_serial`,
  `order_amount`,
  `member_name`,
  `member_mobile`,
  `business_date`,
  `table_name`,
  `order_property`,
  `data_type`,
  `status`,
  `err_msg`,
  `order_time`,
  `is_new_order`,
  `handle_time`,
  `handle_staff_id`,
  `handle_staff_name`  FROM `pos_wct_order` 
   WHERE status_code=1 
   AND data_type>={(int)WctDataType.DineOrTakeOut} AND data_type<={(int)WctDataType.TakeOutBySystem} AND created_on>'{DateTime.Now.AddDays(-3).ToDateTimeString()}'
";
            // Every branch sorts newest first; the branches differ only in the status filter.
            if (status == 1)
            {
                sql += $" AND status=1";//待受理
                sql += " ORDER BY created_on DESC";
            }
            else if (status == 2)
            {
                sql += $" AND status=2";//已受理
                sql += " ORDER BY created_on DESC";
            }
            else if (status == 3)
            {
                sql += $" AND status=3";//拒单
                sql += " ORDER BY created_on DESC";
            }
            else
            {
                sql += " ORDER BY created_on DESC";
            }

            var orders = await AdoSqlQueryAsync<PosWctOrderInfo>(sql);
            // The second value always counts status 1 (pending) orders in the same window,
            // whatever status was asked for.
            var newOrderCount = (await AdoGetScalarAsync($@"SELECT COUNT(*) FROM `pos_wct_order` 
   WHERE status_code=1 
   AND data_type>={(int)WctDataType.DineOrTakeOut} AND data_type<={(int)WctDataType.TakeOutBySystem} AND created_on>'{DateTime.Now.AddDays(-3).ToDateTimeString()}'  AND status=1
")).ToInt();
            return (orders, newOrderCount);
        }

        public Task<PosWctOrderInfo> GetWctOrderDetail(long id)
        {
            // Fetches one row by primary key.
            return GetByIdAsync<PosWctOrderInfo>(id);
        }
        #endregion

        /// <summary>
        /// 查询明细记录
        /// </summary>
        /// <returns></returns>
        public async Task<(List<PosConsumptionInfo>, int)> QueryOrders(ShopOrderFilterViewModel filterParam, string keyword, int keywordDimension, int orderStatus, int currentPage, int pageSize)
        {
            // A null filter defaults to the whole current business date; its QueryDateType keeps
            // the view model's default.
            if (filterParam == null)
            {
                filterParam = new ShopOrderFilterViewModel();
                filterParam.BeginDate = TryConvertUtil.ToDateTime(DataCache.Instance.CurrentBusinessDate.ToDateMinString());
                filterParam.EndDate = TryConvertUtil.ToDateTime(DataCache.Instance.CurrentBusinessDate.ToDateMaxString());
            }

            // The "1=1" seed lets every later clause start with AND.
            var sqlContent = new StringBuilder(" 1=1 ");
            // Types 1, 2 and 3 filter on created, bill and business dates; any other value adds no
            // date limit.
            switch (filterParam.QueryDateType)
            {
                case 1:
                    sqlContent.Append($" AND c.created_on>='{filterParam.BeginDate.ToDateTimeString()}' AND c.created_on<='{filterParam.EndDate.ToDateTimeString()}'");//日期是配置中查询的
                    break;
                case 2:
                    sqlContent.Append($" AND c.bill_date>='{filterParam.BeginDate.ToDateTimeString()}' AND c.bill_date<='{filterParam.EndDate.ToDateTimeString()}'");//订账时间
                    break;
                case 3:
                    sqlContent.Append($" AND c.business_date>='{filterParam.BeginDate.ToDateString()}' AND c.business_date<='{filterParam.EndDate.ToDateString()}'");//营业日期
                    break;
            }

            // Properties 1 and 4 always qualify; property 3 qualifies only with a consumption
            // status of 98 or more.
            sqlContent.Append(" AND (c.order_property = 1 OR c.order_property = 4 OR (c.order_property=3 AND c.consumption_status>=98)) ");

            if (!filterParam.OrderTypeList.IsNullOrEmpty())
            {
                // The order type list narrows within the base condition above; it cannot add
                // property 3 rows that are below status 98.
                sqlContent.Append($" AND c.order_property IN({String.Join(",", filterParam.OrderTypeList)}) ");
            }

            // An orderStatus of 0 or less means all statuses. Unsettled covers every status below
            // Settled, and any other value must match exactly.
            if (orderStatus > 0)//查询全部
            {
                if (orderStatus == (int)OrderHangStatus.Unsettled)
                {
                    sqlContent.Append($" AND c.consumption_status<{(int)ConsumptionStatus.Settled}");
                }
                else
                {
                    sqlContent.Append($" AND c.consumption_status = {orderStatus}");
                }
            }
            if (!filterParam.InvoiceTypeList.IsNullOrEmpty())
            {
                // If Unbilled is selected, only unbilled consumptions match and the other invoice
                // types are ignored.
                if (filterParam.InvoiceTypeList.Contains((int)InvoiceQueryType.Unbilled))
                {
                    sqlContent.Append($" AND c.invoice_status ={(int)InvoiceStatus.Unbilled} ");
                }
                else
                {
                    sqlContent.Append($" AND c.invoice_status ={(int)InvoiceStatus.BilledOut} AND c.invoice_type IN({String.Join(",", filterParam.InvoiceTypeList)}) ");
                }
            }
            if (filterParam.OrderSourceList?.Count > 0)
            {
                sqlContent.Append($" AND c.order_source  IN({String.Join(",", filterParam.OrderSourceList)}) ");
            }
            // A deposit type of 1 means a deposit was paid, 2 means none was, and any other value
            // means no filter.
            if (filterParam.IsDepositType == 1)
            {
                sqlContent.Append($" AND c.prepare_amount > 0 ");
            }
            else if (filterParam.IsDepositType == 2)
            {
                sqlContent.Append($" AND c.prepare_amount = 0 ");
            }
            if (keyword == null)
            {
                keyword = string.Empty;
            }
            keyword = keyword.Trim();
            if (!String.IsNullOrWhiteSpace(keyword))
            {
                // The keyword is escaped for MySQL before it is put inside the LIKE patterns.
                keyword = MySqlHelper.EscapeString(keyword);
                switch (keywordDimension)
                {
                    case (int)KeywordQueryType.Common:
                        sqlContent.Append($" AND (c.serial_number LIKE '%{keyword}%'\r\nOR c.table_names LIKE '%{keyword}%' \r\nOR c.table_card_nos LIKE '%{keyword}%'\r\nOR c.member_mobile LIKE '%{keyword}%' ) ");
                        break;
                    case (int)KeywordQueryType.SalesOrderNo:
                        sqlContent.Append($" AND (c.serial_number LIKE '%{keyword}%') ");
                        break;
                    case (int)KeywordQueryType.AccountTabletNumberTableCard:
                        sqlContent.Append($" AND (c.table_names LIKE '%{keyword}%' \r\nOR c.table_card_nos LIKE '%{keyword}%' ) ");
                        break;
                    case (int)KeywordQueryType.MemberMobile:
                        sqlContent.Append($" AND (c.member_mobile LIKE '%{keyword}%' ) ");
                        break;
                }
            }

            if (!filterParam.PaymentList.IsNullOrEmpty())
            {
                // A consumption matches if any available payment line uses one of the chosen
                // payment patterns.
                sqlContent.Append($" AND EXISTS (SELECT 1 FROM pos_consumption_pay p WHERE p.consumption_id = c.id AND p.status_code=1 AND p.payment_pattern_id IN ({string.Join(",", filterParam.PaymentList)})) ");
            }
            // Settled consumptions sort by bill date and the rest by last modification, all newest
            // first.
            var orderByField = $"(CASE WHEN c.consumption_status = {(int)ConsumptionStatus.Settled} THEN c.bill_date ELSE c.modified_on END)";

            // currentPage starts at 1; page 3 with a page size of 20 gives LIMIT 40,20.
            var sql = $"SELECT * FROM pos_consumption c WHERE c.status_code=1 AND {sqlContent.ToStr()} ORDER BY {orderByField} DESC LIMIT {(currentPage - 1) * pageSize},{pageSize}";
            // The total uses the same filter without paging, so it is the count across all pages.
            var countSql = $"SELECT COUNT(*) FROM pos_consumption c WHERE c.status_code=1 AND {sqlContent.ToStr()}";
            var list = await AdoSqlQueryAsync<PosConsumptionInfo>(sql);
            var totalNumber = await AdoGetScalarAsync(countSql);
            return (list, totalNumber.ToInt(0));
        }

        /// <summary>
        /// 根据ID查询订单
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public PosConsumptionInfo GetConsumptionById(long consumptionId)
        {
            // Looks up one consumption by primary key.
            return GetById<PosConsumptionInfo>(consumptionId);
        }

        /// <summary>
        /// 查询订单业务快照
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public Task<List<PosConsumptionBizSnapshotInfo>> GetConsumptionSnapshots(long consumptionId)
        {
            // All snapshots of the consumption, with no status filter.
            return QueryAsync<PosConsumptionBizSnapshotInfo>(t => t.ConsumptionId == consumptionId);
        }

        /// <summary>
        /// For each order under the whole bill, sums the dish count minus returns over available
        /// rows with price_type 2, then takes the largest sum. For example, orders totaling 3 and 5
        /// give 5, and a bill with no such rows gives 0.
        /// </summary>
        public decimal GetMaxSpecialNum(long wholeBillId)
        {
            var sql = $@"
SELECT
 IFNULL(MAX(specdish_num),0)
FROM
(
	SELECT 
	SUM(d.`dish_num` - d.`return_num`) AS specdish_num,d.`order_id`
	FROM pos_dining_order o
	INNER JOIN pos_order_dish  d ON o.`id` = d.`order_id`
	WHERE o.`whole_bill_id` = {wholeBillId} AND d.`price_type` = 2 AND d.`status_code`={(int)StatusCode.Available}
	GROUP BY d.`order_id`
) t1";
            return AdoGetScalar(sql).ToDecimal();
        }


    }
}
