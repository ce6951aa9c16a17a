/*
 * Copies dishes from existing orders onto tables, splits an order or one dish line, and saves
 * order remarks, all through ConsumptionLogic and the shop cart of a ConsumptionService. CopyOrder
 * and SplitOrderToTable reset or regenerate item flags and then hand the items to
 * StandartSaveOrder, which persists them and handles stock and kitchen printing. Every method
 * writes through the SqlSugarClient it is given. Shop-cart items are only changed in memory, while
 * ordered items are saved straight away.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 复制点单
        /// </summary>
        /// <param name="param"></param>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        /// <inheritdoc cref="CopyOrderModel"/>
        public async Task<bool> CopyOrder(CopyOrderModel param, ConsumptionLogic logic, SqlSugarClient db)
        {
            // Group orders are rejected before any table is touched.
            if (logic.IsGroupOrder) throw new MessageException("联台订单不允许复制");
            var orderBusiness = new OrderBusiness(db);

            foreach (var (sourceTableId, sourceOrderId) in param.TableOrderIdMaps)
            {
                // Picks the items linked to the source order and deep-clones them, so resetting
                // fields and flags below leaves the original order's items unchanged.
                var items = logic.OrderItems.Where(t => t.GetItemAllDishItemId().Contains(sourceOrderId)).ToList()
                    .DeepCloneByEmit();//菜品数据克隆
                var tableInfo = DataCache.Instance.GetTableById(sourceTableId);
                var tableOrder = (await orderBusiness.FindTableOrderList(sourceTableId, sourceOrderId, true)).FirstOrDefault();
                // The table's first order record must carry the same OrderId, or no record must be
                // missing, otherwise the table changed since the caller read it. Passing this
                // check also guarantees tableOrder is non-null for the loop below.
                if (tableOrder?.OrderId != sourceOrderId)
                {
                    throw new MessageException($"桌台[{tableInfo.TableName}]状态已发生变化！");
                }
                //整理菜品
                var addItems = new List<OrderItemData>();
                foreach (var item in items)
                {
                    //获取菜品原价,因门店可以询价点单,强制要计算出当前餐段当前渠道的价格
                    var dishPriceModal = BusinessLogicBiz.FindDishPriceViewList(sourceTableId, [item.ItemId],
                            ChannelType.堂食POS).FirstOrDefault();
                    // The price is looked up for the dine-in POS channel at the current time slot.
                    // A missing dish, spec or sale info gives 0.
                    var saleInfo = dishPriceModal?.GetSaleInfo(dishPriceModal.Specs
                        .FirstOrDefault(id => id.SpecId == item.SpecId));
                    var specPrice = saleInfo?.SalePrice ?? 0;
                    //更新菜品原价
                    if (specPrice > 0) item.ItemOriginPrice = specPrice + item.PackageAddPrice;

                    var allItems = new List<OrderItemData>();
                    // Flattens the dish together with all its sub-items, so the resets below also
                    // reach package components.
                    OrderModel.GetItemAllSubItems(allItems, item, true, true);

                    foreach (var subItem in allItems)
                    {
                        // Reminder, call-up and crossed state are cleared so the copies start like
                        // fresh dishes.
                        subItem.LastRemindTime = RMSDateTime.MinValue;
                        subItem.LastUrgentRemindTime = RMSDateTime.MinValue;
                        subItem.RemindCount = 0;
                        subItem.UrgentRemindCount = 0;
                        subItem.CallUpTime = RMSDateTime.MinValue;
                        subItem.IsCallUp = 0;
                        subItem.IsCrossed = 0;
                        // Items copied onto an order that has been resettled at least once are
                        // flagged as added after resettlement.
                        subItem.IsAfterResettle = tableOrder.CurrentOrder?.ResettleCount > 0 ? 1 : 0;//后准备标记
                    }

                    addItems.AddRange(allItems);
                }

                foreach (var item in addItems)
                {
                    // Every flattened item gets a new 32-character flag, so the copies never
                    // collide with the source items. The save below selects the items by these
                    // flags.
                    item.GroupUniFlag = Guid.NewGuid().ToString("N");
                }

                if (sourceOrderId == 0)
                {
                    // An order id of 0 means the table has no order, so a new system order is
                    // opened with the table's default head count.
                    var addRet = await OrderService.AddOrderBySingle(new AddOrderVModel
                    {
                        WaiterId = 0,
                        AuthId = param.AuthId,
                        BanquetNum = 0,
                        BusinessTimespanId = DataCache.Instance.GetCurrentBusinessTimespan()?.BusinessTimespanId ?? 0,
                        CreateBy = param.OperatorId,
                        MemberCard = null,
                        OrderSource = OrderSourceType.门店POS,
                        PeopleNum = tableInfo.TablePeopleNum,
                        PropertyType = OrderPropertyType.正常,
                        OrderType = OrderType.系统,
                        TableCardNo = string.Empty,
                        TableId = sourceTableId,
                        TableRemark = string.Empty
                    }, db);
                    sourceOrderId = addRet;
                }

                var posOrderInfo = await orderBusiness.GetByIdAsync<PosOrderInfo>(sourceOrderId);

                var consumptionService = await CreateConsumptionServiceFromShopCart(posOrderInfo.ConsumptionId, db);

                // CopyType 3 only places the copies in the cart. Any other value saves them
                // immediately.
                if (param.CopyType == 3)
                {
                    //会员改单
                    await consumptionService.AddToShopCart(addItems, false, false, db);
                }
                else
                {
                    //转台或补单
                    var targetOrderItems = consumptionService.OrderLogic.GetShopCartItems()
                        .DeepCloneByEmit();
                    await consumptionService.ClearShopCart(db);
                    await consumptionService.AddToShopCart(addItems, false, false, db);

                    await consumptionService.StandartSaveOrder(new OrderDishParam
                    {
                        CheckSaleout = true,//沽清检查
                        IsCrossDish = true, //扣库存并厨打
                        OperatorId = param.OperatorId,
                        OperatorName = param.OperatorName,
                        PrintKitBill = param.CopyType == 1, //补单菜品打印菜品小票
                        PrintTableBill = param.CopyType == 1, //补单菜品打印结账小票
                        IsOrderDish = true,
                        GroupUniKeys = addItems.Select(item => item.GroupUniFlag).ToList()
                    }, db);

                    // Marks the target cart's status before its earlier items are re-added.
                    consumptionService._shopCartInfo.StatusCode = 1;

                    if (!targetOrderItems.IsNullOrEmpty())
                        await consumptionService.AddToShopCart(targetOrderItems, false, false, db);
                }
            }

            return true;
        }

        public async Task SplitOrderToTable(ConsumptionLogic logic, List<OrderModel> originCartOrders, bool isCancel,
            List<string> groupUniKeys,
            SqlSugarClient db)
        {
            // The logic splits the chosen items (by group flag, or undoes a split when isCancel is
            // set) and returns the logic of the order that receives them.
            var orderLogic = logic.SplitOrderToTable(isCancel, groupUniKeys);
            //清理原订单
            foreach (var originCartOrderLogic in originCartOrders)
            {
                // Every original order is marked for update and persisted with its remaining
                // items.
                originCartOrderLogic.DataStatus = RmsProgress.Update;
                await new OrderBusiness(db).UpdateAsync(originCartOrderLogic.Order);
            }

            // Only the first original order is passed to the package event. Duplicate keys in
            // groupUniKeys make ToDictionary throw here.
            var libaoEvent = new OrderAddItemLibaoEvent
            {
                OrderLogic = originCartOrders.FirstOrDefault(),
                GroupUniKeys = groupUniKeys.ToDictionary(key => key, key => false)
            };
            await libaoEvent.Execute(db);

            // The resettle rules are copied before the amount is recalculated, so the new order is
            // priced under the same rules.
            orderLogic.ResettleOrderRules = logic.ResettleOrderRules;
            //重算订单金额
            await orderLogic.CalculateOrderPayAmount(TimeSpanType.AfterSnapshot);
            // The cart is only saved when the split produced items. An empty result is left
            // unsaved.
            if (orderLogic.OrderItems.Count > 0)
            {
                orderLogic.InitShopCart();//初始化购物车
                await StandartSaveOrder(new OrderDishParam
                {
                    CheckSaleout = true,//沽清检查
                    IsCrossDish = true,//跨单菜品,扣库存并厨打
                    OperatorId = orderLogic.OperatorId,
                    OperatorName = orderLogic.OperatorName,
                    PrintKitBill = true,//打印菜品小票
                    PrintTableBill = true,//打印结账小票
                    IsModifyOrder = true,
                    IsOrderDish = true
                }, db);
            }
        }

        /// <summary>
        /// 拆出菜品
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="groupUniFlag"></param>
        /// <param name="splitNum"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task SplitOut(ConsumptionLogic logic, string groupUniFlag, int splitNum, SqlSugarClient db)
        {
            // The line is cloned before splitting so the log keeps its quantity from before the
            // split. An unknown flag does nothing.
            var splitOrderItem = logic.OrderItems.FirstOrDefault(t => t.GroupUniFlag == groupUniFlag)
                ?.DeepCloneByEmit();
            if (splitOrderItem != null)
            {
                var newOrderItems = logic.SplitOrderItem(groupUniFlag, splitNum);
                // Lines still in the cart are only split in memory. Ordered lines are saved
                // without sell-out checks, stock deduction or kitchen tickets, under the user who
                // created the first new line.
                if (!splitOrderItem.IsShopCart)
                {
                    await StandartSaveOrder(logic, new OrderDishParam
                    {
                        CheckSaleout = false, //沽清检查
                        GroupUniKeys = newOrderItems.Select(item => item.GroupUniFlag).ToList(),
                        IsCrossDish = false,
                        OperatorId = newOrderItems.FirstOrDefault().CreatedBy,
                        OperatorName = newOrderItems.FirstOrDefault().CreatedName,
                        PrintKitBill = false,
                        IsOrderDish = false,
                    }, db);

                    //记录操作记录
                    await SaveOrderOperationLogByOrder(db, LogOperationType.子菜品拆单, logic,
                        logic.MainOrder, $"原数量:{splitOrderItem.ItemNum.ToString("g0")},拆出数量:{splitNum}" +
                                         $"   菜品:{splitOrderItem.ItemName}({splitOrderItem.SpecName})x{splitOrderItem.ItemNum.ToString("g0")}");//操作记录
                }
            }
        }

        public async Task SaveOrderRemark(ConsumptionLogic logic, List<string> remarks, SqlSugarClient db)
        {
            // The remarks are applied to the logic first. Each order then updates only its
            // OrderRemark column by Id, which leaves its other fields untouched.
            logic.SetOrderRemarks(remarks);
            var orderBusiness = new OrderBusiness(db);
            foreach (var order in logic.Orders)
            {
                await orderBusiness.UpdateAsync(new PosOrderInfo { OrderRemark = order.Order.OrderRemark, Id = order.Order.Id }, new[] { "OrderRemark" }).ConfigureAwait(false);
            }
        }
    }
}
