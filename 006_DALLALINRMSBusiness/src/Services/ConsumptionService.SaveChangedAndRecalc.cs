/*
 * Recalculates and stores a consumption held in a ConsumptionLogic: a bill made of orders, pays,
 * refunds, coupons and invoice data. It also offers the item operations that feed it: filtering
 * items by dish or type, returning dishes, replacing discounts and removing items after indirect
 * promotions. Several public operations load or receive a ConsumptionLogic, change its OrderModel
 * items in memory, call CalcConsumptionAmount and then pass the logic to the private
 * SaveConsumptionChanged. That method writes orders, child rows, pays, refunds, invoices, coupons,
 * promo data and finally the consumption row through one PosConsumptionBusiness. Child rows are
 * replaced by soft-deleting the stored ones and inserting the current lists, so the in-memory
 * logic decides what is stored. RecalculateCall and RecalculateCallSync regroup flat entity lists
 * by order before calling ConsumptionCalculate.CalcLogic.
 */
using MySqlConnector;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using SqlSugar;
using System.Data;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Sockets;
using DALLALIN.RMS.Business.Common;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using static DALLALIN.RMS.Adaptation.Entities.Consumption_New_BanCai.ExternalPromos.ExternalPromoCalculator;
using Newtonsoft.Json;
using System.Text.Json;
using Azure.Core;
using System;
using System.Threading.Tasks;
using System.Runtime.Caching;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        #region 新版单据缓存
        /// <summary>
        /// The steps run in a background task that the caller does not wait for. The BizExtraVm
        /// column of every order is written first, then the log info is saved, the logic is synced
        /// to the database, and the day-result amounts for date and staffIds are refreshed last.
        /// Each step runs only after the one before it. The returned task is discarded, so the
        /// caller never observes its completion or its exceptions.
        /// </summary>
        private void UpdateOrderConsumption(int date, List<long> staffIds, ConsumptionLogic logic)
        {
            Task.Run(async () =>
            {
                await UpdateConsumption(logic);
                logic.SaveConsumptionLogInfo();
                await logic.SyncToDbAsync();
                // 判定需要刷新一下日结表中的金额
                logic.RefreshDayResult(date, staffIds);
            });
        }

        /// <summary>
        /// Only the BizExtraVm column of each order, located by Id, is written. A fresh
        /// PosOrderInfo carrying just Id and that value is passed together with the column list, so
        /// no other column of the stored row is touched.
        /// </summary>
        private async Task UpdateConsumption(ConsumptionLogic logic)
        {
            var db = DbScoped.SugarScope;
            var orderBusiness = new OrderBusiness(db);
            foreach (var item in logic.Orders)
            {
                await orderBusiness.UpdateAsync<PosOrderInfo>(new PosOrderInfo()
                {
                    Id = item.Order.Id,
                    BizExtraVm = item.Order.BizExtraVm
                }, new[] { E_OrderColumns.BizExtraVm.ToString() });
            }
        }
        #endregion

        /// <summary>
        /// 更新绑定的预定单信息
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="bookInfo"></param>
        private async Task UpdateOrderBookInfo(ConsumptionLogic logic, DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels.BookOrderExtraVModel bookInfo, SqlSugarClient db)
        {
            // Each order first takes the booking id and refreshes its booking extra from bookInfo
            // in memory. Then only BookOrderId and BookOrderExtra are written, so the stored row
            // and the in-memory order agree on these two fields.
            var orderBusiness = new OrderBusiness(db);
            foreach (var item in logic.Orders)
            {
                item.Order.BookOrderId = bookInfo.BookId;
                item.Order.RefreshExtra(bookInfo);
                await orderBusiness.UpdateAsync<PosOrderInfo>(new PosOrderInfo()
                {
                    Id = item.Order.Id,
                    BookOrderId = bookInfo.BookId,
                    BookOrderExtra = item.Order.BookOrderExtra
                },
                    new[] { E_OrderColumns.BookOrderId.ToString(), E_OrderColumns.BookOrderExtra.ToString() }
                    );
            }
        }

        /// <summary>
        /// 不同规则定义，移除的菜品信息
        /// </summary>
        /// <param name="excludeDishs"></param>
        /// <param name="excludeTypeIds"></param>
        public void RemoveOrderItem(List<NameValue<long, string>> excludeDishs, IEnumerable<long> excludeTypeIds, ConsumptionLogic logic)
        {
            // Dish keys are built as "Value1_Value" and compared with "ItemId_SpecId" of each
            // item. For example, an entry with Value1 12 and Value "3" gives "12_3", which matches
            // an item with ItemId 12 and SpecId 3; the HashSet keeps each lookup constant time.
            var excludeDishIds = new HashSet<string>(excludeDishs.Select(t => $"{t.Value1}_{t.Value}"));
            // Every order of the logic is filtered in memory only. Nothing is saved here, so a
            // later recalculation and save are needed to store the result.
            foreach (var order in logic.Orders)
            {
                var orderDetails = order.OrderItems;
                // These are the items that match a listed dish or a listed dish type;
                // they are removed below together with every meal detail and package row.
                var excludeItems = orderDetails.Where(t => excludeDishIds.Contains($"{t.ItemId}_{t.SpecId}") || excludeTypeIds.Contains(t.ItemTypeId))?.ToList();
                foreach (var item in orderDetails)
                {
                    if (
                        excludeItems.Contains(item) ||
                        item.ItemType == OrderDishItemType.MealDetail || item.PackageFlag == OrderDishPackageFlag.Package
                    )
                    {
                        order.RemoveConsumptionItem(item);
                    }
                }
            }
        }
        /// <summary>
        /// 包含的菜品信息
        /// </summary>
        /// <param name="includeDishs"></param>
        /// <param name="includeTypeIds"></param>
        public void IncludeOrderItem(List<NameValue<long, string>> includeDishs, IEnumerable<long> includeTypeIds, ConsumptionLogic logic)
        {
            // Keys use the same "Value1_Value" against "ItemId_SpecId" format as RemoveOrderItem,
            // so both filters read the dish list the same way.
            var includeDishIds = new HashSet<string>(includeDishs.Select(t => $"{t.Value1}_{t.Value}"));

            foreach (var order in logic.Orders)
            {
                // 特殊编辑模式下，包含信息无效，都不能选择
                if (order.Order.PromoPlanEditMode == E_OrderPromoPlanEditMode.NoSelect) continue;
                var orderDetails = order.OrderItems;
                // An item is kept only if its dish key or its type id is listed. With both lists
                // empty, every item of the order is removed.
                var includeItems = orderDetails.Where(t => includeDishIds.Contains($"{t.ItemId}_{t.SpecId}") || includeTypeIds.Contains(t.ItemTypeId)).ToList();
                foreach (var item in orderDetails)
                {
                    // An included item is still removed when it is a meal detail or a package row,
                    // so what remains are listed ordinary items only.
                    if (
                        (!includeItems.Contains(item)) ||
                        item.ItemType == OrderDishItemType.MealDetail || item.PackageFlag == OrderDishPackageFlag.Package
                    )
                    {
                        order.RemoveConsumptionItem(item);
                    }
                }
            }
        }
        /// <summary>
        /// 由支付信息计算金额
        /// </summary>
        /// <param name="consumptionId"></param>
        public Task CalcConsumptionAmountByPayInfo(long consumptionId, ConsumptionLogic logic, bool saveChanged = true)
        {
            // The client comes from the tenant connection that SqlSugar maps to
            // PosConsumptionInfo, so the save below runs on the database that holds the
            // consumption table.
            var db = DbScoped.SugarScope.AsTenant().GetConnectionScopeWithAttr<PosConsumptionInfo>();
            return CalcConsumptionAmountByPayInfo(logic, db, saveChanged);
        }

        public async Task CalcConsumptionAmountByPayInfo(ConsumptionLogic logic, SqlSugarClient db, bool saveChanged = true)
        {
            // With saveChanged false the amounts are recalculated but nothing is stored.
            logic.CalcConsumptionAmount();
            if (saveChanged)
            {
                // _orderLogic is the service field; the private overload builds its own
                // PosConsumptionBusiness on db for all of its writes.
                await SaveConsumptionChanged(logic, _orderLogic, db);
            }
        }
        /// <summary>
        /// 保存消费单信息
        /// </summary>
        /// <param name="logic"></param>
        private async Task SaveConsumptionChanged(ConsumptionLogic logic, OrderBusiness _orderLogic, SqlSugarClient db)
        {
            // Every write of this save goes through this one business object on db, so all rows
            // use the same client.
            var _consumptionLogic = new PosConsumptionBusiness(db);

            _consumptionLogic.Log($"start:保存账单金额:consumptionId={logic.Consumption.Id},Orders={logic.Orders.Count}", "AccountDebug.txt");

            // One stopwatch times each phase and is restarted after the phase's log entry, so each
            // timing shows that phase alone in seconds with three decimals. For example, 1234 ms
            // is logged as 1.234.
            var watch1 = Stopwatch.StartNew();
            _consumptionLogic.Log($"开始保存订单");
            // 保存订单信息
            foreach (var order in logic.Orders)
            {
                // The order row is updated first; its stored fee and dish rows are then
                // soft-deleted and the current lists inserted. This replaces the children as a
                // whole, so an item removed in memory disappears from the table without being
                // tracked one by one.
                await _consumptionLogic.UpdateAsync(order.Order);
                await _consumptionLogic.FakeDeleteByWhereAsync<PosOrderFeeInfo>(t => t.OrderId == order.Order.Id);
                await _consumptionLogic.FakeDeleteByWhereAsync<PosOrderDishInfo>(t => t.OrderId == order.Order.Id);

                _consumptionLogic.Log($"save Order,{order.Order.Id}");

                if (order.OrderFees.Count > 0)
                    await _consumptionLogic.InsertRangeAsync(order.OrderFees);

                if (order.OrderItems.Count > 0)
                    await _consumptionLogic.InsertRangeAsync(order.OrderItems);

                // Banquet rows belong to dish items and are inserted only for the items that carry
                // one.
                if (order.OrderItems.Any(t => t.Banquet != null))
                    await _consumptionLogic.InsertRangeAsync(order.OrderItems.Where(t => t.Banquet != null).Select(t => t.Banquet).ToList());
            }
            _consumptionLogic.Log($"完成保存订单耗时={watch1.ElapsedMilliseconds / 1000.0:F3}");
            watch1.Restart();

            _consumptionLogic.Log($"开始处理支付信息");
            // 保存支付信息
            foreach (var pay in logic.Pays)
            {
                // Each pay follows the same replace pattern. Its refund and fee rows matched by
                // PaymentId are soft-deleted, and at most one of each is inserted again from
                // PayRefund and PayFee.
                await _consumptionLogic.UpdateAsync(pay);
                await _consumptionLogic.FakeDeleteByWhereAsync<PosConsumptionPayRefundInfo>(t => t.PaymentId == pay.Id);
                await _consumptionLogic.FakeDeleteByWhereAsync<PosConsumptionPayFeeInfo>(t => t.PaymentId == pay.Id);
                if (pay.PayRefund != null) await _consumptionLogic.InsertAsync(pay.PayRefund);
                if (pay.PayFee != null) await _consumptionLogic.InsertAsync(pay.PayFee);
            }
            _consumptionLogic.Log($"完成处理支付信息耗时{watch1.ElapsedMilliseconds / 1000.0:F3}");
            watch1.Restart();

            _consumptionLogic.Log($"开始保存退款信息");

            // 保存退款信息
            foreach (var payRefund in logic.PayRefunds)
            {
                // Refund records are updated and their fee rows, matched by PaymentRefundId, are
                // replaced the same way. A null RefundFee leaves the refund with no fee row.
                await _consumptionLogic.UpdateAsync(payRefund);
                await _consumptionLogic.FakeDeleteByWhereAsync<PosConsumptionPayRefundFeeInfo>(t => t.PaymentRefundId == payRefund.Id);
                if (payRefund.RefundFee != null) await _consumptionLogic.InsertAsync(payRefund.RefundFee);

            }
            _consumptionLogic.Log($"完成处理退款信息耗时{watch1.ElapsedMilliseconds / 1000.0:F3}");
            watch1.Restart();
            _consumptionLogic.Log($"开始处理开票信息");

            // 保存开票信息
            {
                // 保存账单的开票信息
                if (logic.Consumption.InvoiceInfo != null)
                    await _consumptionLogic.UpdateAsync(logic.Consumption.InvoiceInfo);

                // 保存订单的开票信息
                foreach (var order in logic.Orders)
                {
                    if (order.Order.InvoiceInfo == null) continue;
                    await _consumptionLogic.UpdateAsync(order.Order.InvoiceInfo);
                }
                // Receipt data of the consumption's customer is updated after the invoice rows,
                // through the same business object.
                await BaseDataBusiness.UpdateReceiptInfo(logic.Consumption.ConsumptionCustomer, _consumptionLogic);
            }

            _consumptionLogic.Log($"完成开票信息耗时{watch1.ElapsedMilliseconds / 1000.0:F3}");
            watch1.Restart();
            // 已经在此完成的操作，就不再重复了，可以在后续的检查过程中继续操作
            logic.ChkChanged = true;

            _consumptionLogic.Log($"开始保存优惠券信息");

            // 保存优惠券
            foreach (var coupon in logic.Coupons)
            {
                // Only the CouponInfo of each coupon is updated; no coupon rows are deleted or
                // inserted here.
                await _consumptionLogic.UpdateAsync(coupon.CouponInfo);
            }
            _consumptionLogic.Log($"完成保存优惠券耗时{watch1.ElapsedMilliseconds / 1000.0:F3}");
            watch1.Restart();

            _consumptionLogic.Log($"开始保存账单");
            // 保存账单
            logic.Consumption.ClearNullablePropertys();
            // 更新始端服务员信息
            if (logic.Orders.Any(t => t.Order.OpenStaffId <= 0) && logic.Orders.Any(t => t.Order.OpenStaffId > 0))
            {
                // This block runs only when some orders lack an opening staff and at least one has
                // one. Those orders take the positive staff id of the first order that has one;
                // for example, orders with OpenStaffId 0 and 7 leave the first with 7. The name is
                // looked up in logic.Staffs and stays null when that staff is not listed.
                var staffId = logic.Orders.FirstOrDefault(t => t.Order.OpenStaffId > 0).Order.OpenStaffId;
                var staffInfo = logic.Staffs.FirstOrDefault(t => t.Id == staffId);
                foreach (var item in logic.Orders.Where(t => t.Order.OpenStaffId <= 0))
                {
                    item.Order.OpenStaffId = staffId;
                    item.Order.OpenStaffName = staffInfo?.StaffName;
                    // These orders were already written in the order loop above, so they are
                    // updated a second time to store the filled staff.
                    await _consumptionLogic.UpdateAsync(item.Order);
                }
            }

            // 处理优惠活动和促销方案信息
            await SaveConsumptionPromoChanged(logic, _consumptionLogic);
            // The consumption row is written last, after its nullable properties are cleared and
            // the promo changes are saved.
            await _consumptionLogic.UpdateAsync(logic.Consumption);
            _consumptionLogic.Log($"完成保存账单{watch1.ElapsedMilliseconds / 1000.0:F3}");
            _consumptionLogic.Log($"end:保存账单金额耗时={watch1.ElapsedMilliseconds / 1000.0:F3}");
        }

        /// <summary>
        /// 保存消费单信息
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="orders"></param>
        /// <param name="pays"></param>
        /// <param name="payRefunds"></param>
        /// <param name="payFees"></param>
        /// <param name="payRefundFees"></param>
        /// <param name="orderFees"></param>
        /// <param name="orderItems"></param>
        public async Task SaveConsumptionChanged(long consumptionId, List<PosOrderInfo> orders, List<PosConsumptionPayInfo> pays, List<PosConsumptionPayRefundInfo> payRefunds, List<PosOrderFeeInfo> orderFees, List<PosOrderDishInfo> orderItems, List<PosConsumptionPayFeeInfo> payFees, List<PosConsumptionPayRefundFeeInfo> payRefundFees)
        {
            // The flat lists are regrouped: each pay gets the refunds whose PaymentId equals its
            // Id, copied into data types with CopyFrom.
            var payVModels = pays.Select(t => new ConsumptionPayVModel()
            {
                Pay = t.CopyFrom<PosConsumptionPayInfo, ConsumptionPayData>(),
                Refunds = payRefunds.Where(x => x.PaymentId == t.Id).Select(x => x.CopyFrom<PosConsumptionPayRefundInfo, ConsumptionPayRefundData>())?.ToList() ?? new List<ConsumptionPayRefundData>(),
            }).ToList();
            // Each order gets the fees and items whose OrderId matches its Id; an order with none
            // gets empty lists.
            var orderVModels = orders.Select(t => new OrderModel(
                t.CopyFrom<PosOrderInfo, OrderData>(),
                orderFees.Where(x => x.OrderId == t.Id).Select(x => x.CopyFrom<PosOrderFeeInfo, OrderFeeData>()).ToList(),
                orderItems.Where(x => x.OrderId == t.Id).Select(x => x.CopyFrom<PosOrderDishInfo, OrderItemData>()).ToList()
                )).ToList();
            // The new logic is built from these view models, then recalculated and saved with
            // saveChanged left at true.
            var logic = new ConsumptionLogic(consumptionId, orderVModels, payVModels);
            await CalcConsumptionAmountByPayInfo(consumptionId, logic);
        }

        /// <summary>
        /// 退菜操作
        /// </summary>
        /// <param name="orders"></param>
        /// <param name="user"></param>
        /// <param name="consumptionId"></param>
        /// <param name="returnItems"></param>
        /// <returns></returns>
        public async Task<(List<int> ret, bool isFree)> ReturnOrderItem(List<OrderModel> orders, BusinessLogicCommon.POSBiz.Models.LoginInfo user, long consumptionId, Dictionary<long, decimal> returnItems)
        {
            // The logic is loaded for the consumption with the ids of the items to return, and its
            // amounts are initialised before any check runs.
            var logic = await (new DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic(DbScoped.SugarScope, consumptionId, returnItems?.Keys.ToArray())).InitAmountInfoAsync();
            // Candidates are plain dishes that are not package rows, are not yet returned, and are
            // listed in returnItems.
            List<OrderItemData> returnOrderItems = orders.SelectMany(o => o.OrderItems).Where(t => t.ItemType == OrderDishItemType.Dish && t.PackageFlag != OrderDishPackageFlag.Package && t.IsReturn == 0 && returnItems.ContainsKey(t.Id)).ToList();
            // With no candidate, the result is four zero flags and isFree false, and nothing is
            // recalculated or saved.
            if (returnOrderItems.Count == 0) return (new() { 0, 0, 0, 0 }, false);

            #region 营销检查COPY
            // ret is the four-flag list from DishReturnPromotionCheck. The second tuple value is
            // the IsFree flag of the first candidate, where 1 means true.
            List<int> ret = await DishReturnPromotionCheck(logic, returnOrderItems);

            if (ret.Sum(t => t) == 0)
            {
                var item = returnOrderItems.FirstOrDefault(t => t.ReturnAuthId == user.StaffId && !returnItems.ContainsKey(t.Id));
                if (item != null)
                {
                    return (new() { 0, 0, 0, 0 }, returnOrderItems.First().IsFree == 1);
                }
            }
            return (ret, returnOrderItems.First().IsFree == 1);
            #endregion
        }
        public async Task<List<int>> DishReturnPromotionCheck(DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic logic, List<OrderItemData> returnOrderItems)
        {
            // The recalculation and save at the end happen only when the consumption amount was
            // above zero before any item was touched.
            bool changeFlag = logic.Consumption.ConsumptionAmount > 0;
            // Flag positions work as follows. Index 3 marks a closed account. Index 2 marks a
            // non-free item on an order whose print status is in range and not NotPrinted. Index 0
            // is set whenever either of those is set, and index 1 stays 0 here.
            List<int> ret = new List<int>() { 0, 0, 0, 0 };
            // Candidates are handled one order at a time, and each order's promotion data is
            // refreshed into its promo plan before its items are inspected.
            foreach (var order in returnOrderItems.GroupBy(t => t.OrderId))
            {
                var orderId = order.Key;
                await logic.RefreshPromotionToPromoPlanInfo(orderId);
                var orderModel = logic.Orders.First(t => t.Order.Id == orderId);

                var item = orderModel.OrderItems.Where(t => t.IsReturn == 0 && returnOrderItems.Select(x => x.Id).Contains(t.Id))?.FirstOrDefault();

                // The closed check reads AccountStatus from the first candidate of the group, not
                // from the order row.
                if ((E_AccountStatus)order.First().AccountStatus == E_AccountStatus.Closed)
                {
                    ret[3] = 1;
                    ret[0] = 1;
                }

                if (item.IsFree != 1 && !orderModel.Order.OrderPrintStatus.IsEnumOutOfRange() && orderModel.Order.OrderPrintStatus != E_OrderPrintStatus.NotPrinted)
                {
                    ret[2] = 1;
                    ret[0] = 1;
                }

                // Items of the order that cannot be returned are collected. For each of them, the
                // order drops the candidate item, then every item of this order with the same
                // ItemId or contained in that item's CollectionItems.
                var affectedItems = orderModel.OrderItems.Where(t => !t.CanReturnDish)?.ToList();
                foreach (var returnItem in affectedItems)
                {
                    orderModel.RemoveConsumptionItem(item);

                    var deleteitems = logic.Orders.SelectMany(t => t.OrderItems).Where(x => (x.ItemId == returnItem.ItemId || returnItem.CollectionItems.Contains(x)) && x.OrderId == orderId).ToList();
                    deleteitems.ForEach(t => orderModel.RemoveConsumptionItem(t));
                }
                // The model is written back at the index of the order with the same Id in
                // logic.Orders.
                logic.Orders[logic.Orders.IndexOf(logic.Orders.First(t => t.Order.Id == orderId))] = orderModel;
            }

            if (changeFlag)
            {
                logic.CalcConsumptionAmount();
                await SaveConsumptionChanged(logic, _orderLogic, DbScoped.SugarScope);
            }

            return ret;
        }

        #region 折数替换-涉及活动检查


        /// <summary>
        /// 替换菜品折数
        /// </summary>
        /// <param name="orders"></param>
        /// <param name="discount"></param>
        public async Task<List<int>> UpdateOrderItemDisctountData(List<OrderModel> orders, string discount, List<long> itemIds, ConsumptionLogic logic, List<PosOrderInfo> invalidOrders)
        {
            // changeFlag turns true as soon as one item's discount is set. Without it, the method
            // returns the zero flags and neither recalculates nor saves.
            var changeFlag = false;
            var ret = new List<int>() { 0, 0, 0, 0 };
            foreach (var order in orders)
            {
                // Only listed items that allow returning get the new discount; the rest keep their own.
                var items = order.OrderItems.Where(t => t.CanReturnDish && itemIds.Contains(t.Id)).ToList();
                if (items.Any())
                {
                    var newItems = items.ToList();
                    foreach (var item in newItems)
                    {
                        // The discount text is parsed with decimal.Parse under the current
                        // culture, once per matched item. Text that does not parse throws
                        // FormatException, but only when at least one item matches.
                        item.Discount = decimal.Parse(discount);
                        changeFlag = true;
                    }
                }
            }

            if (!changeFlag)
            {
                return ret;
            }
            logic.CalcConsumptionAmount();
            await SaveConsumptionChanged(logic, _orderLogic, DbScoped.SugarScope);

            // The flags returned by this method are always the four zeros created at the start.
            return ret;
        }
        #endregion

        private (List<OrderModel> orders, List<PosConsumptionPayInfo> pays) GenerateByProcedure(long consumptionId, string[] orderIds)
        {
            // The consumption row is loaded first because its OrderShopId selects the shop for
            // both procedure calls.
            var consumption = GetById<PosConsumptionInfo>(consumptionId);

            var res = HelpersProcedure.GetOrdersBy(consumption.OrderShopId, orderIds);

            var payDetails = HelpersProcedure.GetPaysBy(consumption.OrderShopId, consumptionId);

            var VMs = new List<OrderModel>();

            foreach (var order in res.orders)
            {
                // One OrderModel is built per returned order, holding the fees and items that
                // carry its OrderId.
                OrderModel vm = new OrderModel(
                    order,
                    res.orderFees.Where(x => x.OrderId == order.Id)?.ToList(),
                    res.orderItems.Where(x => x.OrderId == order.Id)?.ToList()
                    );

                VMs.Add(vm);
            }

            return (VMs, payDetails);
        }


        /// <summary>
        /// 移除部分项目（用于处理间接促销结果的移除逻辑）
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="removedShopCartItems"></param>
        /// <returns></returns>
        public async Task RemoveOrderItem(long consumptionId, List<OrderItemData> removedShopCartItems)
        {
            //加载基础数据
            var context = DbScoped.SugarScope;
            var logic = await(new DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic(context, consumptionId, removedShopCartItems?.Select(t => t.Id)?.ToArray())
            { IsRemovePromo = false }).InitAmountInfoAsync();
        }

        public async Task<OrderModel> RemoveOrderItem(long consumptionId, List<OrderItemData> removedShopCartItems, List<PosOrderInfo> invalidOrders, List<RecalcPromoPlanModel> promoPlans)
        {
            OrderModel ret = null;
            var context = DbScoped.SugarScope;
            // The logic is loaded with IsRemovePromo false and given the row ids of the removed
            // items.
            var logic = (await(new DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic(context, consumptionId, removedShopCartItems?.Select(t => t.Id)?.ToArray()) { IsRemovePromo = false }).InitAmountInfoAsync());
            try
            {
                // Each promo plan builds its configs before any item is removed, because
                // SpecialRecalculateEachItem below receives these plans.
                promoPlans.ForEach(x => x.BuildPromoPlanInfoConfigs());

                var hasChange = false;
                // Matching below uses ItemId, not the row Id, so every row of the same dish in an
                // order is affected.
                var itemIds = removedShopCartItems.Select(t => t.ItemId);
                foreach (var order in logic.Orders.Where(t => t.OrderItems.Any(t => itemIds.Contains(t.ItemId))))
                {
                    var orderModel = order;
                    var items = orderModel.OrderItems.Where(t => !t.CanReturnDish && itemIds.Contains(t.ItemId))?.ToList();
                    var positiveList = new List<long>();
                    var negativeList = new List<long>();
                    foreach (var returnItem in items)
                    {
                        // positiveList and negativeList grow across the loop, so each
                        // HandleOrderItemChanged call sees every item id classified so far in this
                        // order.
                        if (returnItem.ItemPriceFlowType == E_ItemPriceFlowType.Positive)
                        {
                            positiveList.Add((long)returnItem.ItemId);
                        }
                        else
                        {
                            negativeList.Add((long)returnItem.ItemId);
                        }
                        // The rows removed with each item are those of the same order that share
                        // its ConsumptionCombineSet or its ItemId.
                        var deleteitems = logic.Orders.SelectMany(t => t.OrderItems).Where(x => (x.ConsumptionCombineSet == returnItem.ConsumptionCombineSet || x.ItemId == returnItem.ItemId) && x.OrderId == order.Order.Id).ToList();
                        foreach (var item in deleteitems)
                        {
                            orderModel.RemoveConsumptionItem(item);
                        }
                        HandleOrderItemChanged(orderModel, positiveList, negativeList);
                        HandleEnergyValue(orderModel.OrderItems);

                        // SpecialRecalculateEachItem runs once per removed item, each time with
                        // the full items list of this order.
                        await SpecialRecalculateEachItem(logic.Consumption, orderModel, orderModel.PromoPlanInfo, items, invalidOrders, promoPlans);
                    }
                    logic.Orders[logic.Orders.IndexOf(logic.Orders.First(t => t.Order.Id == orderModel.Order.Id))] = orderModel;
                    ret = orderModel;
                    hasChange = true;
                }
                // When no order contained a removed ItemId, null is returned and nothing is saved.
                if (!hasChange)
                {
                    return ret;
                }

                await SaveConsumptionChanged(logic, _orderLogic, DbScoped.SugarScope);
            }
            catch (Exception ex)
            {
                // Any failure, including one from the save, is rethrown as a ServiceException
                // carrying only the original message.
                throw new ServiceException(ex.Message);
            }
            // ret is the last order model that was changed.
            return ret;
        }

        public async Task<(OrderModel, PosOrderInfo)> RemoveOrderItemWithProc(long consumptionId, List<OrderItemData> removedShopCartItems, List<PosOrderInfo> invalidOrders, List<RecalcPromoPlanModel> promoPlans)
        {
            PosOrderInfo posOrderInfo = null;
            OrderModel ret = null;
            var context = DbScoped.SugarScope;
            var logic = (await(new DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic(context, consumptionId, removedShopCartItems?.Select(t => t.Id)?.ToArray()) { IsRemovePromo = false }).InitAmountInfoAsync());

            try
            {
                promoPlans.ForEach(x => x.BuildPromoPlanInfoConfigs());

                var itemIds = removedShopCartItems.Select(t => t.ItemId);
                foreach (var order in logic.Orders.Where(t => t.OrderItems.Any(t => itemIds.Contains(t.ItemId))))
                {
                    posOrderInfo = order.Order;
                    var orderModel = order;
                    // Promotion data is refreshed into the order's promo plan before any item is
                    // removed.
                    await orderModel.RefreshPromotionToPromoPlanInfo();
                    var items = orderModel.OrderItems.Where(t => !t.CanReturnDish && itemIds.Contains(t.ItemId))?.ToList();

                    // A row of this order is dropped when its ItemId is one of the removed ItemIds
                    // or belongs to a collection item of a non-returnable matched row. A null
                    // CollectionItems counts as empty.
                    var deleteitems = logic.Orders.SelectMany(t => t.OrderItems).Where(x => (itemIds.Contains(x.ItemId) || items.SelectMany(t => t.CollectionItems ?? new List<OrderItemData>(0)).Select(t => t.ItemId).Contains(x.ItemId)) && x.OrderId == order.Order.Id).ToList();
                    foreach (var item in deleteitems)
                    {
                        orderModel.RemoveConsumptionItem(item);
                    }
                    HandleEnergyValue(orderModel.OrderItems);

                    logic.Orders[logic.Orders.IndexOf(logic.Orders.First(t => t.Order.Id == orderModel.Order.Id))] = orderModel;
                    ret = orderModel;
                }

                // The save runs even when no order matched; in that case null and null are
                // returned.
                await SaveConsumptionChanged(logic, _orderLogic, DbScoped.SugarScope);
            }
            catch (Exception ex)
            {
                throw new ServiceException(ex.Message);
            }
            // Both values come from the last matched order.
            return (ret, posOrderInfo);
        }

        public async Task<(OrderModel, PosOrderInfo)> RemoveOrderItemWithProc(ConsumptionLogic logic, List<OrderItemData> removedShopCartItems, List<PosOrderInfo> invalidOrders, List<RecalcPromoPlanModel> promoPlans)
        {
            PosOrderInfo posOrderInfo = null;
            OrderModel? ret = null;
            // The settings service for the consumption's company is fetched up front. It is read
            // only after all orders are changed, to check the digital currency switch.
            INacsSettingsConfigService configService = ConsumptionLogicUtil.VirtualConsumptionCallBack(logic.Consumption.CompanyId);
            try
            {
                promoPlans.ForEach(x => x.BuildPromoPlanInfoConfigs());

                var itemIds = removedShopCartItems.Select(t => t.ItemId);
                foreach (var order in logic.Orders.Where(t => t.OrderItems.Any(t => itemIds.Contains(t.ItemId))))
                {
                    posOrderInfo = order.Order;
                    var orderModel = order;
                    await orderModel.RefreshPromotionToPromoPlanInfo();
                    // Before removal, the order's normal promo plan items are copied into
                    // CrossPromoItems of the customer promo data, with PromoId as the group text
                    // and the current scopes. Each promo item's OrderItemScopes then takes
                    // ScopeItemsAfterChange. Every matched order overwrites CrossPromoItems, so
                    // the last one with promo items is kept.
                    if (!orderModel.NormalPromoPlanInfoPromoItems.IsNullOrEmpty())
                    {
                        logic.Consumption.CustomerPromoData.CrossPromoItems = orderModel.NormalPromoPlanInfoPromoItems.Select(t => new BusinessLogicCommon.OrderAmountLogic.ConsumptionPromoData()
                        {
                            ItemGroup = t.PromoId.ToString(),
                            AvailableItemIds = t.OrderItemScopes,
                            ItemGroupUniFlag = t.ItemGroupUniFlag
                        })?.ToList();
                        orderModel.NormalPromoPlanInfoPromoItems.ForEach(t => t.OrderItemScopes = t.ScopeItemsAfterChange);
                    }
                    var items = orderModel.OrderItems.Where(t => !t.CanReturnDish && itemIds.Contains(t.ItemId))?.ToList();

                    var deleteitems = logic.Orders.SelectMany(t => t.OrderItems).Where(x => (itemIds.Contains(x.ItemId) || items.SelectMany(t => t.CollectionItems ?? new List<OrderItemData>(0)).Select(t => t.ItemId).Contains(x.ItemId)) && x.OrderId == order.Order.Id).ToList();
                    foreach (var item in deleteitems)
                    {
                        orderModel.RemoveConsumptionItem(item);
                    }
                    HandleEnergyValue(orderModel.OrderItems);

                    logic.Orders[logic.Orders.IndexOf(logic.Orders.First(t => t.Order.Id == orderModel.Order.Id))] = orderModel;
                    ret = orderModel;
                    // After removal, the copy is made again only when the order now has promo
                    // items and CrossPromoItems is still null or empty.
                    if (!orderModel.NormalPromoPlanInfoPromoItems.IsNullOrEmpty() && logic.Consumption.CustomerPromoData.CrossPromoItems.IsNullOrEmpty())
                    {
                        logic.Consumption.CustomerPromoData.CrossPromoItems = orderModel.NormalPromoPlanInfoPromoItems.Select(t => new BusinessLogicCommon.OrderAmountLogic.ConsumptionPromoData()
                        {
                            ItemGroup = t.PromoId.ToString(),
                            AvailableItemIds = t.OrderItemScopes,
                            ItemGroupUniFlag = t.ItemGroupUniFlag
                        })?.ToList();
                        orderModel.NormalPromoPlanInfoPromoItems.ForEach(t => t.OrderItemScopes = t.ScopeItemsAfterChange);
                    }
                }
                #region 业务逻辑补充

                // When the switch is on, digital currency refunds run before the save: first for
                // the consumption as a whole, using a company and shop entity service, then for
                // its orders, using an order service for the consumption id.
                if (await configService.GetPayAppDigitalCurrencySwitch())
                {
                    var service = DbScoped.SugarScope.CreateEntityService(logic.Consumption.CompanyId, logic.Consumption.OrderShopId);
                    var service2 = DbScoped.SugarScope.CreateOrderEntityService(logic.Consumption.Id);

                    await LogicAggregation.SystemAutoDigitalVoucherRefundService.RefundDigitalCurrencyForWholeConsumptionReturned(logic.Consumption, service, AuthenticationUtility.CurrentSession);
                    await LogicAggregation.SystemAutoDigitalVoucherRefundService.RefundDigitalCurrencyForWholeOrderReturned(logic.Orders.Select(t => t.Order).ToList(), service2,   AuthenticationUtility.CurrentSession);

                }
                // The save runs whether or not any order matched.
                await SaveConsumptionChanged(logic, _orderLogic, DbScoped.SugarScope);
                #endregion
            }
            catch (Exception ex)
            {
                throw new ServiceException(ex.Message);
            }
            return (ret, posOrderInfo);
        }


        /// <summary>
        /// The flat fee, item and coupon lists are grouped into dictionaries keyed by OrderId or
        /// PosConsumptionId, and an order with no rows has no key. For example, fees of orders 5, 5
        /// and 9 become {5: two fees, 9: one fee}.
        /// </summary>
        private async Task<ConsumptionLogic.Responses.ConsumptionCalResult> RecalculateCall(List<OrderModel> logic, List<PosOrderFeeInfo> posOrderFeeInfos, List<PosOrderDishInfo> posOrderItemInfos, List<PosConsumptionPayInfo> posConsumptionPayInfos, List<PosConsumptionPayRefundInfo> posConsumptionPayRefundInfos, PosConsumptionInfo posConsumptionInfo, List<PosConsumptionCouponInfo> posConsumptionCouponInfos, List<RecalcPromoPlanModel> recalcPromoPlanModels, List<PosOrderInfo> invalidOrders, bool brefreshPromotion)
        {
            Dictionary<long, List<PosOrderFeeInfo>> posOrderFeeInfoGroups = posOrderFeeInfos.GroupBy(t => t.OrderId).ToDictionary(t => t.Key, t => t.ToList());
            Dictionary<long, List<PosConsumptionCouponInfo>> posConsumptionCouponInfoGroups = posConsumptionCouponInfos.GroupBy(t => t.PosConsumptionId).ToDictionary(t => t.Key, t => t.ToList());
            Dictionary<long, List<PosOrderDishInfo>> posOrderItemInfosGroups = posOrderItemInfos.GroupBy(t => t.OrderId).ToDictionary(t => t.Key, t => t.ToList());
            List<PosOrderInfo> posOrderInfos = logic.Select(t => t.Order)?.ToList();
            // Every order gets a key here, holding the plans whose OrderId matches, possibly an
            // empty list. A repeated order Id makes ToDictionary throw ArgumentException.
            Dictionary<long, List<RecalcPromoPlanModel>> recalcPromoPlanGroups = posOrderInfos.ToDictionary(t => t.Id, t => recalcPromoPlanModels.Where(x => x.OrderId == t.Id)?.ToList());
            // Plans not tied to a single order are given in full to every order.
            Dictionary<long, List<RecalcPromoPlanModel>> recalcPromoPlanForMultiOrderPromoGroups = posOrderInfos.ToDictionary(t => t.Id, t => recalcPromoPlanModels.Where(x => !x.BelongSingleOrderPromo)?.ToList());
            // Pay amounts are computed as cancelled with activity amounts reduced, and the
            // calculator is allowed to retry by itself when an exception occurs.
            var callResult = (await ConsumptionCalculate.CalcLogic(posConsumptionInfo, posConsumptionPayInfos, posConsumptionPayRefundInfos, posOrderInfos, posOrderFeeInfoGroups, posOrderItemInfosGroups, posConsumptionCouponInfoGroups, recalcPromoPlanGroups, recalcPromoPlanForMultiOrderPromoGroups, invalidOrders, brefreshPromotion, CalcPayAmountAsCancel: E_CalcPayAmountAsCancel.CancelAndReduceActivityAmount, autoSpecialRetryRecalculateWhenOccurException: true));
            // The results are synced onto the same PosOrderInfo objects taken from the models, so
            // callers see them through their OrderModels.
            await callResult.SyncLogicResult(posOrderInfos);
            return callResult;
        }
        /// <summary>
        /// It follows the same steps as RecalculateCall but blocks on Result and Wait(), so an
        /// exception from the calculation arrives wrapped in an AggregateException.
        /// </summary>
        private ConsumptionLogic.Responses.ConsumptionCalResult RecalculateCallSync(List<OrderModel> logic, List<PosOrderFeeInfo> posOrderFeeInfos, List<PosOrderDishInfo> posOrderItemInfos, List<PosConsumptionPayInfo> posConsumptionPayInfos, List<PosConsumptionPayRefundInfo> posConsumptionPayRefundInfos, PosConsumptionInfo posConsumptionInfo, List<PosConsumptionCouponInfo> posConsumptionCouponInfos, List<RecalcPromoPlanModel> recalcPromoPlanModels, List<PosOrderInfo> invalidOrders, bool brefreshPromotion)
        {
            Dictionary<long, List<PosOrderFeeInfo>> posOrderFeeInfoGroups = posOrderFeeInfos.GroupBy(t => t.OrderId).ToDictionary(t => t.Key, t => t.ToList());
            Dictionary<long, List<PosConsumptionCouponInfo>> posConsumptionCouponInfoGroups = posConsumptionCouponInfos.GroupBy(t => t.PosConsumptionId).ToDictionary(t => t.Key, t => t.ToList());
            Dictionary<long, List<PosOrderDishInfo>> posOrderItemInfosGroups = posOrderItemInfos.GroupBy(t => t.OrderId).ToDictionary(t => t.Key, t => t.ToList());
            List<PosOrderInfo> posOrderInfos = logic.Select(t => t.Order)?.ToList();
            Dictionary<long, List<RecalcPromoPlanModel>> recalcPromoPlanGroups = posOrderInfos.ToDictionary(t => t.Id, t => recalcPromoPlanModels.Where(x => x.OrderId == t.Id)?.ToList());
            Dictionary<long, List<RecalcPromoPlanModel>> recalcPromoPlanForMultiOrderPromoGroups = posOrderInfos.ToDictionary(t => t.Id, t => recalcPromoPlanModels.Where(x => !x.BelongSingleOrderPromo)?.ToList());
            var callResult = ConsumptionCalculate.CalcLogic(posConsumptionInfo, posConsumptionPayInfos, posConsumptionPayRefundInfos, posOrderInfos, posOrderFeeInfoGroups, posOrderItemInfosGroups, posConsumptionCouponInfoGroups, recalcPromoPlanGroups, recalcPromoPlanForMultiOrderPromoGroups, invalidOrders, brefreshPromotion, CalcPayAmountAsCancel: E_CalcPayAmountAsCancel.CancelAndReduceActivityAmount, autoSpecialRetryRecalculateWhenOccurException: true).Result;
            callResult.SyncLogicResult(posOrderInfos).Wait();
            return callResult;
        }
    }
}
