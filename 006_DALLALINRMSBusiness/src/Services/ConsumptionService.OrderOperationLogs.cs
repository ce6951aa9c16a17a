/*
 * Writes operation logs for consumptions and their orders, and saves a shopping-cart consumption
 * the first time it is set up. The two static log helpers build OrderOperationLogParam records
 * from a ConsumptionLogic and pass each one to BaseService.SaveOrderOperationLog.
 * RefreshDishArticle runs RecalculateConsumptionLogic inside ExecuteAmountLogic. For a shop-cart
 * main order that is not yet linked, that method stores the consumption, orders, fees and
 * promotions. It then writes the consumption id back to the cart row, refreshes the cart and
 * reloads promotions from _orderLogic.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.Utils;
using DALLALIN.RMS.Common;
using System.Text;
using SqlSugar;
using SqlSugar.Extensions;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费单服务
    /// </summary>
    public partial class ConsumptionService
    {
        /// <summary>
        /// 写操作日志
        /// </summary>
        /// <param name="db"></param>
        /// <param name="operationType"></param>
        /// <param name="logic"></param>
        /// <param name="order"></param>
        /// <param name="content"></param>
        /// <param name="operationTime"></param>
        /// <returns></returns>
        public static async Task SaveOrderOperationLogByOrder(SqlSugarClient db, LogOperationType operationType, ConsumptionLogic logic, OrderModel order, string content,
            DateTime? operationTime)
        {
            // The log content is the operation type's description, a space, then content, and a
            // null operationTime falls back to RMSDateTime.Now.
            await BaseService.SaveOrderOperationLog(db, new OrderOperationLogParam
            {
                LogLevel = PosOperationLogLevel.Order,
                OperationType = operationType,
                ConsumptionId = logic.Consumption.Id,
                ConsumptionSerialNumber = logic.Consumption.SerialNumber,
                OrderId = order.Order.Id,
                OrderSerialNumber = order.Order.SerialNumber,
                OperationTime = operationTime ?? RMSDateTime.Now,
                Content = operationType.GetDescription() + " " + content
            });
        }

        /// <summary>
        /// 写菜品操作日志
        /// </summary>
        /// <param name="db"></param>
        /// <param name="operationType"></param>
        /// <param name="logic"></param>
        /// <param name="items"></param>
        /// <param name="content"></param>
        /// <param name="isReplaceContent"></param>
        /// <returns></returns>
        public static async Task SaveOrderItemOperationLogByOrders(SqlSugarClient db, LogOperationType operationType, ConsumptionLogic logic, List<OrderItemData> items,
            string content = "", bool isReplaceContent = false)
        {
            // When items is null or empty, no item-level record is written; a single order-level
            // log goes against logic.MainOrder with the current time.
            if (items.IsNullOrEmpty())
            {
                await SaveOrderOperationLogByOrder(db, operationType, logic, logic.MainOrder, content, null);
                return;
            }

            // Grouping by OrderId gives one log record per order, so items from orders 5, 5 and 7
            // produce two records.
            var dicItems = items.GroupBy(p => p.OrderId).ToDictionary(p => p.Key, p => p.ToList());
            var keys = dicItems.Keys;
            foreach (var orderId in keys)
            {
                var ls = dicItems[orderId];
                // When the order id is not in logic.Orders, order is null and the record falls
                // back to the grouped key for OrderId.
                var order = logic.Orders.Find(v => v.Order.Id == orderId);
                var orderLog = new OrderOperationLogParam
                {
                    LogLevel = PosOperationLogLevel.OrderItem,
                    OperationType = operationType,
                    ConsumptionId = logic.Consumption.Id,
                    ConsumptionSerialNumber = logic.Consumption.SerialNumber,
                    OrderId = order?.Order?.Id ?? orderId,
                    OrderSerialNumber = logic.Consumption.SerialNumber,
                    OrderItemId = 0,
                    GroupUniFlag = string.Empty,
                    Content = string.Empty,
                };

                // In replace mode the item list is left out and only the description and content
                // are joined with a full-width colon.
                if (isReplaceContent)
                {
                    orderLog.Content = operationType.GetDescription() + "：" + content;
                }
                else
                {
                    var sb = new StringBuilder($"{operationType.GetDescription()}：");
                    sb.Append(content);
                    var itemStr = new List<string>() { };
                    // Only items with IsCall equal to 0 are listed. If no item in the group
                    // qualifies, the record is still saved with just the description and content.
                    foreach (var dalSub in ls.Where(p => p.IsCall == 0))
                    {
                        // Each item is rendered as name(spec)xquantity, for example Rice(Large)x2,
                        // and gets a waiting-call mark when IsCallUp is 1.
                        var iteJson = new StringBuilder($"{dalSub.ItemName}({dalSub.SpecName})x{dalSub.ItemNum.ToString("g0")}");
                        if (dalSub.IsCallUp == 1)
                        {
                            iteJson.Append("(等叫)");
                        }
                        if (!dalSub.BoxItems.IsNullOrEmpty())
                        {
                            iteJson.Append("【餐盒:");
                            foreach (var skuSub in dalSub.BoxItems)
                            {
                                iteJson.Append($"{skuSub.ItemName}({skuSub.SpecName})x{skuSub.ItemNum.ToFixDishNum()}，");
                            }
                            // Each box item adds a trailing full-width comma, and this drops the
                            // last one before the bracket closes. The block only runs for a
                            // non-empty list, so there is always a comma to remove. The cook and
                            // feed blocks below follow the same pattern.
                            iteJson.Remove(iteJson.Length - 1, 1);
                            iteJson.Append("】");
                        }

                        if (!dalSub.CookItems.IsNullOrEmpty())
                        {
                            iteJson.Append("【做法:");
                            foreach (var skuSub in dalSub.CookItems)
                            {
                                iteJson.Append($"{skuSub.ItemName}x{skuSub.ItemNum.ToFixDishNum()}，");
                            }
                            iteJson.Remove(iteJson.Length - 1, 1);
                            iteJson.Append("】");
                        }

                        if (!dalSub.FeedItems.IsNullOrEmpty())
                        {
                            iteJson.Append("【加料:");
                            foreach (var skuSub in dalSub.FeedItems)
                            {
                                iteJson.Append($"{skuSub.ItemName}x{skuSub.ItemNum.ToFixDishNum()}，");
                            }
                            iteJson.Remove(iteJson.Length - 1, 1);
                            iteJson.Append("】");
                        }
                        itemStr.Add(iteJson.ToStr());
                    }
                    // The rendered items are joined with the Chinese enumeration comma after the
                    // description and content.
                    sb.Append(string.Join("、", itemStr));
                    orderLog.Content = sb.ToString();
                }
                // The save is awaited once per order group in turn, all on the same db client.
                await BaseService.SaveOrderOperationLog(db, orderLog);
            }
        }

        #region 菜品操作

        /// <summary>
        /// 刷新门店菜品
        /// </summary>
        /// <param name="param"></param>
        /// <param name="createNewOrder">是否创建新的订单，一般用于新起订单；</param>
        /// <returns></returns>
        public async Task RefreshDishArticle(OrderDishParam param, bool createNewOrder)
        {
            // The amount-logic callback only recalculates and saves the consumption, and the final
            // callback does no work.
            await ExecuteAmountLogic(async (logic, db) =>
            {
                await RecalculateConsumptionLogic(logic, db);
            }, true, null, logic => Task.CompletedTask);
        }
        #endregion

        /// <summary>
        /// 保存消费单数据
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        private async Task RecalculateConsumptionLogic(ConsumptionLogic logic, SqlSugarClient db)
        {
            // Because && binds tighter than ||, this returns when the cart already has a
            // consumption id and the consumption has a serial number, or whenever the main order
            // is not a shop-cart order.
            if (this._shopCartInfo.ConsumptionId != 0 && !logic.Consumption.SerialNumber.IsNullOrWhiteSpace() || logic.MainOrder.Order.OrderProperty != OrderPropertyType.ShopCart)
            {
                return;
            }
            // CreateShopCartConsumption receives logic.Consumption before ConvertToConsumption
            // reads logic, so it runs first.
            await CreateShopCartConsumption(logic.Consumption, logic.MainOrder.Order, logic.CardInfo, db).ConfigureAwait(false);
            var consumption = ConvertToConsumption(logic);
            // Storageable inserts or updates each row by primary key, so the consumption and
            // orders can be saved again without creating duplicates.
            await db.Storageable<PosConsumptionInfo>(consumption).ExecuteCommandAsync();
            var orders = ConvertToOrders(logic);
            await db.Storageable<PosOrderInfo>(orders).ExecuteCommandAsync();
            var orderFees = ConvertToOrderFees(logic);
            if (!orderFees.IsNullOrEmpty())
            {
                await db.Storageable<PosOrderFeeInfo>(orderFees).ExecuteCommandAsync();
            }
            var consumptionPromos = ConvertToConsumptionPromos(logic);
            if (!consumptionPromos.IsNullOrEmpty())
            {
                // Promotions are replaced by deleting this consumption's stored rows and then
                // saving the new ones. An empty new list skips both steps, so any old rows are
                // kept.
                await db.Deleteable<PosConsumptionPromoInfo>().Where(t => t.ConsumptionId == consumption.Id).ExecuteCommandAsync();
                await db.Storageable<PosConsumptionPromoInfo>(consumptionPromos).ExecuteCommandAsync();
            }
            // Both the in-memory cart and the pos_shop_cart row get the id, so later calls see the
            // link in the early-return check.
            this._shopCartInfo.ConsumptionId = consumption.Id;
            string sql = "UPDATE pos_shop_cart SET consumption_id=@consumptionId WHERE id=@id";
            await db.Ado.ExecuteCommandAsync(sql, new SugarParameter("@consumptionId", consumption.Id), new SugarParameter("@id", this._shopCartInfo.Id));

            // Promotions are cleared before RefreshShopCart and then replaced with those held by
            // _orderLogic afterwards.
            logic.ConsumptionPromos?.Clear();
            await RefreshShopCart(consumption, db, logic);
            logic.SetConsumptionPromos(this._orderLogic.ConsumptionPromos);
        }
    }

}
