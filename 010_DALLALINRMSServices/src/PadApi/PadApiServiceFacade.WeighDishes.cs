/*
 * Serves tablet requests for dishes priced by weight and for seating guests from a reservation.
 * FindNeedWeightDishes loads a dining order's consumption, collects its weighable and unreturned
 * dishes with their table names, then locks the whole bill and throws if the lock returns a
 * message. ConfirmWeightDishes validates the submitted weights, loads the consumption of the first
 * dish's order, rescales request quantities and cooking prices, and passes the changed dishes and
 * requests to BusinessService in one call. OpenTableForBookInfo turns a single-table reservation
 * into order info plus dish views for its main order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataModel;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// 平板门面
    /// </summary>
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// 查找待称菜品
        /// </summary>
        public object FindNeedWeightDishes(long diningOrderId)
        {
            var consumption = new ConsumptionSettle(diningOrderId, LoadROMDataType.FromROM, "");
            var records = new List<object>();

            foreach (var order in consumption.Orders)
            {
                // Keeps dishes whose IsConfirmWeight is 2 or 3, whose RealDishNum is positive and
                // whose ReturnOrderDishId is 0, and pairs each one with its order's table name.
                var dishes = order.Dishes.FindAll(o =>
                    (o.IsConfirmWeight == 2 || o.IsConfirmWeight == 3) && //计量称重&手动称重
                     o.RealDishNum > 0 &&
                    o.ReturnOrderDishId == 0 //退菜标识为0
                );
                if (dishes == null || dishes.Count <= 0) continue;
                dishes.ForEach(o => { records.Add(new { tableName = order.Table.TableName, dish = o }); });
            }

            //锁定整单
            var message = LockTableForSettle(new LockTableForSettleQueryModel
            {
                WholeOrderId = consumption.WholeBillId,
            });

            // The lock is taken only after the records are built; a non-blank message means it
            // failed, and throwing discards the records.
            if (!string.IsNullOrWhiteSpace(message))
            {
                throw new MessageException(message);
            }

            return records;
        }

        /// <summary>
        /// 确认菜品称重
        /// </summary>
        public void ConfirmWeightDishes(ConfirmWeightDishesQueryModel query)
        {
            //数据验证
            var configData = query.ToArgmentConfirmData();
            if (configData.Count == 0)
            {
                throw new MessageException("称重数据错误");
            }

            foreach (var confirmItem in configData)
            {
                // Every item needs a positive weight and a positive dish id, and one bad item
                // rejects the whole request before any data is loaded.
                if (confirmItem.DishNum <= decimal.Zero || confirmItem.OrderDishId <= 0)
                {
                    throw new MessageException("称重数据错误");
                }
            }

            // Only the first item's dish is looked up, and its DiningOrderId decides which
            // consumption is loaded, so items from another order match no dish below.
            var orderId = OrderBiz.Instance.FindOrderDishById(configData[0].OrderDishId);
            if (orderId == null)
            {
                throw new MessageException("找不到商品");
            }

            var consumption = new ConsumptionSettle(orderId.DiningOrderId, LoadROMDataType.FromROM, "");
            List<OrderDishViewModel> dishes = consumption.Dishes;
            var weightDishes = new List<OrderDishViewModel>(); //更新的菜品
            var listRequests = new List<OrderDishRequestMappingInfo>(); //更新的菜品做法要求
            //遍历订单菜品，更新相应的菜品信息，目前只涉及称重数量，和重新计算金额
            dishes.ForEach(dish =>
            {
                //默认更新所有订单需要确认的菜品
                var item = configData.Find(o => o.OrderDishId == dish.OrderDishId);
                // Dishes without a submitted weight stay unchanged and are left out of
                // weightDishes, though the full dish list still goes to the update.
                if (item != null)
                {
                    decimal oldNum = dish.DishNum;
                    dish.DishNum = item.DishNum;
                    var requestMappings =
                        OrderBiz.Instance.GetOrderDishRequestMappingsByOrderDishId(dish.OrderDishId);
                    requestMappings.ForEach(o =>
                    {
                        if (o.RequestId == 0) { return; }

                        var request = DishPracticeBiz.Instance.GetRequestInfo(o.RequestId);
                        if (request == null) { return; }

                        if (request.IsRequestNumWithDish == 1)
                        {
                            // Example: RequestNum 2 with an old weight of 4, a new weight of 6 and
                            // 1 returned gives 2 / 4 * 5 = 2.5; an old DishNum of 0 makes this
                            // decimal division throw.
                            o.RequestNum = (o.RequestNum / oldNum) * (dish.DishNum - dish.DishReturnCount);
                            listRequests.Add(o);
                        }
                    });

                    // Sums every mapping, including ones not rescaled, using the updated
                    // RequestNum values; CalculateDishInfoAmount then recomputes the dish amounts.
                    dish.CookingPrice = dish.ActualCookingPrice =
                        requestMappings.Sum(t => t.RequestPrice * t.RequestNum);
                    OrderBiz.Instance.CalculateDishInfoAmount(dish);

                    weightDishes.Add(dish);
                }
            });

            BusinessService.Instance.UpdateConfirmWeight(weightDishes, listRequests, dishes);
        }

        /// <summary>
        /// 查找预订入座订单信息
        /// </summary>
        public object OpenTableForBookInfo(OpenTableForBookInfoQueryModel query)
        {
            Reservation reservation = new Reservation(query.BookOrderId);
            // The table must belong to the reservation, and the reservation may hold only that one
            // table.
            if (!reservation.Tables.Exists(o => o.DiningTableId == query.TableId))
            {
                throw new BusinessException("预订入座参数错误！");
            }

            if (reservation.Tables.Count > 1)
            {
                throw new BusinessException("智慧云POS暂不支持多台预订入座！");
            }
            
            List<DiningOrderInfo> orders = reservation.BookToOrder(reservation.Tables.Select(o => o.DiningTableId).ToList(),false);
            // Uses the order with IsMain 1, else the first order; orders[0] throws if BookToOrder
            // returns none.
            var dishes = reservation.ConvertToOrderDishViews(orders.FirstOrDefault(t => t.IsMain == 1) ?? orders[0]);

            return new
            {
                orders, dishes
            };
        }
    }
}
