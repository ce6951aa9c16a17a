/*
 * Saves the selected dishes of each order in a consumption, covering validation, stock, logs,
 * printing and the in-memory model. For each order it picks the items whose Id is in
 * `GroupUniKeys`, gives them new Ids, and checks sale-out stock, amounts and temporary dish names.
 * It then writes an order log and one row per item, child and pricing entry, and stores the
 * reduced sale-out counts with their logs. It also records promotion and price-change logs and
 * queues tickets. Finally it puts the newly written rows back into the order model in place of the
 * saved items.
 */
using MySqlConnector;
using DALLALIN.RMS.Business.Business;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费相关的业务
    /// </summary>
    public partial class ConsumptionService
    {
        /// <summary>
        /// 保存订单
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="param"></param>
        public async Task SaveOrderListAsync(ConsumptionLogic logic, SaveOrderListParam param)
        {
            // With no selected keys nothing is saved, counted or printed, and the method returns
            // at once.
            if (param.GroupUniKeys.IsNullOrEmpty())
            {
                return;
            }

            // The staff id and name are read once and then stamped on the order log, every saved
            // item and the sale-out logs.
            bool checkSaleout = param.CheckSaleout;
            var staffId = ServiceContext.Current.User.StaffId;
            var staffName = ServiceContext.Current.User.DisplayName;
            foreach (var orderModel in logic.Orders)
            {
                var order = orderModel.Order; //订单对象
                #region 订单菜品级相关
                //saveItems是处理当前操作或者批量操作(比如上锁)传进来需要保存的数据。orderItems则是订单中的所有菜品，包含所有状态。
                //当前保存只需要处理新增和修改状态的菜品，对于没有修改过状态的菜品，则无需处理。
                List<OrderItemData> saveItems = orderModel.OrderItems.Where(n => param.GroupUniKeys.Contains(n.Id.ToString())).ToList(); //当前保存菜品

                // An order whose items match none of the keys is skipped. Its Ids are not
                // reassigned and nothing is written for it.
                if (saveItems.IsNullOrEmpty())
                {
                    continue;
                }

                // Maps each item's Id before the save to the new Id it gets here. The promotion
                // logging further down needs the old Id to find a promotion.
                Dictionary<long, long> oldNewKeys = new();
                foreach (var item in saveItems)
                {
                    var oldKey = item.Id; // 菜品ID
                    // Each saved item gets a fresh snowflake Id here. The dish rows and the later
                    // removal from OrderItems use the new Id; the promo lookup maps it back.
                    oldNewKeys[oldKey] = SnowFlakeUtil.GetId();
                    item.Id = oldNewKeys[oldKey];
                }

                OrderData data = order;
                // `orderInfo` is the order in the row type used for writing. When dishes are
                // ordered, the dish count is raised on both it and the in-memory order so the two
                // stay the same.
                PosOrderInfo orderInfo = ObjectCopyUtil.CopyFrom<OrderData, PosOrderInfo>(data);
                if (param.IsOrderDish)
                {
                    data.OrderDishTimes++;
                    orderInfo.OrderDishTimes++;
                }

                DishSaleOutBusiness saleOutBusiness = new DishSaleOutBusiness(db);
                // Loads the sale-out records for every saved item in a single query. The same list
                // is changed in place by the subtraction below and written back later in the
                // sale-out section.
                var saleOutModels = await saleOutBusiness.GetDishOrCookingSaleOutList(saveItems.Select(x => x.ItemId).ToList());

                foreach (var dish in saveItems)
                {
                    // Only ordinary dishes, add-ons and company-food items go through stock,
                    // amount and name checks. Any other item type is saved without them.
                    if (dish.ItemType == OrderDishItemType.DCDishItemTypeDish
                        || dish.ItemType == OrderDishItemType.DCDishItemTypeAddDish
                        || dish.ItemType == OrderDishItemType.DCDishItemTypeCompanyFood
                        )
                    {
                        // Items with ItemId 90000000 or 90000006 skip the deletion and stock
                        // checks. The same two ids also skip the base dish lookup when rows are
                        // built.
                        if (param.IsOrderDish && dish.ItemId != 90000000L && dish.ItemId != 90000006L)
                        {
                            var dishInfo = DataCache.Instance.GetBaseDishById(dish.ItemId);
                            if (dishInfo == null)
                            {
                                throw new MessageException($"商品[{dish.ItemName}]已被删除，下单失败！");
                            }

                            if (dish.ItemType != OrderDishItemType.DCDishItemTypeCooking)
                            {
                                // A sale-out record is matched on the dish code, not the item id.
                                var saleOut = saleOutModels.Find(s => s.DishCode == dish.ItemCode);
                                if (saleOut == null)
                                {
                                    continue;
                                }

                                // The ordered quantity is subtracted even when `checkSaleout` is
                                // off. In that case the lowered count is still saved, and the
                                // shortfall only makes ordering fail when checking is on. `Item2`
                                // holds the quantity left, which the message reports.
                                var substractResult = saleOut.SubstractNumForOrder(RMSDateTime.Now, dish.ItemNum);
                                if (substractResult.Item1 && checkSaleout)
                                {
                                    if (dish.ItemType == OrderDishItemType.DCDishItemTypeCompanyFood)
                                    {
                                        throw new MessageException($"餐盒【{dish.ItemName}】剩下沽清数量为“{substractResult.Item2.ToString("g0")}”小于当前下单数量，下单失败！");
                                    }
                                    else if (dish.ItemType == OrderDishItemType.DCDishItemTypeAddDish)
                                    {
                                        throw new MessageException($"加料【{dish.ItemName}】剩下沽清数量为“{substractResult.Item2.ToString("g0")}”小于当前下单数量，下单失败！");
                                    }
                                    else
                                    {
                                        throw new MessageException($"商品【{dish.ItemName}】剩下沽清数量为“{substractResult.Item2.ToString("g0")}”小于当前下单数量，下单失败！");
                                    }
                                }
                            }
                            else
                            {
                                var saleOut = saleOutModels.Find(s => s.DishCode == dish.ItemCode);
                                if (saleOut == null && checkSaleout)
                                {
                                    throw new MessageException($"做法【{dish.ItemName}】已沽清，下单失败！");
                                }
                            }
                        }

                        // Rule for items that are not returned: promotion plus actual must equal
                        // the original amount. For example, origin 38 with promo 8 and actual 30
                        // passes, but actual 31 throws.
                        if (dish.IsReturn == 0 && dish.TotalPromoAmount + dish.TotalActualAmount != dish.TotalOriginAmount)
                        {
                            throw new MessageException($"商品[{dish.ItemName}]金额计算有误！");
                        }

                        // A temporary dish cannot share its name with any cached dish. Without
                        // this check it would look the same as a menu item.
                        if (dish.IsTemp == 1
                            && dish.ItemType == OrderDishItemType.DCDishItemTypeDish
                            && DataCache.Instance.Dishes.Any(t => t.DishName == dish.ItemName))
                        {
                            throw new MessageException($"临时商品名称[{dish.ItemName}]已存在,请修改！");
                        }
                    }
                }
                #endregion 订单菜品级相关

                //所以新增和修改的订单菜品
                var listOrderDishes = new List<PosOrderDishInfo>();

                OrderBusiness orderBusiness = new OrderBusiness(db);
                // Exceptions from here to the end are logged and thrown again with a prefix. The
                // validation errors above are thrown unwrapped.
                try
                {
                    #region 处理订单流水
                    int sortIndex = 0;

                    // Marks every row written here as made after a resettlement when the order has
                    // been resettled at least once.
                    var isAfterResettle = orderInfo.ResettleCount > 0;

                    // Numbering starts from the highest existing sort index and each new row adds
                    // one. A maximum of 5 gives rows 6, 7 and so on, so new dishes sort after the
                    // ones already saved.
                    sortIndex = await orderBusiness.GetMaxOrderDishSortIndex(orderInfo.Id); // 获取订单中菜品的最大sortindex

                    PosOrderLogInfo orderLogInfo = null;
                    if (param.IsOrderDish)
                    {
                        // 点菜前先保存一份订单流水
                        orderLogInfo = new PosOrderLogInfo
                        {
                            Id = SnowFlakeUtil.GetId(),
                            BrandId = ShopConfig.Instance.BrandId,
                            ShopCode = ShopConfig.Instance.ShopCode,
                            ShopName = ShopConfig.Instance.ShopName,
                            OrgId = ShopConfig.Instance.OrgId,
                            CreatedOn = RMSDateTime.Now,
                            CreatedBy = staffId,
                            CreatedName = staffName,
                            OrderId = orderInfo.Id, // 订单ID
                            OlOrderId = param.WctOrder?.Id ?? 0,    // 订单ID
                            AuthorizerId = ServiceContext.Current.LastOperateAuthId,    // 授权人ID可空 null
                            AuthorizerName = DataCache.Instance.GetStaffDisplayNameById(ServiceContext.Current.LastOperateAuthId),  // 授权人姓名
                            Remark = string.Empty,    // 操作备注  null
                            StatusCode = 1,    // 状态码
                            BusinessDate = orderInfo.BusinessDate,
                            CardExtra = orderInfo.CardExtra,
                            CardId = orderInfo.CardId,
                            CardNo = orderInfo.CardNo,
                            CardType = orderInfo.CardTypeId,    // 储值卡类型；0：普通储值卡；1：计次储值卡
                            CardTypeName = orderInfo.CardTypeName,
                            ConsumptionId = orderInfo.ConsumptionId,
                            ConsumptionSerialNumber = string.Empty,    // 订单流水号
                            DishCount = saveItems.Count,    // 菜品数
                            IsFromOnline = 0,    // 是否来自线上订单
                            MemberId = orderInfo.MemberId,
                            MemberMobile = orderInfo.MemberMobile,
                            MemberName = orderInfo.MemberName,
                            TerminalId = ServiceContext.Current.RequestTerminal.DeviceId,
                            TerminalName = ServiceContext.Current.RequestTerminal.Name,
                            OlOrderExtra = string.Empty   // 只为兼容云课堂那边的方法
                        };
                        // The log row is inserted first and on its own, so that its Id can be set
                        // as `OrderLogId` on every dish row in this save.
                        db.Insertable(orderLogInfo).ExecuteCommand();
                    }

                    // Only top-level items start a row tree here. Their children are added through
                    // childItems.
                    var packageNewGuid = saveItems.FindAll(x => x.ParentId == 0);
                    // The ordering time, staff and terminal are stamped on every saved item,
                    // children included, before any of them is copied into a row.
                    foreach (var item in saveItems)
                    {
                        item.OrderDate = DateTime.Now;
                        item.OrderStaffId = staffId;
                        item.OrderStaffName = staffName;
                        item.OrderTerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
                        item.OrderTerminalName = ServiceContext.Current.RequestTerminal.Name;
                    }

                    // 插入新订单菜品
                    foreach (var item in packageNewGuid)
                    {
                        List<OrderItemData> childItems = new List<OrderItemData>();
                        // Package children come first, then multi, then cohere. A buffet item
                        // stops the whole save. An item with no flag has no child rows.
                        if (item.PackageFlag == OrderDishPackageFlag.OrderDishPackageFlag_Package)
                        {
                            childItems = item.PackageChildItems;
                        }
                        else if (item.MultiFlag == OrderDishMultiFlag.OrderDishMultiFlag_Multi)
                        {
                            childItems = item.MutilChildItems;
                        }
                        else if (item.CohereFlag == OrderDishCohereFlag.OrderDishCohereFlag_Cohere)
                        {
                            childItems = item.CohereChildItems;
                        }
                        else if (item.BuffetFlag == OrderDishBuffetFlag.OrderDishBuffetFlag_Buffet)
                        {
                            throw new MessageException("暂不支持餐标点餐");
                        }

                        // Each top-level item becomes one row that takes the order's ids, shop,
                        // table and business date. It is added to the list before its pricing and
                        // child rows, so the sort index increases parent first.
                        PosOrderDishInfo granchildDishInfo = ObjectCopyUtil.CopyFrom<OrderItemData, PosOrderDishInfo>(item);
                        sortIndex++; //大于前面核单时的菜品索引

                        granchildDishInfo.ItemNum = granchildDishInfo.ItemNum;

                        granchildDishInfo.OrderId = orderInfo.Id;
                        granchildDishInfo.ConsumptionId = orderInfo.ConsumptionId;
                        granchildDishInfo.ShopCode = orderInfo.ShopCode;
                        granchildDishInfo.ShopName = orderInfo.ShopName;
                        granchildDishInfo.OrgId = orderInfo.OrgId;
                        granchildDishInfo.BrandId = orderInfo.BrandId;
                        granchildDishInfo.BusinessDate = orderInfo.BusinessDate;
                        granchildDishInfo.TableId = orderInfo.TableId;
                        granchildDishInfo.TableName = orderInfo.DisplayTableName;
                        granchildDishInfo.OrderProperty = orderInfo.OrderProperty; //是否开台点菜标志设置
                        GetCode(granchildDishInfo);
                        if (granchildDishInfo.ItemType == (int)OrderDishItemType.DCDishItemTypeDish
                            || granchildDishInfo.ItemType == (int)OrderDishItemType.DCDishItemTypeAddDish
                            || granchildDishInfo.ItemType == (int)OrderDishItemType.DCDishItemTypeCompanyFood)
                        {
                            if (granchildDishInfo.ItemId != 90000000L
                                && granchildDishInfo.ItemId != 90000006L)
                            {
                                // The income subject, department and tax rate come from the cached
                                // base dish. The names are only filled when the id is positive,
                                // and an unknown id gives an empty name.
                                var model = DataCache.Instance.GetBaseDishById(granchildDishInfo.ItemId);

                                granchildDishInfo.IncomeSubjectId = model.IncomeSubjectId;
                                if (granchildDishInfo.IncomeSubjectId > 0)
                                {
                                    granchildDishInfo.IncomeSubjectName = DataCache.Instance.IncomeSubjects.Find(s => s.Id == granchildDishInfo.IncomeSubjectId)?.IncomeSubjectName ?? string.Empty;
                                }

                                granchildDishInfo.DepartmentId = model.DepartmentId;
                                if (granchildDishInfo.DepartmentId > 0)
                                {
                                    granchildDishInfo.DepartmentName = DataCache.Instance.Departments.Find(s => s.Id == granchildDishInfo.DepartmentId)?.DepartmentName ?? string.Empty;
                                }

                                granchildDishInfo.TaxRate = model.TaxRate;

                                // A waiter name is filled in only when the item has a waiter id
                                // but no name.
                                if (granchildDishInfo.WaiterId > 0 && granchildDishInfo.WaiterName.IsNullOrWhiteSpace())
                                {
                                    granchildDishInfo.WaiterName = DataCache.Instance.GetStaffDisplayNameById(granchildDishInfo.WaiterId);
                                }
                            }
                        }

                        granchildDishInfo.SortIndex = sortIndex;
                        if (orderLogInfo != null)
                        {
                            granchildDishInfo.OrderLogId = orderLogInfo.Id;
                        }

                        granchildDishInfo.CreatedOn = RMSDateTime.Now;
                        granchildDishInfo.StatusCode = 1;
                        granchildDishInfo.IsCrossed = 0;
                        granchildDishInfo.CreatedName = DataCache.Instance.GetStaffDisplayNameById(granchildDishInfo.CreatedBy);
                        granchildDishInfo.IsAfterResettle = isAfterResettle ? 1 : 0;
                        listOrderDishes.Add(granchildDishInfo);

                        // `sortIndex` is passed by ref because this call and the child calls may
                        // add more rows to `listOrderDishes`. The shared counter keeps every new
                        // row's index unique.
                        UpdateDishInCalPrice(orderInfo, ref sortIndex, orderLogInfo, item, granchildDishInfo, listOrderDishes);

                        //插入子菜品
                        foreach (var itemChildItem in childItems)
                        {
                            // Each child row is built under its parent's row and then goes through
                            // the same pricing step, which can add rows of its own.
                            PosOrderDishInfo dish = UpdateChildDish(orderInfo, ref sortIndex, orderLogInfo, granchildDishInfo, itemChildItem, listOrderDishes);
                            UpdateDishInCalPrice(orderInfo, ref sortIndex, orderLogInfo, itemChildItem, dish, listOrderDishes);
                        }
                    }

                    // All rows from this order, for parents, children and pricing, are inserted in
                    // one batch call.
                    this.db.Insertable(listOrderDishes).ExecuteCommand();

                    #endregion 处理订单流水

                    #region 处理沽清数据

                    if (!saleOutModels.IsNullOrEmpty())
                    {
                        // The records changed by the subtraction above are turned into rows with
                        // `SyncStatus` set to 0. Only the sync status, total sale, today's sale
                        // and timespan columns are updated.
                        var saleOuts = saleOutModels.Select(s => s.ToPosDishSaleOut()).ToList();
                        foreach (var saleOut in saleOuts)
                        {
                            saleOut.SyncStatus = 0;
                        }

                        orderBusiness.Update(saleOuts, "SyncStatus,TotalSaleNum,TodaySaleNum,TimespanConfig");
                        // Writes one log row for each updated sale-out record, each with a new Id
                        // and OperationType 5.
                        var saleOutLogs = saleOuts.Select(s => s.ToCopyPostDishSaleOutLogInfo()).ToList();
                        foreach (var log in saleOutLogs)
                        {
                            log.Id = SnowFlakeUtil.GetId();
                            log.OrgId = ShopConfig.Instance.OrgId;
                            log.OperationType = 5;
                            log.CreatedBy = staffId;
                            log.CreatedOn = RMSDateTime.Now;
                            log.ModifiedBy = staffId;
                            log.ModifiedOn = RMSDateTime.Now;
                            log.SyncStatus = 0;
                            log.StatusCode = 1;
                        }
                        await orderBusiness.CreateAsync(saleOutLogs);
                        // The key is a new id on each save, so this callback never overwrites one
                        // registered by an earlier order in the same loop.
                        db.Context.TempItems.Add(SnowFlakeUtil.GetIdStr(), (Action)(() =>
                        {
                            // 这里加上这个的目的是为了数据库事务提交之后，触发沽清信息缓存立刻刷新
                            // NBUG-37892 订单中带出做法，但做法显示没有沽清，无法点菜
                            DataCache.Instance.SaleOutRecordCreateTime = DateTime.MinValue;
                            DataCache.Instance.GetSaleOutRecords();
                        }));
                    }
                    #endregion 处理沽清数据

                    #region 记录促销及改价日志
                    if (param.IsOrderDish)
                    {
                        // Promotion and price-change logs are only written for top-level items.
                        // Child items appear only in the general dish log below.
                        foreach (var item in saveItems.Where(s => s.ParentId == 0))
                        {
                            if (logic.ConsumptionPromos.Count > 0)
                            {
                                // Promotions are matched by the item's original Id, and at most one
                                // promotion is logged per item.
                                var oldItemId = oldNewKeys.FirstOrDefault(k => k.Value == item.Id).Key;
                                var promo = logic.ConsumptionPromos.FirstOrDefault(p => p.OrderItemId == oldItemId);
                                if (promo != null)
                                {
                                    // Promo code 1000001 is logged as a gift, 1000002 as a
                                    // discount with its value and 1000006 as a reduction with its
                                    // amount. Any other code writes no log.
                                    if ((int)promo.PromoCode == 1000001)
                                    {
                                        await SaveOrderOperationLogByOrder(this.db, LogOperationType.DishGift, logic, orderModel,
                                            "原因:" + promo.Reason + " 菜品:" + $"{item.ItemName}({item.SpecName})x{item.ItemNum.ToString("g0")}",
                                            promo.CreatedOn);
                                    }
                                    else if ((int)promo.PromoCode == 1000002)
                                    {
                                        await SaveOrderOperationLogByOrder(this.db, LogOperationType.DishDiscount, logic, orderModel,
                                            $"{promo.ExtraVm.OriginValue.ToDecimal(0).ToString("g0")}折 原因:{promo.Reason} 菜品:{$"{item.ItemName}({item.SpecName})x{item.ItemNum.ToString("g0")}"}",
                                            promo.CreatedOn);
                                    }
                                    else if ((int)promo.PromoCode == 1000006)
                                    {
                                        await SaveOrderOperationLogByOrder(this.db, LogOperationType.DishReduce, logic, orderModel,
                                            $"￥{promo.ExtraVm.OriginValue.ToDecimal(0).ToString("g0")} 原因:{promo.Reason} 菜品:{$"{item.ItemName}({item.SpecName})x{item.ItemNum.ToString("g0")}"}",
                                            promo.CreatedOn);
                                    }
                                }
                            }

                            // A price change is logged with the original and current price, the
                            // reason, and the time of the last change rather than the current
                            // time.
                            if (item.IsChangePrice == 1)
                            {
                                await SaveOrderOperationLogByOrder(this.db, LogOperationType.DishChangePrice, logic, orderModel,
                                    $"原价:{item.ChangePriceExtraVm.OriginalPrice},现价:{item.ItemOriginPrice} 原因:{item.ChangePriceExtraVm.Reason} 菜品:{$"{item.ItemName}({item.SpecName})x{item.ItemNum.ToString("g0")}"}",
                                    item.ChangePriceExtraVm.LastChangeTime);
                            }
                        }

                        // One order-dish log covers every saved item, children included.
                        await SaveOrderOperationLogByDishes(this.db, LogOperationType.OrderDish, logic, saveItems, "", false);
                    }
                    #endregion 记录促销及改价日志

                    #region 打印小票
                    if (param.PrintKitBill || param.PrintTableBill)
                    {
                        PrintService printService = new PrintService();
                        printService.OpertionOn = DateTime.Now;
                        PrintOrderModel printOrderModel = new PrintOrderModel
                        {
                            OrderModel = orderModel.DeepClone(),
                            Logic = logic.DeepClone()
                        };
                        printOrderModel.OrderModel.OrderItems.Clear();
                        // Only the items saved now go on the tickets, and cooking-method items are
                        // left off.
                        printOrderModel.OrderModel.OrderItems.AddRange(saveItems.Where(s => s.ItemType != OrderDishItemType.DCDishItemTypeCooking));

                        //打印厨打小票
                        if (param.PrintKitBill)
                        {
                            //打印厨打小票（每个厨打分厨打）
                            await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.OrderCookingBill, false, orderPrinterName: string.Empty, db: this.db);
                            //打印厨打小票（所有厨打在一张里面）
                            await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.OrderCookingBillAlone, false, orderPrinterName: string.Empty, db: this.db);
                            //打印餐厅小票
                            await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.OrderActivesBill, false, orderPrinterName: string.Empty, db: this.db);
                        }

                        //打印付款部分的小票
                        if (param.PrintTableBill)
                        {
                            await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.OrderTableBill, false, orderPrinterName: string.Empty, db: this.db);
                        }

                        // The print tasks queued above are saved through the same `db` as the rest
                        // of this order.
                        await printService.BatchSaveRecord(this.db);
                    }
                    #endregion

                    #region  处理推送沽货的数据
                    if (param.IsOrderDish && !saveItems.IsNullOrEmpty())
                    {
                        // The saved items already hold their new Ids, so they match here and are
                        // removed. All cooking-method items are then removed as well, and the rows
                        // just written are added back as order items marked as not in the shopping
                        // cart.
                        orderModel.OrderItems.RemoveAll(s => saveItems.Select(item => item.Id).Contains(s.Id));
                        orderModel.OrderItems.RemoveAll(s => s.ItemType == OrderDishItemType.DCDishItemTypeCooking);
                        var newOrderItems = listOrderDishes.Select(s => s.ToOrderItemData()).ToList();
                        foreach (var newOrderItem in newOrderItems)
                        {
                            newOrderItem.IsShopCart = false;
                        }
                        orderModel.OrderItems.AddRange(newOrderItems);
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // The full exception text goes to the log, but the caller only gets its
                    // message with the ordering-error prefix.
                    LogUtil.Error("下单错误：" + ex.ToString(), ex);
                    throw new MessageException("下单错误:" + ex.Message);
                }
            }
        }
    }
}
