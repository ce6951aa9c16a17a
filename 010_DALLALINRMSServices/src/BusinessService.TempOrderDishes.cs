/*
 * Edits dishes on the in-memory order held in UserOrderDishDataBiz.Instance.OrderData: it changes
 * a dish's quantity, swaps edited dishes back into the list, checks special-price limits, and sets
 * or cancels a dish's free (gift) status. A quantity change is kept within bounds, and the request
 * quantities and cooking price are worked out again. OrderBiz then recalculates the amounts, and a
 * package's child dishes are scaled to match. Cancelling a gift takes one of two paths. For a dish
 * not yet submitted, the discounts are reset, prices are fetched again and the pre-consumption
 * dish JSON is rewritten. For a submitted dish, CancelFreeOrderDishes does the work. Each
 * successful change ends by calling UpdateLastUpdateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using System.Data;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 业务对外服务层
    /// </summary>
    public partial class BusinessService : BaseService
    {
        #region IBusinessService 成员

        #region 菜单管理 - 临时菜单操作

        /// <summary>
        /// 更新临时菜单内菜品数量
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="orderDishId">订单菜品ID</param>
        /// <param name="num">菜品数量</param>
        /// <param name="isAllowZero">是否允许0与负数（部分场景需要强制设置数量为0（作废等））</param>
        public List<OrderDishViewModel> AddTempOrderDishCount(long orderId, long orderDishId, decimal num, bool isAllowZero = false, bool hasWeight = false, int banquetNum = 0)
        {
            // Collects every dish changed by this call: the dish itself, plus its package children
            // when a package's quantity changes. An empty list means nothing changed.
            List<OrderDishViewModel> aryRemindPush = new List<OrderDishViewModel>();
            var tempMenu = UserOrderDishDataBiz.Instance.OrderData;
            if (orderDishId <= 0 || tempMenu == null)
            {
                return aryRemindPush;
            }

            var dish = tempMenu.Dishes.Find(o => o.OrderDishId == orderDishId);
            if (dish != null)
            {
                //买赠的菜不允许修改数量
                if (dish.ExtendItemType == (int)DALLALIN.RMS.DTO.OrderDishExtendItemType.Promotion)
                {
                    throw new MessageException("买赠的菜不允许修改数量");
                }

                if (dish.IsFreeDish == (int)IsFreeDishType.TicketExchange)
                {
                    throw new MessageException("已兑换的商品不能修改数量");
                }
                if (dish.IsPackageDishChild)
                {
                    throw new MessageException("套餐的商品不能设置数量！");
                }
                if (dish.TeaType == (int)OrderDishTeaType.Tea)
                {
                    throw new MessageException("茶位不能修改数量");
                }
                // 9999999m / 1000 is 9999.999, the upper limit. An increase on a dish already at
                // that limit is ignored, and so is a decrease at the lower limit of 0.0001 unless
                // isAllowZero is set.
                if (num > 0 && dish.DishNum == 9999999m / 1000)
                {
                    return aryRemindPush;
                }
                if (num < 0 && dish.DishNum == 1m / 10000 && !isAllowZero)
                {
                    return aryRemindPush;
                }
                var beforNum = dish.DishNum;
                dish.DishNum += num;
                // With banquetNum set, the new quantity comes from DishNumOriginal rather than
                // adding up. For example, original 2, current 5 and num 3 give 2+3=5, not 8.
                // Otherwise DishNumOriginal follows the new value.
                if (banquetNum > 0)
                {
                    dish.DishNum = dish.DishNumOriginal + num;
                }
                else
                {
                    dish.DishNumOriginal = dish.DishNum;
                }
                // A result of zero or less puts the old quantity back and returns an empty list.
                // Going past 9999.999 or below 0.0001 also puts the old value back, but processing
                // carries on with it.
                if (!isAllowZero)
                {
                    if (dish.DishNum <= 0)
                    {
                        dish.DishNum = beforNum;
                        return aryRemindPush;
                    }
                    if (dish.DishNum > 9999999m / 1000)
                    {
                        dish.DishNum = beforNum;
                    }
                    if (dish.DishNum < 1m / 10000)
                    {
                        dish.DishNum = beforNum;
                    }
                }
                // The quantity is restored before throwing, so a rejected special-price dish keeps
                // its previous count.
                if (dish.PriceType == (int)OrderDishPriceType.Special && !CheckSpecialDishNum(dish, orderId))
                {
                    dish.DishNum = beforNum;
                    string disName = string.IsNullOrWhiteSpace(dish.DishName2) ? dish.DishName : dish.DishName2;
                    throw new BusinessException("[" + disName + "]" + "点取数量超出特价菜数量，请重新点单！");
                }
                // A request with a multiplier follows the dish quantity: multiplier 2 and quantity
                // 3 give 6. A request without a multiplier is set to banquetNum ×
                // RequestNumOriginal only when banquetNum is given.
                dish.DishRequestList.ForEach(o =>
                {
                    if (o.DishNumMultiple > 0)
                    {
                        o.RequestNum = o.DishNumMultiple * dish.DishNum;
                    }
                    if (o.DishNumMultiple == 0 && banquetNum>0)
                    {
                        o.RequestNum = banquetNum * o.RequestNumOriginal;
                    }
                });
                // The cooking price is the sum of RequestPrice × RequestNum over all requests.
                // Both the listed and the actual cooking price take this value.
                dish.CookingPrice = dish.ActualCookingPrice = dish.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum);
                if (hasWeight && dish.IsConfirmWeight == (int)YesOrNo.No)
                {
                    dish.IsConfirmWeight = (int)YesOrNo.Yes;
                }

                //计算点菜消费金额_应收、实收等
                OrderBiz.Instance.CalculateDishInfoAmount(dish);

                aryRemindPush.Add(dish);

                // Each package child keeps its ratio to the main dish. A child of 4 under a main
                // of 2 that becomes 3 turns into 4/2×3=6. The main dish's cooking prices are then
                // rebuilt as the sum of its children's.
                if (dish.IsMainPackage && beforNum != dish.DishNum)
                {
                    var dishList = OrderDishExtend.GetPackageChildDishes(tempMenu.Dishes, dish.OrderDishId);
                    dish.ActualCookingPrice = dish.CookingPrice = 0;
                    foreach (var model in dishList)
                    {
                        model.DishNum = (model.DishNum / beforNum) * dish.DishNum;
                        model.DishRequestList.ForEach(o =>
                        {
                            if (o.DishNumMultiple > 0)
                            {
                                o.RequestNum = o.DishNumMultiple * model.DishNum;
                            }
                            if (o.DishNumMultiple == 0 && banquetNum > 0)
                            {
                                o.RequestNum = banquetNum * o.RequestNumOriginal;
                            }
                        });
                        model.ActualCookingPrice = model.CookingPrice = model.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum);
                        OrderBiz.Instance.CalculateDishInfoAmount(model);
                        dish.ActualCookingPrice += model.ActualCookingPrice;
                        dish.CookingPrice += model.CookingPrice;
                        aryRemindPush.Add(model);
                    }

                   
                }
                // This runs again because the main dish's cooking price may have been rebuilt from
                // its children above.
                OrderBiz.Instance.CalculateDishInfoAmount(dish);

                UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
            }

           return aryRemindPush;
        }

        /// <summary>
        /// Puts each supplied dish in place of the one with the same OrderDishId, at the same
        /// position. It does nothing for a null list, for no current order, or when the current
        /// order has a different id. Supplied dishes with no match are not added.
        /// </summary>
        public void UpdateTempOrderDish(List<OrderDishViewModel> currentDishes,long orderId)
        {
            if (currentDishes == null)
            {
                return;
            }
            var tempMenu = UserOrderDishDataBiz.Instance.OrderData;
            if (tempMenu == null || tempMenu.OrderId != orderId)
            {
                return;
            }
            var dishes = tempMenu.Dishes;
            // Indexes are gathered first so that dishes is not changed while ForEach is still
            // walking it.
            Dictionary<OrderDishViewModel, int> dict = new Dictionary<OrderDishViewModel, int>();
            currentDishes.ForEach(model =>
            {
                OrderBiz.Instance.CalculateDishInfoAmount(model);
            });
            dishes.ForEach(o =>
            {
                var dish = currentDishes.Find(t => t.OrderDishId == o.OrderDishId);
                if (dish != null)
                {
                    var index = dishes.FindIndex(t => t.OrderDishId == dish.OrderDishId);
                    dict[dish] = index;
                }
            });
            foreach (var item in dict.Keys)
            {
                // Removing and then inserting at the same index keeps the list's order and length.
                dishes.RemoveAt(dict[item]);
                dishes.Insert(dict[item], item);
            }
            UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
        }
        /// <summary>
        /// 检查特价菜数量是否超过设置数量
        /// </summary>
        /// <returns></returns>
        public bool CheckSpecialDishNum(OrderDishViewModel currentDish, long orderId)
        {
            // The config gathers special-price dishes one at a time. AddSpecialDish returning
            // false means a limit has been passed, and the check fails at once. An empty list
            // passes.
            SpecialOrderDishConfig config = new SpecialOrderDishConfig();
            //下单点的特价菜数量
            var orderedDishes = GetOrderDishes(orderId, false);
            //未下单点的特价菜数量
            if (!orderedDishes.Exists(o => o.OrderDishId == currentDish.OrderDishId && o.IsDoneOrder == currentDish.IsDoneOrder))
            {
                // The current dish is added only if no dish with the same id and the same
                // submitted state is already there, so it is not counted twice.
                orderedDishes.Add(currentDish);
            }
            foreach (var item in orderedDishes)
            {
                if (!config.AddSpecialDish(item))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 菜单管理 - 赠送、取消赠送

        /// <summary>
        /// 菜品赠送
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="isDoneOrder">是否提交，未提交操作的临时菜单</param>
        /// <param name="num">菜品数量，部分赠送</param>
        /// <param name="reasonId">赠送原因ID</param>
        /// <param name="author">操作员ID</param>
        public string SetOrCancelFreeDish(long orderDishId, long orderId, bool isDoneOrder, decimal num, int reasonId, int author,MemberCardViewModel memberCard)
        {
            string message = string.Empty;
            // Only dishes whose submitted state matches isDoneOrder are searched. A dish that is
            // not found gives an empty message.
            var dish = GetOrderDishes(orderId, false).FindAll(o => o.IsDoneOrder == isDoneOrder).Find(o => o.OrderDishId == orderDishId);
            if (dish == null)
            {
                return message;
            }

            // A gifted dish is un-gifted, and a normal dish is gifted with num portions. Any other
            // free type, such as a ticket exchange, changes nothing and gives an empty message.
            if (dish.IsFreeDish == (int)IsFreeDishType.Present)
            {
                CancelFreeDish(dish.OrderDishId, isDoneOrder, orderId,memberCard);
                message = "取消赠送成功";
            }
            else if(dish.IsFreeDish == (int)IsFreeDishType.None)
            {
                //赠送时菜品份数
                AddFreeDish(dish.OrderDishId, orderId, isDoneOrder, num, reasonId, author);
                message = "赠送成功";
            }
            UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
            return message;
        }

        /// <summary>
        /// 取消菜品赠送
        /// </summary>
        /// <param name="orderDishId">订单菜品ID</param>
        /// <param name="orderId">订单ID</param>
        /// <param name="isDoneOrder">是否提交，未提交操作的临时菜单</param>
        private void CancelFreeDish(long orderDishId, bool isDoneOrder, long orderId,MemberCardViewModel memberCard)
        {
            if (orderDishId <= 0)
            {
                // A non-positive id is refused. A dish that is missing or not free returns quietly
                // instead.
                throw new ArgumentException();
            }
            List<OrderDishViewModel> dishes = GetOrderDishes(orderId, false);
            dishes = dishes.FindAll(o => o.IsDoneOrder == isDoneOrder);
            var dish = dishes.Find(o => o.OrderDishId == orderDishId);
            if (dish == null || dish.IsFreeDish == (int)IsFreeDishType.None)
            {
                return;
            }
            
            // A dish with nothing left after returns, or one that is itself a return record, is
            // rejected with code 1090017.
            if (dish.DishNum - dish.DishReturnCount == 0 || dish.ReturnOrderDishId > 0)//退菜
            {
                throw new BusinessException("1090017");
            }
            if (!dish.IsDoneOrder && dish.TeaType == (int)OrderDishTeaType.Tea)
            {
                throw new BusinessException("未下单的茶位不允许赠送！");
            }
            DiningOrderInfo order = null;
            // With a positive orderId, the order must exist and be in Take status, or code 1090018
            // is thrown. With orderId zero or less, order stays null.
            if (orderId > 0)
            {
                order = OrderBiz.Instance.GetOrder(orderId);
                if (order == null || (order.OrderStatus != (int)DiningOrderStatus.Take && 
                    order.OrderStatus != (int)DiningOrderStatus.Take))
                {
                    throw new BusinessException("1090018");
                }
            }
            //取消赠送套餐、套餐子菜
            List<OrderDishViewModel> aryDish = new List<OrderDishViewModel>();
            // The main dish and its package children are handled together, so a package loses its
            // gift status as a whole.
            aryDish.Add(dish);
            aryDish.AddRange(OrderDishExtend.GetPackageChildDishes(dishes, dish.OrderDishId));
            if (!dish.IsDoneOrder)
            {
                //临时菜单
                DiningTableInfo table = null;
                // The table gives the table type used for pricing. It comes from the order when
                // there is one, and otherwise from the configured snack_dining_table serial.
                if (orderId > 0)
                {
                    table = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                }
                else
                {
                    ConfigKeyValueCollect appConfig = new SnackKeyValueCollect();
                    table = TableBiz.Instance.GetDiningTableBySerial(appConfig["snack_dining_table"]);
                }

                //取消赠送则重新取一次菜品数据
                aryDish.ForEach(o =>
                {
                    o.IsFreeDish = 0;
                    o.Discount = 100;
                    o.NormalDiscount = 100;
                    o.MemberDiscount = 100;
                    o.DiscountSchemeId = 0;
                    o.ExtendItemType = (int)DALLALIN.RMS.DTO.OrderDishExtendItemType.None;
                    o.ExtendItemId = 0;
                    OrderBiz.Instance.CalculateDishInfoAmount(o);
                    o.OperationAuthorizers.RemoveAll(t => t.OperationType == (int)DALLALIN.RMS.DTO.OperationAuthoredType.Present ||
                                               t.OperationType == (int)DALLALIN.RMS.DTO.OperationAuthoredType.Discount);
                });

                // Member pricing is used only when there is an order and
                // IsCanUseMemberPreferential allows it for this card. Without a table, the table
                // type id is 0.
                var useMemberPriv = order!=null && ConsumptionOrder.IsCanUseMemberPreferential(order.ConsumptionId, memberCard);

                new ReFetchDishPrice(useMemberPriv ? memberCard : null, table == null ? 0 : table.DiningTableTypeId)
                    .ReFetch(aryDish, dishes, false, false);
                // When a pre-consumption record exists for this id, its DishData is replaced by
                // JSON of the whole filtered dish list.
                PreConsumptionInfo preConsumption = PreConsumptionBiz.Instance.GetByConsumptionId(orderId).FirstOrDefault();
                if (preConsumption != null && preConsumption.ConsumptionId > 0)
                {
                    preConsumption.DishData = Newtonsoft.Json.JsonConvert.SerializeObject(dishes);
                    PreConsumptionBiz.Instance.Update(preConsumption);
                }
            }
            else
            {
                // Submitted dishes are cast to OrderDishInfo. They are passed along with every
                // dish of that submitted state to CancelFreeOrderDishes.
                List<OrderDishInfo> updateList = new List<OrderDishInfo>();
                aryDish.ForEach(o => updateList.Add(o));
                CancelFreeOrderDishes(order, updateList, memberCard, true, dishes.Select(o => (OrderDishInfo)o).ToList());
            }
            UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
        }
        #endregion
        #endregion
    }
}
