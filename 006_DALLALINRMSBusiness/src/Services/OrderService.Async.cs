/*
 * Opens dining tables into orders and changes settled consumptions afterwards. CreateOrder is the
 * core opening path: it validates the request, inserts a consumption row and its first order, and
 * adds fees and cart items. It then calculates amounts, syncs the result and commits.
 * AddOrderBySingle uses CreateOrder for one table. AddOrderByBookOrder uses it for one booked
 * table, and uses ConsumptionService.GroupOrders when a booking covers several tables, then binds
 * any booking deposits. The write methods share one pattern: open a unit of work on the SqlSugar
 * client, write rows, save an operation log, trigger consumption sync, commit, and in some cases
 * send an upload notification after the commit.
 */
using System.Data;
using System.Diagnostics;
using Newtonsoft.Json;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Business.Services.Booking;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// Every member shown is static. Each method builds its own OrderBusiness and takes its
    /// SqlSugar client from GetDb(), so a caller that passes a client shares that connection with
    /// these methods.
    /// </summary>
    public class OrderService : BaseService
    {


        /// <summary>
        /// 预约点单开台.即使用预约单上的菜品开台
        /// </summary>
        /// <param name="addOrderDTO"></param>
        /// <param name="tableIds"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public static async Task<long> AddOrderByBookOrder(AddOrderVModel addOrderDTO, List<long> tableIds,
            BookOrderExtraVModel bookInfo,List<DepositOrderListViewModel> bookDeposits, SqlSugarClient db = null)
        {
            // Stays 0 until one of the branches opens an order. The deposit step at the end runs
            // only for a positive value.
            long consumptionId = 0;
            // One table goes straight through CreateOrder with the booking attached. Two or more
            // tables go through GroupOrders so that all tables share one consumption. An empty
            // tableIds list also lands in the grouped branch, where the integer division by Count
            // throws DivideByZeroException.
            if (tableIds.Count == 1)
            {
                // The booking's head count and time span replace whatever the caller put in
                // addOrderDTO. A booked time span id of 0 or less falls back to the cached current
                // span, and to 0 when no span is cached.
                addOrderDTO.PeopleNum = bookInfo.PeopleNum;
                addOrderDTO.BusinessTimespanId = bookInfo.BusinessTimespanId > 0
                    ? bookInfo.BusinessTimespanId
                    : (DataCache.Instance.GetCurrentBusinessTimespan()?.BusinessTimespanId ?? 0);
                addOrderDTO.TableId = tableIds.FirstOrDefault();
                // The span is looked up only for the log text; a missing span gives an empty name.
                var businessTimespan = DataCache.Instance.GetBusinessTimespanById(addOrderDTO.BusinessTimespanId);
                LogUtil.Info($"开台操作开始【餐台ID；{addOrderDTO.TableId}；人数：{addOrderDTO.PeopleNum}；市别：{businessTimespan?.DisplayName}】");
                // CreateOrder validates the request, inserts the consumption and the order inside
                // its own unit of work, and adds bookInfo.OrderItems to the cart. It sets the
                // order's ConsumptionId to the order's own Id, so the Id read here is also the
                // consumption id.
                var firstPosOrderInfo = await CreateOrder(addOrderDTO, bookInfo, db);
                consumptionId = firstPosOrderInfo.Id;
                var opCommon = new CommonBusiness(db);
                await SaveOrderOperationLog(db, new OrderOperationLogParam()
                {
                    LogLevel = Models.ViewModels.PosOperationLogLevel.Important,
                    OperationType = LogOperationType.CreateOrder,
                    ConsumptionId = firstPosOrderInfo.ConsumptionId,
                    ConsumptionSerialNumber = firstPosOrderInfo.ConsumptionSerialNumber,
                    OrderId = firstPosOrderInfo.Id,
                    OrderSerialNumber = firstPosOrderInfo.SerialNumber,
                    Content = string.Format("开台：{0},人数,{1},提成人:{2},市别:{3}",
                        firstPosOrderInfo.DisplayTableName,
                        firstPosOrderInfo.PeopleNum,
                        firstPosOrderInfo.WaiterName,
                        businessTimespan?.DisplayName ?? ""),
                });
                LogUtil.Info("开台操作结束");
                consumptionId = firstPosOrderInfo.Id;
            }
            else
            {
                //拆分人数，平均分配
                var peopleNum = bookInfo.PeopleNum / tableIds.Count;
                var orderBusiness = new OrderBusiness(db);
                // orderDb is the resolved client. Every call in this branch receives it so that
                // they all run inside the same unit of work.
                var orderDb = orderBusiness.GetDb();
                var bookBusinessTimespanId = bookInfo.BusinessTimespanId > 0
                    ? bookInfo.BusinessTimespanId
                    : (DataCache.Instance.GetCurrentBusinessTimespan()?.BusinessTimespanId ?? 0);

                // IsNoTran() is passed as the transaction flag, so a transaction is started here
                // only when the client is not already inside one.
                var unitOfWork = orderDb.CreateContext(orderDb.Ado.IsNoTran());
                try
                {
                    // 1、开台 + 拿到 consumptionId
                    var consumption = await ConsumptionService.GroupOrders(new GroupOrdersParamVModel()
                    {
                        MemberCard = addOrderDTO.MemberCard,
                        OperatorId = addOrderDTO.CreateBy,
                        OperatorName = DataCache.Instance.GetStaffDisplayNameById(addOrderDTO.CreateBy),
                        AuthId = addOrderDTO.AuthId,
                        AuthName = DataCache.Instance.GetStaffDisplayNameById(addOrderDTO.AuthId),
                        Tables = tableIds.Select(t => new GroupOrdersTableParamVModel
                        {
                            OrderId = 0, // 新建订单，用 0
                            TableId = t
                        }).ToList(),
                        BusinessTimespanId = bookBusinessTimespanId,
                        PeopleNum = peopleNum < 1 ? 1 : peopleNum,
                        OrderRemark = bookInfo.OrderRemark,
                    }, orderDb);


                    // A 0 result means grouping failed. Throwing here skips Commit, so nothing
                    // written in this unit of work is committed.
                    if (consumption == 0)
                        throw new MessageException("开台失败！");
                    consumptionId = consumption;

                    // 🔥 2、把预点购物车挂到合桌后的 consumption 上
                    var consumptionService =
                        await ConsumptionService.CreateConsumptionServiceFromShopCartByOrderId(consumption, orderDb)
                            .ConfigureAwait(false);
                    // Booked dishes are copied into the cart only when the booking has items;
                    // otherwise the cart step is skipped.
                    if (bookInfo is not null && !bookInfo.OrderItems.IsNullOrEmpty())
                    {            
                            // ① 构建 ShopCartItems（使用 service 的 Order 信息）
                            var items = new List<OrderItemData>();
            
                            // Each table's order receives a full copy of every booked dish. The
                            // dishes are repeated per table, not divided between the tables.
                            foreach (var order in consumptionService.OrderLogic.Orders)
                            {
                                // 深拷贝后生成新 ID
                                var cloned = bookInfo.OrderItems.DeepCloneByEmit();
                                // Maps each old item id to a new snowflake id. The whole map is
                                // built before any rewrite so that parent links can be resolved in
                                // the next pass. For example, items 11 and 12, where 12 has
                                // ParentItemId 11, become new ids A and B, and B's parent becomes
                                // A.
                                var idMap = new Dictionary<long, long>();
                                foreach (var item in cloned)
                                {
                                    var originalId = item.Id;
                                    idMap[originalId] = SnowFlakeUtil.GetId();
                                }

                                // 更新 ParentItemId 指向新 Id
                                foreach (var item in cloned)
                                {
                                    item.Id = idMap[item.Id];
                                    // A ParentItemId above zero must be the id of another item in
                                    // the same booked list; otherwise the dictionary indexer
                                    // throws KeyNotFoundException.
                                    if (item.ParentItemId > 0)
                                        item.ParentItemId = idMap[item.ParentItemId];
                                }

                                // 赋值新购物车字段
                                foreach (var item in cloned)
                                {
                                    // Ties each copy to its table's order, consumption, table and
                                    // business date, and marks it as a cart item rather than a
                                    // submitted dish.
                                    item.IsShopCart = true;
                                    item.OrderId = order.Order.Id;
                                    item.ConsumptionId = order.Order.ConsumptionId;
                                    item.TableName = order.Order.DisplayTableName;
                                    item.TableId = order.Order.TableId;
                                    item.ConsumptionSerialNumber = order.Order.SerialNumber;
                                    item.BusinessDate = order.Order.BusinessDate;

                                    // Null extras are turned into empty strings.
                                    item.ThirdDishExtra ??= string.Empty;
                                    item.BusinessExtra ??= string.Empty;
                                    item.OrderProperty = (int)order.Order.OrderProperty;
                                    // Flags the items as added through grouped opening.
                                    item.IsOrderByGroupOrder = true;

                                    items.Add(item);
                                }
                            }

                            // ③ 统一加入购物车（按 Order 分类）
                            await consumptionService.AddShopCartItems(items, orderDb);
                    }

                    // Saves the booking details on the consumption whether or not any dishes were
                    // copied.
                    await consumptionService.SaveBookOrderInfo(bookInfo, orderDb);

                    // Writes one CreateOrder log per table order. Every entry uses the booking's
                    // time span name, not a per-order value.
                    foreach (var current in consumptionService.OrderLogic.Orders)
                    {
                        await SaveOrderOperationLog(orderDb, new OrderOperationLogParam()
                        {
                            LogLevel = Models.ViewModels.PosOperationLogLevel.Important,
                            OperationType = LogOperationType.CreateOrder,
                            ConsumptionId = current.Order.ConsumptionId,
                            ConsumptionSerialNumber = current.Order.ConsumptionSerialNumber,
                            OrderId = current.Order.Id,
                            OrderSerialNumber = current.Order.SerialNumber,
                            Content = string.Format("开台：{0},人数,{1},服务员:{2},市别:{3}",
                                current.Order.DisplayTableName,
                                current.Order.PeopleNum,
                                current.Order.WaiterName,
                                DataCache.Instance.GetBusinessTimespanNameById(bookBusinessTimespanId)),
                        });
                    }

                    // Commits only after grouping, cart items, booking info and logs have all
                    // succeeded.
                    unitOfWork.Commit();
                }
                finally
                {
                    // Dispose runs on every path; when an exception was thrown, Commit was never
                    // reached.
                    unitOfWork.Dispose();
                }
            }
            
            // Deposits are handled after the opening unit of work has ended, using the db passed
            // in rather than orderDb. Both branches reach this step.
            if (!bookDeposits.IsNullOrEmpty() && consumptionId > 0)
            {
                // Reloads the consumption so that its Id and SerialNumber are available for
                // binding, whichever branch opened it.
                var consumptionService =
                    await ConsumptionService.CreateConsumptionServiceFromShopCartByOrderId(consumptionId, db)
                        .ConfigureAwait(false);
                foreach (var depositPayment in bookDeposits)
                {
                    // Each deposit has its own try. A failure is logged and the loop moves to the
                    // next deposit, and the consumption id is still returned.
                    try
                    {
                        // First marks the deposit order as bound to this consumption
                        // (IsBindConsumption 1), then records it on the consumption itself.
                        await new DepositService().DepositBindConsumption(new DepositBindConsumptionParamModel()
                        {
                            DepositOrderId = depositPayment.Id,
                            DepositSerial = depositPayment.SerialNumber,
                            ConsumptionId = consumptionService.OrderLogic.Consumption.Id,
                            ConsumptionSerialNumber = consumptionService.OrderLogic.Consumption.SerialNumber,
                            IsBindConsumption = 1
                        });
                        
                        // TotalAmount is set from RemainAmount, the same as RemainAmount, so only
                        // the deposit's unspent balance is carried onto the consumption.
                        await consumptionService.CreateConsumptionDeposit(new CreateConsumptionDepositParamVModel()
                        {
                            CustomerName = depositPayment.CustomerName,
                            CustomerPhone = depositPayment.CustomerPhone,
                            DepositOrderId = depositPayment.Id,
                            DepositType = depositPayment.Type,
                            OperatorId = addOrderDTO.CreateBy,
                            OperatorName = DataCache.Instance.GetStaffDisplayNameById(addOrderDTO.CreateBy),
                            PaymentName = depositPayment.PaymentPatternName,
                            RemainAmount = depositPayment.RemainAmount,
                            SerialNumber = depositPayment.SerialNumber,
                            TotalAmount = depositPayment.RemainAmount,
                            DepositCreateTime = depositPayment.CreatedOn,
                            BookingOrderId = bookInfo.BookId
                        }, db);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"订金单：{depositPayment.Id}绑定消费单：{consumptionService.OrderLogic.Consumption.Id}失败",
                            ex);
                    }
                }
            }
            // The caller receives the consumption id: the order Id from CreateOrder in the
            // single-table branch, or the GroupOrders result in the multi-table branch.
            return consumptionId;
        }


        /// <summary>
        /// 单个开台，获取开台后订单ID
        /// </summary>
        /// <param name="addOrderDTO"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task<long> AddOrderBySingle(AddOrderVModel addOrderDTO, SqlSugarClient db = null)
        {
            // Start of the elapsed-time measurement for the opening.
            var startTimestamp = Stopwatch.GetTimestamp();

            // Span lookup used only for the log text; a null span logs an empty name.
            var businessTimespan = DataCache.Instance.GetBusinessTimespanById(addOrderDTO.BusinessTimespanId);
            LogUtil.Info($"开台操作开始【餐台ID；{addOrderDTO.TableId}；人数：{addOrderDTO.PeopleNum}；市别：{businessTimespan?.DisplayName}】");
            // No booking is passed, so the cart gets only must-order items and pre-order menu
            // dishes, plus any automatic fees the order source allows.
            var firstPosOrderInfo = await CreateOrder(addOrderDTO, null, db);
            await SaveOrderOperationLog(db, new OrderOperationLogParam()
            {
                LogLevel = Models.ViewModels.PosOperationLogLevel.Important,
                OperationType = LogOperationType.CreateOrder,
                ConsumptionId = firstPosOrderInfo.ConsumptionId,
                ConsumptionSerialNumber = firstPosOrderInfo.ConsumptionSerialNumber,
                OrderId = firstPosOrderInfo.Id,
                OrderSerialNumber = firstPosOrderInfo.SerialNumber,
                Content = string.Format("开台：{0},人数,{1},服务员:{2},市别:{3}",
                    firstPosOrderInfo.DisplayTableName,
                    firstPosOrderInfo.PeopleNum,
                    firstPosOrderInfo.WaiterName,
                    businessTimespan?.DisplayName ?? ""),
            });
            LogUtil.Info("开台操作结束");
            // Elapsed time from the start timestamp to the end of the opening log.
            var time = Stopwatch.GetElapsedTime(startTimestamp);
            var ms = time.TotalMilliseconds;
            // The order Id equals its ConsumptionId, as set inside CreateOrder.
            return firstPosOrderInfo.Id;
        }

        /// <summary>
        /// 创建订单，不会桌台状态
        /// </summary>
        /// <param name="addOrderInfo"></param>
        /// <param name="bookInfo"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task<PosOrderInfo> CreateOrder(AddOrderVModel addOrderInfo, BookOrderExtraVModel bookInfo = null, SqlSugarClient db = null)
        {
            // All validation happens before any database access. The banquet count and banquet
            // type are checked only for banquet orders.
            if (addOrderInfo.IsBanquet)
            {
                if (addOrderInfo.BanquetNum < 1)
                {
                    throw new MessageException("宴席数必需大于1");
                }

                if (addOrderInfo.BanquetTypeId == 0)
                {
                    //如果宴席，且没有选择宴席类型
                    throw new MessageException("请选择宴席类型");
                }
            }

            // The accepted head count is 1 to 999 inclusive.
            if (addOrderInfo.PeopleNum <= 0)
            {
                throw new MessageException("请输入人数！");
            }

            if (addOrderInfo.PeopleNum > 999)
            {
                throw new MessageException("就餐人数不能超过1000");
            }

            // A TableRemark longer than 200 characters is rejected.
            if (addOrderInfo.TableRemark.Length > 200)
            {
                throw new MessageException("备注不能超过200个字符");
            }

            // CreateDefaultOrder must already supply the order's Id, FloorId and TableName,
            // because the steps below read them without setting them.
            var posOrderDTO = CreateDefaultOrder(addOrderInfo);
            var opB = new OrderBusiness(db);
            // db is replaced with the resolved client so that serial-number generation, time fees,
            // sync and cart creation all run on the connection the unit of work uses.
            db = opB.GetDb();
            long tableId = addOrderInfo.TableId;
            // Automatic service fees are looked up for the floor only when the property type is
            // CashierOrder; any other type gets an empty list and no service-fee rows.
            var autoServiceFees = addOrderInfo.PropertyType == OrderPropertyType.CashierOrder
                ? DataCache.GetCurrentAutoServiceFees(posOrderDTO.FloorId)
                : [];
            //餐台最低消费
            var table = DataCache.Instance.GetTableById(tableId);
            // Must-order items for this table and head count come back grouped in a dictionary and
            // are flattened into one list. A null result becomes an empty list.
            var mustOrderFeeDic = CreateMustOrderItemForCreateOrder(addOrderInfo.TableId, addOrderInfo.PeopleNum, 1);
            var mustFeeOrderItems = mustOrderFeeDic?.SelectMany(g => g.Value)?.ToList() ?? [];

            var existsOrderInfoJson = DataCache.Instance.OnlineConfig;
            PosPreorderMenuInfo cookMenu = null;
            ConsumptionLogic cookMenuLogic = null;
            // The pre-order menu is loaded before the transaction starts. Its Content is
            // deserialized into a full ConsumptionLogic, and the main order remark and the items
            // are taken from it.
            if (addOrderInfo.PreOrderMenuId > 0)
            {
                cookMenu = await opB.GetByIdAsync<PosPreorderMenuInfo>(addOrderInfo.PreOrderMenuId).ConfigureAwait(false);
                if (cookMenu is null)
                {
                    throw new MessageException("选择的排菜单不存在");
                }

                cookMenuLogic = ConsumptionLogic.DeserializeAmountLogic(cookMenu.Content);
            }

            // A transaction is opened only when the client has none open; inside an outer
            // transaction these writes join it.
            var unitOfWork = db.CreateContext(db.Ado.IsNoTran());
            try
            {
                // //修改桌台最后操作时间。
                _ = await opB.AdoExecuteNoneAsync($"UPDATE bi_dining_table SET modified_on='{RMSDateTime.Now.ToDateTimeString()}' WHERE dining_table_id={tableId}")
                                    .ConfigureAwait(false);
                // //创建时，先检查桌台是否已经开台
                if (!addOrderInfo.TableShare)
                    if (db.Queryable<PosOrderInfo>()
                        .Where(t => t.IsClearTable == 0 && t.TableId == tableId && t.VirtualTableSerial == 0 && t.StatusCode == 1)
                        .Any())
                    {
                        throw new MessageException($"“{DataCache.Instance.GetTableById(tableId)?.TableName ?? ""}”号餐台状态已发生变化，请刷新后操作。");
                    }


                var orderSerialNumService = new OrderSerialNumBusiness(db);
                //生成订单ID」
                posOrderDTO.WholeBillId = posOrderDTO.Id;
                posOrderDTO.ConsumptionId = posOrderDTO.Id;

                posOrderDTO.IsClearTable = 0;
                posOrderDTO.ServiceFeeExtra = "";
                //默认为主账单
                posOrderDTO.IsGroupMain = 1;
                posOrderDTO.TerminalName = ServiceContext.Current.RequestTerminal.Name;
                posOrderDTO.TableRemarkExtra = addOrderInfo.TableRemarkExtra;
                // When sharing a table, the serial is the highest active serial on the table plus
                // 1, or 0 when no active order exists. For example, active serials 0 and 1 give a
                // new serial of 2.
                if (addOrderInfo.TableShare)
                {
                    var beforeOrder = await db.Queryable<PosOrderInfo>()
                            .Where(t =>
                                t.IsClearTable == 0 && t.TableId == tableId &&
                                t.StatusCode == 1)
                            .OrderByDescending(t => t.VirtualTableSerial)
                            .FirstAsync()
                            .ConfigureAwait(false)
                        ;
                    //加台：则加台次数=前一笔的加台次数 + 1
                    posOrderDTO.VirtualTableSerial = beforeOrder == null ? 0 : beforeOrder?.VirtualTableSerial + 1 ?? 0;
                }

                // For example, table "A1" with serial 2 is shown as "A1-2", while serial 0 keeps
                // "A1".
                posOrderDTO.DisplayTableName = posOrderDTO.VirtualTableSerial > 0
                        ? $"{posOrderDTO.TableName}-{posOrderDTO.VirtualTableSerial}"
                        : posOrderDTO.TableName
                    ;
                // The consumption is built from the order. Its serial number and its flow number
                // (which depends on the order source) are then copied back, so the order's FlowNo,
                // ConsumptionSerialNumber and SerialNumber all match the consumption.
                var consumptionDTO = CreateDefaultConsumption(posOrderDTO);
                consumptionDTO.SerialNumber = await orderSerialNumService.GenConsumptionSerialNumber()
                    .ConfigureAwait(false);
                consumptionDTO.FlowNo = await orderSerialNumService.GenConsumptionFlowNo((OrderSourceType)posOrderDTO
                        .OrderSource)
                    .ConfigureAwait(false);
                posOrderDTO.FlowNo = consumptionDTO.FlowNo;
                posOrderDTO.ConsumptionSerialNumber = consumptionDTO.SerialNumber;
                posOrderDTO.SerialNumber = posOrderDTO.ConsumptionSerialNumber;
                // A chosen pre-order menu is recorded on the order, and its main order remark
                // replaces the default remark.
                if (cookMenu is not null)
                {
                    posOrderDTO.CookMenuId = cookMenu.Id;
                    posOrderDTO.CookMenuName = cookMenu.MenuName;
                    posOrderDTO.CookMenuType = 1;
                    posOrderDTO.OrderRemark = cookMenuLogic!.MainOrder.Order.OrderRemark;
                }
                // The booking is applied after the menu, so its remark wins when both are present.
                // BookOrderExtra is serialized here, before the booked items are changed below, so
                // the JSON holds the items as they were passed in.
                if (bookInfo != null)
                {
                    posOrderDTO.BookOrderId = bookInfo.BookId;
                    posOrderDTO.BookOrderExtra = JsonConvert.SerializeObject(bookInfo);
                    posOrderDTO.OrderRemark = bookInfo.OrderRemark;
                }

                // The consumption row is inserted before the order that points to it.
                await opB.CreateAsync(consumptionDTO);
                await opB.CreateAsync(posOrderDTO);

                // Builds an in-memory consumption holding this single order with no fees or items
                // yet. Fees and cart items are added to it before amounts are calculated.
                var consumptionData = consumptionDTO
                    .CopyFrom<PosConsumptionInfo, ConsumptionData>();
                var consumptionOrderData = new OrderModel(
                    (OrderData)ObjectCopyUtil.CopyFrom<PosOrderInfo, OrderData>(posOrderDTO),
                    new List<OrderFeeData>(),
                    []);
                List<OrderModel> orders = [
                    consumptionOrderData
                ];
                var consumptionLogic = new ConsumptionLogic(consumptionData, [], [], [], orders);
                // Service fees and the automatic deposit fee are never created for bar cashier,
                // delivery or backend orders.
                if (addOrderInfo.OrderSource != OrderSourceType.BarCashierOrder &&
                    addOrderInfo.OrderSource != OrderSourceType.DeliveryOrder &&
                    addOrderInfo.OrderSource != OrderSourceType.BackendOrder
                    )
                {
                    if (!autoServiceFees.IsNullOrEmpty())
                    {
                        // Each plan becomes one fee row whose FeeRule holds the whole plan as
                        // JSON. The row is inserted and also added to MainOrder.OrderFees so that
                        // the amount calculation sees it.
                        foreach (var serviceFeePlanVm in autoServiceFees)
                        {
                            var fee = new PosOrderFeeInfo
                            {
                                BrandId = posOrderDTO.BrandId,
                                BusinessDate = posOrderDTO.BusinessDate,
                                ConsumptionId = posOrderDTO.ConsumptionId,
                                ConsumptionSerialNumber = consumptionDTO.SerialNumber,
                                FeeConfigId = serviceFeePlanVm.ServiceFeePlan.PlanId,
                                FeeRule = JsonConvert.SerializeObject(serviceFeePlanVm),
                                FeeType = (short)OrderFeeType.ServiceFee,
                                Id = SnowFlakeUtil.GetId(),
                                OrderId = posOrderDTO.Id,
                                OrgId = posOrderDTO.OrgId,
                                PromoExtra = string.Empty,
                                ShopCode = posOrderDTO.ShopCode,
                                ShopName = posOrderDTO.ShopName,
                                FeeTypeName = serviceFeePlanVm.ServiceFeePlan.PlanName,
                                StatusCode = 1,
                                TimeFeeExtra = string.Empty,
                                ServiceFeeType = (int)serviceFeePlanVm.ServiceFeePlan.ServiceFeeType,
                                CreatedBy = posOrderDTO.CreatedBy,
                                CreatedOn = RMSDateTime.Now,
                                ModifiedOn = RMSDateTime.Now,
                                CreatedName = posOrderDTO.CreatedName
                            };
                            await opB.CreateAsync(fee);
                            consumptionLogic.MainOrder.OrderFees.Add(fee.CopyFrom<PosOrderFeeInfo, OrderFeeData>());
                        }
                    }

                    // The deposit fee is added only when every one of these holds: the source is
                    // cashier, manual or offline WeChat; deposit settings are on; checkout
                    // collection is among the deposit modules; the collection amount is above
                    // zero; and automatic adding to the order is enabled.
                    if (posOrderDTO.OrderSource is (int)OrderSourceType.CashierOrder or (int)OrderSourceType.Manual or (int)OrderSourceType.OfflineOrderWeChat &&
                        DataCache.Instance.OnlineConfig.DepositSettings == 1 &&
                        DataCache.Instance.OnlineConfig.DepositApplicationModule is not null &&
                        DataCache.Instance.OnlineConfig.DepositApplicationModule.Contains((int)DepositApplicationModule.CheckoutCollectDeposit) &&
                        DataCache.Instance.OnlineConfig.DepositCollectionAmount > decimal.Zero &&
                        DataCache.Instance.OnlineConfig.AutoAddToOrder == YNEnum.Yes
                       )
                    {
                        //自动写入至订单
                        var depositFee = CreateDepositFee(addOrderInfo.PeopleNum, posOrderDTO, consumptionDTO,
                            DataCache.Instance.OnlineConfig.DepositCollectionMethod, DataCache.Instance.OnlineConfig.DepositCollectionAmount);
                        await opB.CreateAsync(depositFee).ConfigureAwait(false);
                        consumptionLogic.MainOrder.OrderFees.Add(depositFee.CopyFrom<PosOrderFeeInfo, OrderFeeData>());
                    }
                }

                // Must-order items are added to the cart. The last argument tells it whether to
                // multiply quantities by banquet seats, as set in the config.
                if (!mustFeeOrderItems.IsNullOrEmpty())
                {
                    consumptionLogic.AddToShopCart(mustFeeOrderItems,false, DataCache.Instance.OnlineConfig.AutoMultiplyByBanquetSeatsWhenAddingDishes == 1);
                }

                // Menu items are stamped with this order's ids, table, serial number and terminal
                // before being added to the cart.
                if (cookMenu is not null && !cookMenuLogic!.OrderItems.IsNullOrEmpty())
                {
                    foreach (var orderItemData in cookMenuLogic.OrderItems)
                    {
                        orderItemData.IsShopCart = true;
                        orderItemData.OrderId = posOrderDTO.Id;
                        orderItemData.ConsumptionId = posOrderDTO.ConsumptionId;
                        orderItemData.TableName = posOrderDTO.DisplayTableName;
                        orderItemData.TableId = posOrderDTO.TableId;
                        orderItemData.ConsumptionSerialNumber = consumptionDTO.SerialNumber;
                        orderItemData.BusinessDate = consumptionDTO.BusinessDate;
                        orderItemData.ThirdDishExtra ??= string.Empty;
                        orderItemData.BusinessExtra ??= string.Empty;
                        orderItemData.OrderProperty = posOrderDTO.OrderProperty;
                        orderItemData.CreatedBy = posOrderDTO.CreatedBy;
                        orderItemData.CreatedName = posOrderDTO.CreatedName;
                        orderItemData.TerminalId = posOrderDTO.TerminalId;
                        orderItemData.TerminalName = posOrderDTO.TerminalName;
                    }
                    consumptionLogic.AddToShopCart(cookMenuLogic.OrderItems,false, DataCache.Instance.OnlineConfig.AutoMultiplyByBanquetSeatsWhenAddingDishes == 1);
                }
                
                // Booked items are stamped in place, so the objects in bookInfo.OrderItems are
                // changed for the caller as well as added to the cart.
                if (bookInfo is not null && !bookInfo.OrderItems.IsNullOrEmpty())
                {
                    foreach (var orderItemData in bookInfo.OrderItems)
                    {
                        orderItemData.IsShopCart = true;
                        orderItemData.OrderId = posOrderDTO.Id;
                        orderItemData.ConsumptionId = posOrderDTO.ConsumptionId;
                        orderItemData.TableName = posOrderDTO.DisplayTableName;
                        orderItemData.TableId = posOrderDTO.TableId;
                        orderItemData.ConsumptionSerialNumber = consumptionDTO.SerialNumber;
                        orderItemData.BusinessDate = consumptionDTO.BusinessDate;
                        orderItemData.ThirdDishExtra ??= string.Empty;
                        orderItemData.BusinessExtra ??= string.Empty;
                        orderItemData.OrderProperty = posOrderDTO.OrderProperty;
                        orderItemData.CreatedBy = posOrderDTO.CreatedBy;
                        orderItemData.CreatedName = posOrderDTO.CreatedName;
                        orderItemData.TerminalId = posOrderDTO.TerminalId;
                        orderItemData.TerminalName = posOrderDTO.TerminalName;
                    }
                    consumptionLogic.AddToShopCart(bookInfo.OrderItems,false, DataCache.Instance.OnlineConfig.AutoMultiplyByBanquetSeatsWhenAddingDishes == 1);
                }

                // Coupons are fetched only when the member card reports at least one. A null
                // result leaves the consumption's coupons unchanged.
                if (addOrderInfo.MemberCard?.CouponCount > 0)
                {
                    var coupons = await new CouponApi().QueryCouponList(addOrderInfo.MemberCard.MemberId, new List<long>(), true)
                        .ConfigureAwait(false);
                    if (coupons is not null)
                    {
                        consumptionLogic.ResetCoupons(coupons.Select(c => (PromoBaseVModel)c).ToList());
                    }
                }

                // Amounts are calculated only after all fees, cart items and coupons are attached.
                consumptionLogic.CalcConsumptionAmount(false, false, false, false);
                //（独立包厢餐台）小酥费金额计算玩成后再创建

                var timeFees = consumptionLogic.OrderFees.Where(t => t.FeeType == OrderFeeType.ServiceFee &&
                                                                     t.FeeRuleVm?.ServiceFeePlan?.ServiceFeeType == ServiceFeePlanType.FlowingWaterTime);
                if (timeFees.Any())
                {
                    // Each timed service fee is saved from the calculated consumption, on the same
                    // client.
                    foreach (var orderFeeData in timeFees)
                    {
                        await ConsumptionService.SaveTimeFee(consumptionLogic, orderFeeData.Id, db);
                    }
                }

                // Refreshes the consumption data from the calculated logic and writes back only
                // the ConsumptionLogic.ConsumptionDataProps columns of the row inserted earlier.
                consumptionLogic.InitConsumptionData();
                consumptionDTO = ConsumptionService.ConvertToConsumption(consumptionLogic);
                opB.Update(consumptionDTO, ConsumptionLogic.ConsumptionDataProps);

                // Sync and shop-cart creation run before Commit on the same client, so they belong
                // to this unit of work.
                await ConsumptionService.TriggerConsumptionSync(consumptionLogic, db);
                await ConsumptionService.CreateOrUpdateShopCartIfNotExists(consumptionLogic, db);

                unitOfWork.Commit();

            }
            finally
            {
                unitOfWork.Dispose();
            }

            // The returned entity has Id, ConsumptionId, serial numbers and DisplayTableName
            // filled in. Both opening methods read its Id.
            return posOrderDTO;
        }

        /// <summary>
        /// 获取零点消费服务信息
        /// </summary>
        /// <param name="deviceSn"></param>
        /// <param name="terminalId"></param>
        /// <param name="db"></param>
        /// <param name="emptyAutoCreate">无订单是否自动创建，默认创建</param>
        /// <returns></returns>
        public static async Task<ConsumptionService> CreatePOSSnackSettle(string deviceSn,long terminalId, SqlSugarClient db=null,bool emptyAutoCreate = true)
        {
           // Looks up the quick-sale cart for a device and terminal and turns it into a
           // ConsumptionService.
           var opB = new OrderBusiness(db);
            var sugarClient = opB.GetDb();
            PosShopCartInfo shopCartInfo =null;
            var unitOfWork=sugarClient.CreateContext(sugarClient.Ado.IsNoTran());
            try
            {
                // The cart is fetched inside the unit of work so that a blank cart can be filled
                // and saved in the same step.
                shopCartInfo = await opB.GetSnackShopCartByDeviceId(deviceSn,terminalId, true);
                if (shopCartInfo is not null)
                {
                    // A cart with blank content receives the default consumption JSON for this
                    // device before it is used.
                    if (shopCartInfo.Content.IsNullOrWhiteSpace())
                    {
                        shopCartInfo.Content = ConsumptionService.CreateDefaultPartialConsumptionJson(deviceSn);
                        await opB.UpdateAsync(shopCartInfo);
                    }
                    // Commit happens only when a cart was found; with no cart, the unit of work is
                    // disposed uncommitted.
                    unitOfWork.Commit();
                }
            }
            finally
            {
                unitOfWork.Dispose();
            }

            // Returns null when the device has no cart; otherwise ConvertFrom builds the service
            // after the unit of work is closed.
            return shopCartInfo is null ? null : await ConsumptionService.ConvertFrom(shopCartInfo, db);
        }

        /// <summary>
        /// 订单单测试单操作【测试单会出现在统计、交班数据、销售报表会有对应的测试数据记录】
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="isTest"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public static async Task MakingTest(long consumptionId,  bool isTest)
        {
            var opB = new OrderBusiness();
            var db = opB.GetDb();
            // The OrderApi check runs before the transaction. A true result means the order has
            // been split, and the change is refused.
            if (await new OrderApi().ValidateMakingTest(consumptionId))
            {
                throw new MessageException("订单已分账，无法调整测试单!");
            }

            var unitOfWork = db.CreateContext(db.Ado.IsNoTran());
            try
            {
                var consumption = await opB
                    .GetByIdAsync<PosConsumptionInfo>(consumptionId);
                // Any consumption status other than 99 is rejected.
                if (consumption.ConsumptionStatus != 99)
                {
                    throw new MessageException("订单未结账，无法调整测试单!");
                }

                // The member, invoice and payment checks apply only when marking an order as a
                // test; removing the mark skips them.
                if (isTest)
                {
                    if (consumption.CardId > 0)
                    {
                        throw new MessageException("会员订单，无法调整测试单!");
                    }

                    if (consumption.InvoiceStatus == (int)PosConsumptionInvoiceStatus.PosSuccess)
                    {
                        throw new MessageException("订单已开发票，无法调整测试单!");
                    }

                    // Only active payment rows (StatusCode 1) are loaded. Only successful payments
                    // are checked, and each payment pattern type listed below refuses the change.
                    var pays = await opB.QueryAsync<PosConsumptionPayInfo>(t => t.ConsumptionId == consumptionId && t.StatusCode == 1, 0);
                    foreach (var payInfo in pays)
                    {
                        if (payInfo.IsSuccessPay)
                        {
                            //会员卡支付
                            if (payInfo.PaymentPatternType == 20)
                            {
                                throw new MessageException("订单含会员卡支付，无法调整测试单!");
                            }

                            //礼品卡支付
                            if (payInfo.PaymentPatternType == 30)
                            {
                                throw new MessageException("订单含礼品卡支付，无法调整测试单!");
                            }

                            if (payInfo.PaymentPatternType == 50)
                            {
                                throw new MessageException("订单含挂账支付，无法调整测试单!");
                            }

                            if (payInfo.PaymentPatternType == 70)
                            {
                                throw new MessageException("订单含订单支付，无法调整测试单!");
                            }

                            if (payInfo.PaymentPatternType == 100 || payInfo.PaymentPatternType == 102 ||
                                payInfo.PaymentPatternType == 101)
                            {
                                throw new MessageException("订单含团购券支付，无法调整测试单!");
                            }
                        }

                    }
                }
              
                
                
                

                // The flag is written to the consumption first, then the same value goes to the
                // order, dish, payment and fee rows that share the consumption_id, so all five
                // tables agree.
                _ = await opB.UpdateAsync(new PosConsumptionInfo
                {
                    Id = consumptionId,
                    IsTest = isTest ? 1 : 0,
                    ModifiedOn = RMSDateTime.Now
                }, ["IsTest,ModifiedOn"]);

                _ = opB.AdoExecuteNone(
                    $"UPDATE pos_order SET is_test={(isTest ? 1 : 0)},modified_on='{RMSDateTime.Now.ToDateTimeString()}' WHERE consumption_id={consumptionId}");

                _ = opB.AdoExecuteNone(
                    $"UPDATE pos_order_dish SET is_test={(isTest ? 1 : 0)},modified_on='{RMSDateTime.Now.ToDateTimeString()}' WHERE consumption_id={consumptionId}");

                _ = opB.AdoExecuteNone(
                    $"UPDATE pos_consumption_pay SET is_test={(isTest ? 1 : 0)},modified_on='{RMSDateTime.Now.ToDateTimeString()}' WHERE consumption_id={consumptionId}");

                _ = opB.AdoExecuteNone(
                    $"UPDATE pos_order_fee SET is_test={(isTest ? 1 : 0)},modified_on='{RMSDateTime.Now.ToDateTimeString()}' WHERE consumption_id={consumptionId}");

                // Sync and the log both run inside the transaction. The log text is empty when
                // marking and "取消标记" when removing the mark.
                await ConsumptionService.TriggerConsumptionSync(consumptionId, db).ConfigureAwait(false);

                await ConsumptionService.SaveOrderOperationLogByConsumption(db,
                        LogOperationType.TestMarkedSettlement, consumption.CopyFrom<PosConsumptionInfo, ConsumptionData>(),
                        isTest ? "" : "取消标记")
                    ;


                unitOfWork.Commit();
            }
            finally
            {
                unitOfWork.Dispose();
            }

            // The upload notification is sent only after a successful commit, because an exception
            // skips this line.
            ConsumptionService.SendUploadConsumptionNotify();
        }

        public static async Task<(List<TestOrderListViewModel>,int)> QueryMakingTestList(int pageIndex, int pageSize, bool isTest, DateTime beginTime, DateTime endTime, List<int> orderSourceTypes,
            List<long> payIds, string serialNumber)
        {
            // totalCount is captured by the callback, which receives the total row count together
            // with the page items.
            RefAsync<int> totalCount = 0;
            var result =await AdoQueryAsync<TestOrderListViewModel>(pageIndex, pageSize, isTest, beginTime, endTime, orderSourceTypes, payIds, serialNumber,
                (items, count) =>
                {
                    totalCount = count;
                    return items.Select(t =>
                    {
                        // A null TableNames becomes an empty display string, and OrderSourceName
                        // is the description of the OrderSource enum value.
                        t.DisplayTableNames = t.TableNames ?? "";
                        t.OrderSourceName = ((OrderSourceType)t.OrderSource).GetDescription();
                        return t;
                    }).ToList();
                });
            // Returns the mapped page items together with the total count set by the callback.
            return (result,totalCount);
        }

        /// <summary>
        /// 订单获取开发票
        /// </summary>
        /// <returns></returns>
        public static async Task OpenInvoice(ApplyInvoiceRequestVModel invoiceParam, ApplyInvoiceResultVModel result)
        {
            // Nothing happens, and no error is raised, when the request is null, the invoicing
            // result carries an error message, or OrderId is not positive.
            if (invoiceParam is not null &&
                result.ErrMsg.IsNullOrEmpty() &&
                invoiceParam.OrderId > 0)
            {
                var opB = new OrderBusiness();
                var db = opB.GetDb();
                var unitOfWork = db.CreateContext(db.Ado.IsNoTran());
                try
                {
                    // invoiceParam.OrderId is used as the consumption id.
                    var consumption = await opB
                        .GetByIdAsync<PosConsumptionInfo>(invoiceParam.OrderId);

                    if (consumption.ConsumptionStatus != 99)
                    {
                        throw new MessageException("订单未结账，无法开发票!");
                    }

                    //先暂时取开票总额
                    var invoiceMoney = result.InvoiceRecrods.Sum(t => t.InvoiceAmount);
                    // Updates only the listed invoice columns and records the current user as the
                    // invoicing staff.
                    _ = await opB.UpdateAsync(new PosConsumptionInfo
                    {
                        Id = invoiceParam.OrderId,
                        InvoiceType = (int)invoiceParam.InvoiceType,
                        InvoiceStatus = (int)PosConsumptionInvoiceStatus.PosSuccess,
                        InvoiceMoney = invoiceMoney,
                        InvoiceResult = JsonConvert.SerializeObject(result.InvoiceRecrods),
                        OpenInvoiceStaffId = ServiceContext.Current.User.StaffId,
                        OpenInvoiceStaffName = ServiceContext.Current.User.DisplayName,
                        OpenInvoiceTime = RMSDateTime.Now,
                        ModifiedOn = RMSDateTime.Now
                    }, ["InvoiceType,InvoiceStatus,InvoiceMoney,InvoiceResult,OpenInvoiceStaffId,OpenInvoiceStaffName,OpenInvoiceTime,ModifiedOn"]);
                
                    await SaveOrderOperationLog(db, new OrderOperationLogParam()
                    {
                        LogLevel = Models.ViewModels.PosOperationLogLevel.Verbose,
                        OperationType = LogOperationType.OpenInvoice,
                        ConsumptionId = invoiceParam.OrderId,
                        ConsumptionSerialNumber = consumption.SerialNumber,
                        Content = $"开票 {invoiceParam.InvoiceType.GetDescription()}，金额:{invoiceMoney}"
                    });
                    
                    // Sync runs inside the transaction, and the upload notification is sent after
                    // Commit.
                    await ConsumptionService.TriggerConsumptionSync(consumption, db).ConfigureAwait(false);
                    unitOfWork.Commit();
                }
                finally
                {
                    unitOfWork.Dispose();
                }
                ConsumptionService.SendUploadConsumptionNotify();
            }
        }
        
        /// <summary>
        /// 消费单开发票冲红
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public static async Task InvoiceFlushRed(long consumptionId)
        {
            var opB = new OrderBusiness();
            var db = opB.GetDb();
            // No status check is made before the reset, unlike issuing an invoice.
            var unitOfWork = db.CreateContext(db.Ado.IsNoTran());
            try
            {
                var consumption = await opB.GetByIdAsync<PosConsumptionInfo>(consumptionId);
                // The current invoice type is read before the reset so the log can name the
                // invoice being reversed.
                var invoiceType = (Models.Enums.Invoice.InvoiceType)consumption.InvoiceType;
                // Returns all invoice fields to their empty state: type 0, status Pending, amount
                // 0, empty result and staff, and the minimum time.
                _ = await opB.UpdateAsync(new PosConsumptionInfo
                {
                    Id = consumptionId,
                    InvoiceType = 0,
                    InvoiceStatus = (int)PosConsumptionInvoiceStatus.Pending,
                    InvoiceMoney = 0,
                    InvoiceResult = string.Empty,
                    OpenInvoiceStaffId = 0,
                    OpenInvoiceStaffName = string.Empty,
                    OpenInvoiceTime = RMSDateTime.MinValue,
                    ModifiedOn = RMSDateTime.Now
                }, ["InvoiceType,InvoiceStatus,InvoiceMoney,InvoiceResult,OpenInvoiceStaffId,OpenInvoiceStaffName,OpenInvoiceTime,ModifiedOn"]);

                await SaveOrderOperationLog(db, new OrderOperationLogParam()
                {
                    LogLevel = Models.ViewModels.PosOperationLogLevel.Verbose,
                    OperationType = LogOperationType.InvoiceRedFlush,
                    ConsumptionId = consumptionId,
                    ConsumptionSerialNumber = consumption.SerialNumber,
                    Content = "冲红 " + invoiceType.GetDescription()
                });
                
                // Sync runs before Commit, inside the same unit of work.
                await ConsumptionService.TriggerConsumptionSync(consumption, db)
                    .ConfigureAwait(false);
                unitOfWork.Commit();
            }
            finally
            {
                unitOfWork.Dispose();
            }

            // Notification is sent only after a successful commit.
            ConsumptionService.SendUploadConsumptionNotify();
        }
    }
}
