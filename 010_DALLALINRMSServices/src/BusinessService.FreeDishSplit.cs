/*
 * Splits ordered dishes into separate lines, marks whole dishes or split-off parts as free, totals
 * free and present amounts, and checks return amounts for an authorizer. SplitDish is the shared
 * core: it deep-clones a main dish and its sub dishes for a requested quantity and subtracts that
 * quantity from the originals in place. CreateFreeDish marks the clones free, and
 * SplitAndCreateNormalDish saves the reduced original and the new line through OrderBiz. The
 * amount methods read either the in-memory current order from UserOrderDishDataBiz or dishes
 * loaded per order. Each model whose quantity, price or discount fields change is passed to
 * OrderBiz.Instance.CalculateDishInfoAmount afterwards.
 */
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using Sybase.Data.AseClient;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Web;
using DALLALIN.RMS.Business;
using System.Collections.Concurrent;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// 设置商品全部免单
        /// </summary>
        /// <param name="dish"></param>
        /// <param name="subDishes"></param>
        /// <param name="freeType"></param>
        /// <param name="isAfterResettle"></param>
        private void SetDishAllFree(OrderDishViewModel dish, List<OrderDishViewModel> subDishes, IsFreeDishType freeType,
            bool isAfterResettle)
        {
            // The dish is made free by setting all three discount fields to 100, clearing the
            // discount scheme and price type, and resetting SalePrice to DishPriceOrg.
            dish.IsFreeDish = (int)freeType;
            dish.Discount = 100;
            dish.NormalDiscount = 100;
            dish.MemberDiscount = 100;
            dish.DiscountSchemeId = 0;
            dish.DiscountType = 0;
            dish.IsAfterResettle = isAfterResettle ? 1 : 0;
            dish.SalePrice = dish.DishPriceOrg;
            dish.PriceType = 0;
            dish.DiscountType = 0;

            // Runs after the fields above are set, so the amount calculation sees the free
            // settings rather than the old discount.
            OrderBiz.Instance.CalculateDishInfoAmount(dish);

            // Package sub dishes get the same free settings so they match the main dish.
            subDishes.ForEach(o =>
            {
                o.IsFreeDish = (int)freeType;
                o.Discount = 100;
                o.NormalDiscount = 100;
                o.MemberDiscount = 100;
                o.DiscountSchemeId = 0;
                o.DiscountType = 0;
                o.IsAfterResettle = isAfterResettle ? 1 : 0;
                o.SalePrice = o.DishPriceOrg;
                o.PriceType = 0;
                o.DiscountType = 0;

                OrderBiz.Instance.CalculateDishInfoAmount(o);
            });

        }
        #region 拆分


        /// <summary>
        /// 新建商品的免单情况,
        /// </summary>
        /// <param name="num">免单数量</param>
        /// <returns></returns>
        private List<OrderDishViewModel> CreateFreeDish(decimal num, OrderDishViewModel dish,
            List<OrderDishViewModel> subDishes, IsFreeDishType freeType)
        {
            // The empty list is replaced at once by the SplitDish result, which holds the main
            // clone first and then one clone per sub dish.
            var _returnList = new List<OrderDishViewModel>();
            // SplitDish also lowers the quantities of dish and subDishes in place, so the caller's
            // originals keep only the part that stays paid.
            _returnList = this.SplitDish(dish, subDishes, num);
            // The count is 1 only when subDishes is empty, because SplitDish adds one clone per
            // sub dish after the main clone.
            if (_returnList.Count == 1)
            {
                //单商品免单
                var newDish = _returnList[0];
                newDish.IsFreeDish = (int)freeType;
                newDish.Discount = 100;
                newDish.NormalDiscount = 100;
                newDish.MemberDiscount = 100;
                newDish.DiscountSchemeId = 0;
                newDish.DiscountType = 0;
                newDish.PriceType = 0;
                OrderBiz.Instance.CalculateDishInfoAmount(newDish);
            }
            else
            {
                //套餐商品免单
                var cloneModel = _returnList.Find(o => o.IsMainPackage);
                // Sub clones are matched by the new OrderDishId that SplitDish gave the main
                // clone. The main clone must have IsMainPackage set, or cloneModel is null here.
                // SalePrice was already reset in SplitDish, and IsAfterResettle keeps the value
                // copied from the original.
                var subModels = _returnList.FindAll(o => o.BelongOrderDishId == cloneModel.OrderDishId);
                cloneModel.IsFreeDish = (int)freeType;
                cloneModel.Discount = 100;
                cloneModel.NormalDiscount = 100;
                cloneModel.MemberDiscount = 100;
                cloneModel.DiscountSchemeId = 0;
                cloneModel.DiscountType = 0;
                cloneModel.PriceType = 0;
                OrderBiz.Instance.CalculateDishInfoAmount(cloneModel);

                foreach (var subDish in subModels)
                {
                    subDish.IsFreeDish = (int)freeType;
                    subDish.Discount = 100;
                    subDish.NormalDiscount = 100;
                    subDish.MemberDiscount = 100;
                    subDish.DiscountSchemeId = 0;
                    subDish.DiscountType = 0;
                    subDish.PriceType = 0;
                    OrderBiz.Instance.CalculateDishInfoAmount(subDish);
                }
            }
            return _returnList;
        }

        /// <summary>
        /// 拆分商品
        /// </summary>
        /// <param name="splitMainDish">被拆分的商品ID</param>
        /// <param name="splitSubDishes"></param>
        /// <param name="num">拆分的数量</param>
        /// <returns></returns>
        public List<OrderDishViewModel> SplitDish(OrderDishViewModel splitMainDish,
            List<OrderDishViewModel> splitSubDishes, decimal num)
        {
            var newOrderDishList = new List<OrderDishViewModel>();
            //克隆主商品
            var cloneModel = ObjectCopyUtil.DeepClone(splitMainDish);
            // Sub dishes are split in proportion to the main dish. For example, a main DishNum of
            // 4 and num of 1 give a rate of 0.25. A DishNum of 0 makes this decimal division
            // throw.
            decimal subDishRate = num / splitMainDish.DishNum;
            // Gives the clone a temporary non-negative id that its sub clones link to through
            // BelongOrderDishId.
            cloneModel.OrderDishId = Math.Abs(Guid.NewGuid().GetHashCode());
            cloneModel.DishNum = num;
            cloneModel.SalePrice = cloneModel.DishPriceOrg;
            // Cooking charges stay on the original line, and the clone starts with none.
            cloneModel.CookingPrice = cloneModel.ActualCookingPrice = 0.00m;
            // Return counters are cleared so the clone starts with no returns.
            cloneModel.DishReturnCount = 0;
            cloneModel.ReturnOrderDishId = 0;
            // Sub clones copy this value, so every line from one split shares one timestamp.
            cloneModel.OrderDate = RMSDateTime.Now;
            OrderBiz.Instance.CalculateDishInfoAmount(cloneModel);
            newOrderDishList.Add(cloneModel);
            //处理子商品
            splitSubDishes.ForEach(d =>
            {
                OrderDishViewModel cloneSubModel = null;
                //克隆子商品
                cloneSubModel = ObjectCopyUtil.DeepClone(d);
                cloneSubModel.BelongOrderDishId = cloneModel.OrderDishId;
                // A sub dish with DishNum 8 and a rate of 0.25 gives a clone of 2.
                cloneSubModel.DishNum = d.DishNum * subDishRate;
                cloneSubModel.CookingPrice = cloneSubModel.ActualCookingPrice = 0.00m;
                cloneSubModel.SalePrice = d.DishPriceOrg;
                cloneSubModel.DishReturnCount = 0;
                cloneSubModel.ReturnOrderDishId = 0;
                cloneSubModel.OrderDate = cloneModel.OrderDate;
                OrderBiz.Instance.CalculateDishInfoAmount(cloneSubModel);
                newOrderDishList.Add(cloneSubModel);
            });
            //将拆分的数量扣掉
            splitMainDish.DishNum = splitMainDish.DishNum - num;

            // The caller's main dish object is changed directly. Its quantity is recalculated here
            // after num is taken out.
            OrderBiz.Instance.CalculateDishInfoAmount(splitMainDish);

            //将拆分的子商品数量扣掉
            splitSubDishes.ForEach(d =>
            {
                // The same rate is applied to the current quantity, so the sub dish from the
                // example above keeps 8 - 2 = 6.
                d.DishNum = d.DishNum - (d.DishNum * subDishRate);

                OrderBiz.Instance.CalculateDishInfoAmount(d);
            });
            // Callers rely on this order: SplitAndCreateNormalDish takes the first item, and
            // CreateFreeDish looks up the main clone.
            return newOrderDishList;
        }
        /// <summary>
        /// 拆单
        /// </summary>
        /// <param name="orderDish"></param>
        /// <param name="num"></param>
        /// <param name="listDishes"></param>
        /// <returns></returns>
        public OrderDishViewModel SplitAndCreateNormalDish(OrderDishViewModel orderDish, decimal num, List<OrderDishViewModel> listDishes = null)
        {
            // When no list is passed, the order's dishes are loaded by DiningOrderId.
            if (listDishes == null)
            {
                listDishes = OrderBiz.Instance.GetOrderDishViewsByOrderId(orderDish.DiningOrderId);
            }

            // The split works on the list's copy of the dish, not on the orderDish argument, which
            // is only used for its id.
            var dbDish = listDishes.Find(t => t.OrderDishId == orderDish.OrderDishId);
            if (dbDish == null)
            {
                throw new MessageException("找不到下单的商品");
            }
            //只有普通商品才允许拆分
            if (dbDish.DishProperty != (int)DishProperty.NormalDish)
            {
                // Only lines whose DishProperty is NormalDish can be split.
                throw new MessageException("此商品不允许拆分");
            }
            //数量不够
            if (dbDish.RealDishNum < num)
            {
                // RealDishNum is checked, not DishNum, and num equal to RealDishNum passes.
                throw new MessageException("数量不够，允许拆分");
            }
            // An empty sub-dish list makes SplitDish return just the main clone.
            var splitDish = SplitDish(dbDish, new List<OrderDishViewModel>(), num).FirstOrDefault();
            if (splitDish != null)
            {
                splitDish.OrderDishId = 0;
                //份数
                if (splitDish.DishRequestList != null)
                {
                    // Requests that were fully returned are dropped, and the rest keep only their
                    // outstanding count. For example, 3 requested with 1 returned at price 2
                    // becomes 2, giving a cooking price of 4.
                    splitDish.DishRequestList.RemoveAll(r => r.RequestNum == r.ReturnRequestNum);
                    splitDish.DishRequestList.ForEach(r =>
                    {
                        r.RequestNum = r.RequestNum - r.ReturnRequestNum;
                        r.ReturnRequestNum = 0;
                    });
                    splitDish.ActualCookingPrice = splitDish.CookingPrice = splitDish.DishRequestList.Sum(r => r.RequestNum * r.RequestPrice);
                }

                // listDishes contains dbDish, so Max has at least one element. The new line sorts
                // after every existing line.
                int maxIndex = listDishes.Max(d => d.SortIndex);
                splitDish.SortIndex = ++maxIndex;

                //计算白单数量
                OrderBiz.Instance.CalculateDishInfoAmount(dbDish);

                //更新白单的数量
                OrderBiz.Instance.UpdateOrderDish(dbDish);


                // Recalculates the split line because SplitDish calculated it with a cooking price
                // of 0, before the request total was set.
                OrderBiz.Instance.CalculateDishInfoAmount(splitDish);
                //拆单
                OrderBiz.Instance.AddOrderDish(splitDish);

                if (splitDish.DishRequestList != null && splitDish.DishRequestList.Count > 0)
                {
                    splitDish.DishRequestList.ForEach(t =>
                    {
                        t.OrderDishId = splitDish.OrderDishId;
                        // MappingId is reset so that each request is saved as a new mapping row
                        // for the new line.
                        t.MappingId = 0;
                    });
                    OrderBiz.Instance.CreateOrderDishRequestMapping(splitDish.DishRequestList);
                }
            }


            return splitDish;
        }
        #endregion

        #region 免单金额计算
        /// <summary>
        /// 计算未下单的商品免单总数(总价-已赠送数量)
        /// </summary>
        /// <param name="num"></param>
        /// <param name="orderDishId"></param>
        /// <returns></returns>
        public decimal GetNeedPresentAmountForNotDoneOrder(decimal num, long orderDishId)
        {
            // Uses the order that is still being built in memory, not dishes loaded from storage.
            UserOrderDishDataBiz.OrderDishData currentOrder = UserOrderDishDataBiz.Instance.OrderData;
            if (orderDishId <= 0 || currentOrder == null)
            {
                return 0.0m;
            }
            var dish = currentOrder.Dishes.Find(o => o.OrderDishId == orderDishId);
            if (dish == null)
            {
                return 0.00m;
            }
            // The quantity is capped at the dish's quantity, so asking for 5 of a 3-portion dish
            // prices 3. The full CookingPrice is added whatever num is. The first argument is
            // false only for lines with IsConfirmWeight equal to 1. This method passes false as
            // the last argument, while GetNeedPresentAmountForDoneOrder passes true.
            if (dish.DishNum < num)
            {
                num = dish.DishNum;
            }
            //计数和称重菜实际计算方式不通过
            return OrderBiz.Instance.CalculateOrderDishAmount(dish.IsConfirmWeight != 1, dish.DishPrice, num, false) + dish.CookingPrice;
        }
        /// <summary>
        /// 计算已下单的商品免单总数(总价-已赠送数量)
        /// </summary>
        /// <param name="num"></param>
        /// <param name="orderDishId"></param>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public decimal GetNeedPresentAmountForDoneOrder(decimal num, long orderDishId, long orderId)
        {
            // The search already requires IsDoneOrder, so a dish that has not been ordered yet
            // gives 0.
            var dish = GetOrderDishes(orderId)
                .Find(o => o.OrderDishId == orderDishId && o.IsDoneOrder);
            if (dish != null && dish.IsDoneOrder)
            {
                // The quantity is capped the same way as in GetNeedPresentAmountForNotDoneOrder.
                if (dish.DishNum < num)
                {
                    num = dish.DishNum;
                }
                //之前已下单的菜需要去除已赠送的
                return OrderBiz.Instance.CalculateOrderDishAmount(dish.IsConfirmWeight != 1, dish.DishPrice, num, true) +
                       dish.CookingPrice;
            }
            return 0.00m;
        }
        /// <summary>
        /// 开始已经赠送菜品的数量
        /// </summary>
        /// <returns></returns>
        public decimal GetHasPresentAmountForNotDoneOrder(int author)
        {
            UserOrderDishDataBiz.OrderDishData currentOrder = UserOrderDishDataBiz.Instance.OrderData;
            if(currentOrder==null)
            {
                return 0.00m;
            }

            // Dishes are selected when any of their operation authorizers equals author.
            List<OrderDishViewModel> hasPresentAmountDishList = currentOrder.Dishes.FindAll(o =>
                o.OperationAuthorizers.Exists(t => t.Authorizer == author));
            decimal _hasPresentAmount = 0.0m;
            if (hasPresentAmountDishList == null)
            {
                return 0.00m;
            }
            hasPresentAmountDishList.ForEach(o =>
            {
                // Only dishes of the Present free type count. A package counts through its main
                // row only, so its child rows are not added twice.
                if (o.IsFreeDish == (int)IsFreeDishType.Present)
                {
                    if (!o.IsPackageDishChild || o.IsMainPackage)
                    {
                        _hasPresentAmount +=o.PresentAmount;
                    }
                }
            });
            return _hasPresentAmount;
        }
        /// <summary>
        /// 退单验证
        /// </summary>
        /// <param name="orderIds"></param>
        /// <param name="author"></param>
        /// <returns></returns>
        public CheckUserRightResultDTO CheckReturnOrderAmount(List<long> orderIds, int author)
        {
            // The result starts as a pass. It is returned unchanged when there are no order ids or
            // when author is not positive.
            var result = new CheckUserRightResultDTO { flag = true, Message = string.Empty };

            if (orderIds == null || orderIds.Count == 0 || author <= 0)
            {
                return result;
            }

            List<OrderDishViewModel> checkReturnOrderAmountDishList = new List<OrderDishViewModel>();
            foreach (long orderId in orderIds)
            {
                // DateTime.MinValue is passed as the date argument. Lines whose DishProperty is
                // CurrentNotCalculatedDish are left out.
                List<OrderDishViewModel> orderDishList = OrderBiz.Instance.GetOrderDishesByOrderId(orderId, DateTime.MinValue).FindAll(dish => dish.DishProperty != (int)DishProperty.CurrentNotCalculatedDish);
                checkReturnOrderAmountDishList.AddRange(orderDishList);
            }
            // The dishes from all orders are checked together in one call, not order by order.
            return CheckBatchReturnDishAmount(checkReturnOrderAmountDishList, author);
        }
        #endregion
    }
}
