/*
 * Moves the dishes, certain discounts and fees from the current table's order onto another open
 * table, then voids the source. It first rejects the merge if the source has payments, ticket
 * promos, deposits or is a banquet. It also rejects targets that are group orders, banquets, or
 * not in placing or unconfirmed status. Dishes are cloned with fresh IDs and rebound to the
 * target, which is then rebuilt from the database. The source's cart record is removed and its
 * dish, fee and promo rows are marked with status 0. Its amounts are recalculated and saved, the
 * order is invalidated, logs are written, and a preparing-meal print task is queued. All database
 * work goes through the shared `this.db`.
 */
using System.Linq.Expressions;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.KitchenReceipt;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 将当前台菜品合并至其他台
        /// </summary>
        /// <returns></returns>
        public async Task MergeTabel()
        {
            //1.如果当前台已支付则提示先撤销支付
            if (logic.ExistsPay)
                throw new MessageException("待合并的桌台有支付，请撤销支付再重试");

            //2.如果当前台有票券需要先撤销票券(不能准确定位到使用的是哪一张券)
            if (logic.ConsumptionPromos.Any(it => it.IsUseTicket))
                throw new MessageException("待合并的桌台有票券优惠，请先撤销再重试");

            //3.如果当前台有订金需先撤销
            if (logic.ConsumptionDeposits.Count > 0)
                throw new MessageException("待合并的桌台有订金，请先撤销再重试");

            //4.如果待合并的台的宴席，提示错误
            if (logic.Consumption.BanquetType > 0)
            {
                throw new MessageException("待合并的桌台为宴席，不能并台");
            }

            // Built on `this.db`, so the direct inserts below go through the same database handle
            // as the status updates and saves later in the method.
            var orderBiz = new OrderBusiness(this.db);
            //7.将菜品合并的目标台
            var targetService = await CreateConsumptionServiceFromShopCart(this.param.ToOrderId, this.db);
            // The target's in-memory order model; its identifiers are copied onto every moved
            // dish, promo and fee.
            var targetOrderModel = targetService.OrderLogic;
            if (targetOrderModel.IsGroupOrder) throw new MessageException("目标桌台不能为联台");
            if (targetOrderModel.Consumption.BanquetType > 0) throw new MessageException("目标桌台为宴席，不能并台");

            // Only a target whose main order is still placing or unconfirmed can receive dishes;
            // any other status aborts before anything is written.
            if (targetOrderModel.MainOrder.Order.OrderStatus != DiningOrderStatus.PlacingOrder && targetOrderModel.MainOrder.Order.OrderStatus != DiningOrderStatus.Unconfirmed)
                throw new MessageException("合并到的桌台状态错误");

            //注意: 以下代码是从【分台】借鉴过来的,所有菜品新分配了ID
            //不要直接保存OrderLogic, 而是将 OrderItems 中的每个菜品ADD到【目标台】
            var itemList = new List<PosOrderDishInfo>();
            if (!this.logic.OrderItems.IsNullOrEmpty())
            {
                // Source items get new IDs before cloning, so the copies inserted under the target
                // never reuse the IDs of rows still stored under the source order.
                ConsumptionLogic.SetNewItemId(this.logic.OrderItems); //! 总是这样,DeepCloneByEmit必须否则=是浅拷贝
                var shopCartItems = new List<OrderItemData>();

                foreach (var item in this.logic.OrderItems)
                {
                    // Each item is deep-cloned so rebinding it to the target leaves the source
                    // item unchanged.
                    var tmpItem = item.DeepCloneByEmit();
                    // The clone is rebound to the target's main order, table, consumption and
                    // business date so it is stored as part of the target.
                    tmpItem.OrderId = targetOrderModel.MainOrder.Order.Id;
                    tmpItem.TableId = targetOrderModel.MainOrder.Order.TableId;
                    tmpItem.TableName = targetOrderModel.MainOrder.Order.TableName;
                    tmpItem.ConsumptionId = targetOrderModel.MainOrder.Order.ConsumptionId;
                    tmpItem.ConsumptionSerialNumber = targetOrderModel.MainOrder.Order.ConsumptionSerialNumber;
                    tmpItem.BusinessDate = targetOrderModel.MainOrder.Order.BusinessDate;

                    // Already-ordered dishes are inserted directly as dish rows; dishes still in
                    // the source cart are handed to the target's cart instead.
                    if (!item.IsShopCart)
                    {
                        //★取extra
                        var extraViewModel = tmpItem.BizExtraVm ?? new BusinessLogicCommon.OrderAmountLogic.ExtraVModels.OrderItemBizExtraVModel();

                        // Records where the dish came from, when and by whom in the item's extra
                        // data; `RefreshBizExtra` writes the edited object back onto the clone.
                        extraViewModel.ST_FromTable = this.logic.MainOrder.Order.TableName; //★
                        extraViewModel.ST_FromOrderId = this.logic.MainOrder.Order.Id;
                        extraViewModel.ST_Time = DateTime.Now;
                        extraViewModel.ST_OperatorName = param.OperatorName;
                        tmpItem.RefreshBizExtra(extraViewModel);

                        // Converted to the persisted dish type for the direct insert below.
                        itemList.Add(tmpItem.CopyFrom<PosOrderDishInfo>());
                    }
                    else
                    {
                        shopCartItems.Add(tmpItem);
                    }
                }

                //目标台还是要加到购物车里
                if (!itemList.IsNullOrEmpty())
                {
                    // Only the non-cart dishes collected in `itemList` are inserted here.
                    await orderBiz.CreateAsync(itemList).ConfigureAwait(false);
                }

                if (!shopCartItems.IsNullOrEmpty())
                {
                    // Cart dishes go through the target service so they join its shopping cart
                    // rather than being stored as confirmed dishes.
                    await targetService.AddToShopCart(shopCartItems, false, false, this.db);
                }
                shopCartItems = null;
            }

            //8.将待合并的台折扣、服务费保存到目标台
            foreach (var promo in this.logic.ConsumptionPromos)
            {
                // Only promos with these three codes are copied to the target; promos with any
                // other code are dropped with the source.
                if (promo.PromoCode == 1000006
                     || promo.PromoCode == 1000002
                     || promo.PromoCode == 1000001)
                {
                    // Each copy gets a new snowflake ID, is bound to the target's consumption and
                    // main order, and is stored with status 1.
                    var tmpPromo = promo.DeepCloneByEmit();
                    tmpPromo.Id = SnowFlakeUtil.GetId();
                    tmpPromo.ConsumptionId = targetOrderModel.Consumption.Id;
                    tmpPromo.ConsumptionSerialNumber = targetOrderModel.Consumption.SerialNumber;
                    tmpPromo.OrderId = targetOrderModel.MainOrder.Order.Id;
                    var promoInfo = tmpPromo.CopyFrom<PosConsumptionPromoInfo>();
                    promoInfo.StatusCode = 1;
                    await orderBiz.CreateAsync(promoInfo).ConfigureAwait(false);
                }
            }

            if (!this.logic.OrderFees.IsNullOrEmpty())
            {
                List<PosOrderFeeInfo> feeList = new List<PosOrderFeeInfo>();
                foreach (var item in this.logic.OrderFees)
                {
                    // A fee is skipped when the target already has one with the same code. For
                    // example, if the source has fee codes A and B and the target has A, only B is
                    // inserted.
                    if (targetService.OrderLogic.OrderFees.Exists(it => it.FeeCode == item.FeeCode)) continue;
                    var tmpItem = item.CopyFrom<PosOrderFeeInfo>();
                    tmpItem.Id = SnowFlakeUtil.GetId();
                    tmpItem.OrderId = targetOrderModel.MainOrder.Order.Id;
                    tmpItem.ConsumptionId = targetOrderModel.Consumption.Id;
                    tmpItem.ConsumptionSerialNumber = targetOrderModel.Consumption.SerialNumber;
                    feeList.Add(tmpItem);
                }
                await orderBiz.CreateAsync(feeList).ConfigureAwait(false);
            }

            //9.重新从数据库构建订单信息
            await targetService.RefreshStandShopCart(targetOrderModel.Consumption.Id, this.db, targetOrderModel);

            //.从【当前台】的购物车(正在加菜)中移除记录
            this._shopCartInfo.StatusCode = 0;
            // Deletes the source table's cart record, after its status was set to 0 above.
            await orderBiz.DeleteAsync(this._shopCartInfo);

            //10.当前台设置为已并台
            //---菜品
            var deleteItemIds = this._orderLogic.OrderItems.Select(a => a.Id);
            var deleteFeeIds = this._orderLogic.OrderFees.Select(a => a.Id);
            var deletePromoIds = this._orderLogic.ConsumptionPromos.Select(a => a.Id);

            foreach (var item in logic.Orders)
            {
                // The in-memory source orders, promos and cart are emptied so the recalculation
                // and save below no longer include the moved items.
                item.OrderItems.Clear();
                item.OrderFees.Clear();
            }
            logic.ConsumptionPromos.Clear();
            logic.ClearShopCart();

            // Rows are soft-deleted by setting `StatusCode` to 0 rather than removed; these
            // updates run synchronously.
            this.db.Updateable<PosOrderDishInfo>().SetColumns(t => t.StatusCode == 0).Where(t => deleteItemIds.Contains(t.Id)).ExecuteCommand();
            this.db.Updateable<PosOrderFeeInfo>().SetColumns(t => t.StatusCode == 0).Where(t => deleteFeeIds.Contains(t.Id)).ExecuteCommand();
            this.db.Updateable<PosConsumptionPromoInfo>().SetColumns(t => t.StatusCode == 0).Where(t => deletePromoIds.Contains(t.Id)).ExecuteCommand();

            // Recomputes the source consumption totals from the now-emptied collections before
            // they are saved.
            logic.CalcConsumptionAmount();

            await SaveConsumption(logic, _orderLogic, this.db);
            // Marks the source consumption's order invalid, with a reason text for the merge.
            await ConsumptionService.SetOrderInValid(logic.Consumption.Id, "并台作废原单", false, this.db);
            await SaveOrderOperationLogByOrder(db, LogOperationType.MergeTable, logic, logic.MainOrder, $"并台到:{targetOrderModel.MainOrder.Order.TableName}");

            // Prefix for the dish log naming the source and target tables.
            var oldAllDishes = "从 " + logic.MainOrder.Order.TableName + " 并至 " + targetOrderModel.MainOrder.Order.TableName + "，原台菜品:";
            // Only IDs of directly inserted dishes are collected, so cart dishes moved to the
            // target are not included in the dish log.
            var newItemIds = itemList.Select(it => it.Id);          // 合并后新的菜品ID
            await ConsumptionService.SaveOrderItemLog(db, LogOperationType.MergeTable, orderModel: targetOrderModel
                                                          , itemList: targetService.OrderLogic.OrderItems.Where(it => newItemIds.Contains(it.Id)).ToList()
                                                          , fixedStr: oldAllDishes
                                                          , false);

            #region 并台时 向KDS再次发送备餐任务，将新台 的菜品通知使用门店模式的KDS

            PrintService printService = new PrintService();//批量保存注单打印任务
            printService.OpertionOn = DateTime.Now;//设置打印时间
            // Table, flow number, head count and serial number on the ticket come from the
            // target's first order; the original table comes from the source's first order.
            var order = targetOrderModel.Orders.FirstOrDefault().Order;
            var model = new MergeTablePrintModel()
            {
                OriginalTable = logic.Orders.FirstOrDefault().Order.TableName,
                TargetTable = order.TableName,
                OrderFlowNo = order.FlowNo,
                PeopleNum = $"{order.PeopleNum}人",
                OrderNo = order.SerialNumber,
                OperatorName = param.OperatorName,
                OrderCreateTime = order.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss")
            };
            // Queues a preparing-meal ticket for the merge so kitchen devices learn about the
            // dishes at the new table.
            await printService.AddTicketPrintTask<MergeTablePrintModel>(model, PrintTicketType.PreparingMeal, false, "", this.db);
            // Persists the queued print tasks in one batch through the same database handle.
            await printService.BatchSaveRecord(db);

            #endregion
        }
    }
}
