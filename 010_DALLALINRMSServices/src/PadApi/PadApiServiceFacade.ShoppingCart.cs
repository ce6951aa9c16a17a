/*
 * Handles the shopping cart of the Pad API for one dining order: adding dishes, listing them,
 * removing them, changing their quantity and changing the details of a cart line. Adding a dish
 * and changing a dish's unit both get price data through GetOrderDishPriceData and build the line
 * with BusinessLogicBiz.OrderOneDish. Temporary and random-price dishes take the entered price
 * through SetManualPrice. The request list is then rebuilt through SetOrderDishCooking before the
 * cooking price is summed. Listing and changing read the cart from
 * UserOrderDishDataBiz.Instance.OrderData, while adding, removing and changing quantity go through
 * BusinessService. The add, increase and change calls return State 1 with the dishes, or State 2
 * with a null List when a special-price quantity check fails.
 */
using DALLALIN.RMS.BusinessLogicCommon;
namespace DALLALIN.RMS.Services.PadApi
{
    using Garlavex.Framework.Common;
    using Garlavex.Framework.DataAccess;
    using DALLALIN.RMS.Business;
    using DALLALIN.RMS.BusinessLogicCommon.Models;
    using DALLALIN.RMS.DTO;
    using DALLALIN.RMS.DTO.API;
    using DALLALIN.RMS.DTO.DataModel;
    using DALLALIN.RMS.Infrastructure;
    using DALLALIN.RMS.Infrastructure.Util;
    using DALLALIN.RMS.Print;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// Projects a cart line into an anonymous object with a fixed set of fields, and reduces
        /// each request and each authorizer to selected fields. DishRequestList and
        /// OperationAuthorizers are enumerated with Select, so both must be non-null or the call
        /// throws.
        /// </summary>
        private object GetOrderDishViewModel(OrderDishViewModel o)
        {
            return new
            {
                o.OrderDishId,
                o.DishId,
                o.DishPortionsId,
                DishPortions = o.DishPortions,
                o.DishName,
                o.DishSaleAmount,
                o.DishNum,
                o.NormalDiscount,
                o.MemberDiscount,
                o.Discount,
                o.PriceType,
                o.PriceOfferId,
                o.SalePrice,
                o.IsFreeDish,
                o.CouponOfferId,
                o.MemberPrice,
                o.SpecialPrice,
                o.DishPriceOrg,
                o.DishPriceAdd,
                o.CookingPrice,
                o.TeaType,
                o.OnlineOrderDishId,
                o.OnlineOrderId,
                o.DishProperty,
                o.KitchenRemark,
                o.ReplacePackageDishId,
                o.IsConfirmWeight,
                o.DiscountType,
                o.BelongOrderDishId,
                o.PackageDishId,
                o.ReturnOrderDishId,
                o.OrderDate,
                DishRequestList = o.DishRequestList.Select(t => new
                {
                    t.RequestId,
                    t.RequestName,
                    t.RequestNum,
                    t.RequestPrice
                }).ToList(),
                OperationAuthorizers = o.OperationAuthorizers.Select(t => new
                {
                    t.Authorizer,
                    t.AuthorizeTime,
                    t.OperationAfterValue,
                    t.OperationAmount,
                    t.OperationAuthorizerId,
                    t.OperationBeforeValue,
                    t.OperationReasonId,
                    t.OperationType,
                    t.Operator,
                    t.OrderDishId
                }).ToList(),
            };
        }

        /// <summary>
        /// 添加商品
        /// </summary>
        /// <returns></returns>
        public object AddOrderDishes(AddOrderDishesQueryModel query)
        {
            // GetOrderDishPriceData fills these three through ref while it validates the order;
            // after the call this method reads only the returned price data.
            DiningTableInfo tableInfo = null;
            DiningOrderInfo order = null;
            MemberCardViewModel memberCard = null;
            var priceData = GetOrderDishPriceData(query.OrderId, query.DishId, query.UnitId, ref tableInfo, ref order, ref memberCard);
            // The unit must be one of the priced units of the dish; an unknown UnitId stops the
            // add before anything is built.
            var unit = priceData.Units.Find(t => t.PortionsId == query.UnitId);
            if (unit == null)
            {
                throw new MessageException("商品单位不存在！");
            }
            var orderDish = BusinessLogicBiz.OrderOneDish(priceData, unit, query.DishNum);
            // The original-price option replaces any special or offer price with the normal scheme
            // price and price type 0. The member discount is applied again only when the line
            // already carries one below 100 and the dish allows rate discounts. For example, a
            // unit member discount of 90 and a normal discount of 80 give Discount = 90 * 80 / 100
            // = 72.
            if (query.IsOriginalPrice)
            {
                orderDish.SalePrice = unit.NormalPrice.CurrentPrice;
                orderDish.PriceType = 0;
                orderDish.PriceOfferId = unit.NormalPrice.SchemeId;
                if (orderDish.MemberDiscount < 100 && OrderBiz.Instance.CanDishRateDiscount(orderDish))
                {
                    orderDish.MemberDiscount = unit.MemberDiscount;
                    orderDish.Discount = orderDish.MemberDiscount * orderDish.NormalDiscount / 100m;
                }
            }
            // For a temporary dish, SetManualPrice sets the price type to Bargained and the next
            // lines put it back to 0. A random-price dish keeps Bargained, so the two kinds end
            // with different price types.
            if (priceData.Dish.IsTemporary == 1)
            {
                orderDish.DishName = query.DishName;
                SetManualPrice(query.DishPrice, orderDish);
                orderDish.PriceType = 0;
            }
            else if (priceData.Dish.IsRandomPrice == 1)
            {
                SetManualPrice(query.DishPrice, orderDish);
            }
            // Only special-price lines with TeaType other than 1 are checked against the special
            // quantity limit. When the check fails, State 2 is returned and nothing is added to
            // the order.
            if (orderDish.PriceType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType.Special)
            {
                if (orderDish.TeaType != 1)
                {
                    if (!BusinessService.Instance.CheckSpecialDishNum(orderDish, query.OrderId))
                    {
                        return new
                        {
                            State = 2,
                            List = (List<OrderDishViewModel>)null
                        };
                    }
                }
            }
            // The main dish comes first in the list, and package sub-dishes are appended after it.
            // AddDishToOrderData receives the whole list.
            List<OrderDishViewModel> newDishes = new List<OrderDishViewModel>() { orderDish };
            List<OrderDishCookingQueryModel> cookings = new List<OrderDishCookingQueryModel>();
            // For a package, each selected sub-dish is priced and built on its own. It is linked
            // to the main line through BelongOrderDishId and takes the main line's discounts, free
            // flag, price type and discount type. The surcharges of the sub-dishes are summed into
            // the main dish's prices.
            if (priceData.Dish.PackageCategory != 0)
            {
                decimal packageAddPrice = 0.00m;
                foreach (SubDishQueryModel sub in query.ToArgmentSubDishes())
                {
                    DishPriceModel priceSub = OrderBiz.Instance.FindPackageSubDishViewList(sub.UnitId, sub.DishId);
                    OrderDishViewModel orderDishSub = BusinessLogicBiz.OrderOneDish(priceSub,
                        priceSub.Units.Find(t => t.PortionsId == sub.UnitId), sub.DishNum);
                    orderDishSub.DishPriceAdd = sub.AddPrice;
                    orderDishSub.BelongOrderDishId = orderDish.OrderDishId;
                    // SetOrderDishCooking only appends, so each sub-dish gets a fresh empty
                    // request list before its own cookings are added.
                    orderDishSub.DishRequestList = new List<OrderDishRequestMappingInfo>();
                    orderDishSub.DishProperty = 2;
                    orderDishSub.PackageDishId = sub.PackageDishId;
                    orderDishSub.ReplacePackageDishId = sub.ReplacePackageDishId;
                    orderDishSub.Discount = orderDish.Discount;
                    orderDishSub.NormalDiscount = orderDish.NormalDiscount;
                    orderDishSub.MemberDiscount = orderDish.MemberDiscount;
                    orderDishSub.IsFreeDish = orderDish.IsFreeDish;
                    orderDishSub.PriceType = orderDish.PriceType;
                    orderDishSub.DiscountType = orderDish.DiscountType;
                    // This holds the sub-dish cookings only inside the loop; it is reassigned to
                    // the main dish cookings after the package block.
                    cookings = sub.Cookings;
                    SetOrderDishCooking(orderDishSub, cookings);
                    newDishes.Add(orderDishSub);
                    // Example: two sub-dishes with AddPrice 3 and 5 add 8 to the main dish's sale,
                    // original, member and special prices.
                    packageAddPrice += sub.AddPrice;
                    // The cooking price of a line is the sum of RequestPrice * RequestNum. For
                    // example, requests of 2 × 1.5 and 1 × 3 give 6.
                    orderDishSub.CookingPrice = orderDishSub.ActualCookingPrice = orderDishSub.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum);
                }
                orderDish.DishProperty = 5;
                orderDish.SalePrice += packageAddPrice;
                orderDish.DishPriceOrg += packageAddPrice;
                orderDish.MemberPrice += packageAddPrice;
                orderDish.SpecialPrice += packageAddPrice;
                // Runs after the surcharges are added, so the sub-dish prices are spread from the
                // raised package price; only lines flagged IsPackageDishChild are passed.
                OrderBiz.Instance.CalculatePackageSubDishPrice(orderDish, newDishes.FindAll(o => o.IsPackageDishChild));
            }
            // The main dish's request list is replaced here, so it holds only the cookings sent
            // for the main dish.
            orderDish.DishRequestList = new List<OrderDishRequestMappingInfo>();
            cookings = query.ToArgmentCookings();
            SetOrderDishCooking(orderDish, cookings);
            orderDish.CookingPrice = orderDish.ActualCookingPrice = orderDish.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum);
            // For a main package line, the request total just computed is overwritten by the sum
            // of the children's cooking prices.
            if (orderDish.IsMainPackage)
            {
                orderDish.CookingPrice = orderDish.ActualCookingPrice = newDishes.Where(o => o.IsPackageDishChild)
                .Sum(o => o.CookingPrice);
            }
            // The response lists the dishes as returned by AddDishToOrderData, not the ones built
            // above.
            newDishes = BusinessService.Instance.AddDishToOrderData(query.OrderId, newDishes);
            return new
            {
                State = 1,
                List = newDishes
            };
        }


        /// <summary>
        /// Resolves price data for one dish in the context of an order. The order id must be
        /// non-zero, and the order must exist and be in Take status. Its table must exist, and a
        /// snack order switches to the default snack table, which must exist and not be stopped.
        /// Pricing uses the current time, the member card (null when the order has none), the table
        /// type and the dish id.
        /// </summary>
        private DishPriceModel GetOrderDishPriceData(long orderId, int dishId, int dishUnitId, ref DiningTableInfo tableInfo, ref DiningOrderInfo order, ref MemberCardViewModel memberCard)
        {
            #region 取订单信息

            if (orderId == 0)
            {
                throw new MessageException("取价错误！");
            }
            order = OrderBiz.Instance.GetOrder(orderId);
            if (order == null || order.OrderStatus != (int)DiningOrderStatus.Take)
            {
                throw new BusinessException(string.Format("当前订单状态不能点单"));
            }
            tableInfo = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
            if (tableInfo == null)
            {
                throw new BusinessException(string.Format("定义的餐台不存在"));
            }

            if (order.OrderProperty == (int)OrderPropertyType.Snack)
            {
                // The order's own table must still exist before this replacement. After it,
                // pricing uses the snack table's type.
                tableInfo = TableBiz.Instance.GetDefaultSnackTable();
                if (tableInfo == null || tableInfo.TableStatus == (int)DALLALIN.RMS.DTO.TableStatus.Stop)
                {
                    throw new MessageException("定义的快餐餐台不存在或未启用!");
                }
            }
            if (order.MemberCardId > 0)
            {
                // The cached member card is tried first, and the member proxy is used only on a
                // cache miss. The card stays null when MemberCardId is zero or less.
                memberCard = MemberBiz.Instance.GetMemberCardFormDbCache(order.MemberCardId);
                if (memberCard == null)
                {
                    memberCard = ROMMemberProxy.Instance.GetMemberInfoByCardId(order.MemberCardId, false);
                }
            }
            #endregion 取订单信息

            // The returned list is searched again by dish id, and a missing dish is reported as a
            // non-existent product.
            var dishPriceView = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, memberCard, tableInfo.DiningTableTypeId, dishId);
            var priceData = dishPriceView.Find(t => t.Dish.DishId == dishId);
            if (priceData == null)
            {
                throw new MessageException("商品不存在！");
            }
            return priceData;
        }

        /// <summary>
        /// Appends one request mapping per cooking to the line's DishRequestList. That list must
        /// already exist; the callers reset it first. A null cooking list adds nothing. A cooking
        /// with CookingId above 0 is loaded from its definition, whose name and price overwrite the
        /// caller's values in the passed model. A cooking with CookingId 0 or less keeps the name,
        /// price and number as sent.
        /// </summary>
        private void SetOrderDishCooking(OrderDishViewModel orderDishInfo, List<OrderDishCookingQueryModel> cookings)
        {
            if (cookings != null)
            {
                foreach (var c in cookings)
                {
                    RequestInfo request = new RequestInfo();
                    if (c.CookingId > 0)
                    {
                        request = DishPracticeBiz.Instance.GetRequestInfo(c.CookingId);
                        if (request == null)
                        {
                            throw new MessageException("做法[" + c.CookingName + "]不存在！");
                        }
                        c.CookingName = request.RequestName;
                        c.CookingPrice = request.RequestPrice;
                        // A request that is not counted by quantity is always recorded with number
                        // 1, whatever number was sent.
                        if (request.IsRequestNum == 0)
                        {
                            c.Num = 1m;
                        }
                    }
                    // Each mapping gets a new snowflake id, status 1 and no returned quantity, and
                    // is tied to the line's OrderDishId.
                    orderDishInfo.DishRequestList.Add(new OrderDishRequestMappingInfo()
                    {
                        MappingId = SnowFlakeUtil.GetId(),
                        OrderDishId = orderDishInfo.OrderDishId,
                        RequestId = c.CookingId,
                        RequestName = c.CookingName,
                        RequestNum = c.Num,
                        RequestPrice = c.CookingPrice,
                        ReturnRequestNum = 0m,
                        StatusCode = 1
                    });
                }
            }
        }

        /// <summary>
        /// 设置时价菜金额为用户输入的金额
        /// </summary>
        /// <param name="dishPrice"></param>
        /// <param name="orderDishInfo"></param>
        private void SetManualPrice(decimal dishPrice, OrderDishViewModel orderDishInfo)
        {
            // All four price fields get the same entered value, so member and special pricing give
            // no price difference on this line.
            orderDishInfo.MemberPrice = dishPrice;
            orderDishInfo.DishPriceOrg = dishPrice;
            orderDishInfo.SpecialPrice = dishPrice;
            orderDishInfo.SalePrice = dishPrice;
            orderDishInfo.PriceType = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType.Bargained;
        }

        public List<OrderDishViewModel> FindOrderDishesForShoppingCar(long orderId)
        {
            // An empty list is returned when there is no cart data or the cart belongs to a
            // different order.
            List<OrderDishViewModel> dishes = new List<OrderDishViewModel>();
            var orders = UserOrderDishDataBiz.Instance.OrderData;
            if (orders != null && orders.OrderId == orderId)
            {
                return orders.Dishes;
            }
            return dishes;
        }

        public List<long> DeleteOrderDishesForShoppingCar(List<long> orderDishIds)
        {
            // A null or empty id list is rejected before any removal.
            if (orderDishIds == null || orderDishIds.Count == 0)
            {
                throw new MessageException("参数错误！");
            }
            var removeIds = new List<long>();
            foreach (var id in orderDishIds)
            {
                // One removal can return several ids, and all of them are collected into the
                // result.
                removeIds.AddRange(BusinessService.Instance.RemoveTmepOrderDishData(id));
            }
            return removeIds;
        }

        /// <summary>
        /// 增加商品数量
        /// </summary>
        /// <returns></returns>
        public object IncreaseOrderDishNumForShoppingCar(long orderId, long orderDishId, decimal num)
        {
            // The false argument is passed through to AddTempOrderDishCount as given.
            try
            {
                var resDishes = BusinessService.Instance.AddTempOrderDishCount(orderId, orderDishId, num,false);
                return new { State = 1, List = resDishes };
            }
            catch (Exception ex)
            {
                // Only a BusinessException whose message contains the special-dish quantity text
                // is turned into State 2. Any other exception is rethrown to the caller.
                if (ex is Evt.Framework.Common.BusinessException && ex.Message.Contains("点取数量超出特价菜数量"))
                {
                    return new
                    {
                        State = 2,
                        List = (List<OrderDishViewModel>)null
                    };
                }
                throw ex;
            }
        }

        public object GetPackageInfo(int dishId)
        {
            // A package is returned only when exactly one matches the dish id; none or several
            // give null.
            var package = BusinessService.Instance.FindPackages(new PackageCondition { DishId = dishId }, true);
            if (package != null && package.Count == 1)
            {
                return package[0];
            }
            return null;
        }

        /// <summary>
        /// 修改购物车中的点菜信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public object ChangeOrderDishInfoForShoppingCar(ChangeOrderDishInfoForShoppingCarQueryModel query)
        {
            // When there is no cart data, State 1 is returned with an empty list instead of an
            // error.
            var orders = UserOrderDishDataBiz.Instance.OrderData;
            if (orders != null && orders.Dishes != null)
            {
                var preOrderDish = orders.Dishes.Find(o => o.OrderDishId == query.OrderDishId);
                // The line must be in the cart and belong to the order in the request.
                if (preOrderDish == null || preOrderDish.DiningOrderId != query.OrderId)
                {
                    throw new MessageException("未找到要修改的商品");
                }
                var dish = DishBiz.Instance.GetDish(preOrderDish.DishId);
                if (dish == null)
                {
                    throw new MessageException("未找到要修改的商品");
                }
                List<OrderDishCookingQueryModel> cookings = null;
                // This is the object held in the cart, so every change below edits the cart line
                // in place.
                OrderDishViewModel orderDishInfo = preOrderDish;
                // Temporary dishes take a new name and price, and random-price dishes take a new
                // unit and price. Other dishes are priced again only when the unit changes. With
                // the same unit, only the cookings and amounts are recalculated.
                if (dish.IsTemporary == 1)
                {
                    orderDishInfo.DishName = query.DishName;
                    SetManualPrice(query.DishPrice, orderDishInfo);
                }
                else if (dish.IsRandomPrice == 1)
                {
                    orderDishInfo.DishPortionsId = query.UnitId;
                    orderDishInfo.DishPortions = DishDealBiz.Instance.GetPortionsNameById(query.UnitId);
                    SetManualPrice(query.DishPrice, orderDishInfo);
                }
                else if (orderDishInfo.DishPortionsId != query.UnitId)
                {
                    // The deep clone keeps the line's ids, quantity and discounts after the copy
                    // below overwrites them. It also serves to restore the line if the
                    // special-price check fails.
                    var oldOrderDish =ObjectCopyUtil.DeepCloneByEmit(orderDishInfo);
                    DiningTableInfo tableInfo = null;
                    DiningOrderInfo order = null;
                    MemberCardViewModel memberCard = null;
                    var priceData = GetOrderDishPriceData(query.OrderId, orderDishInfo.DishId, query.UnitId, ref tableInfo, ref order, ref memberCard);
                    var unit = priceData.Units.Find(t => t.PortionsId == query.UnitId);
                    if (unit == null)
                    {
                        throw new MessageException("商品单位不存在！");
                    }
                    // The new line is built at the new unit's price with the old quantity, then
                    // copied over the cart line. The line's identity and order id are then put
                    // back.
                    var orderDish = BusinessLogicBiz.OrderOneDish(priceData, unit, oldOrderDish.DishNum);
                    ObjectCopyUtil.CopyFrom(orderDish, orderDishInfo);
                    orderDishInfo.OrderDishId = oldOrderDish.OrderDishId;
                    orderDishInfo.DiningOrderId = oldOrderDish.DiningOrderId;
                    if (query.IsOriginalPrice)
                    {
                        orderDishInfo.SalePrice = orderDishInfo.DishPriceOrg;
                        orderDishInfo.PriceType = 0;
                        orderDishInfo.PriceOfferId = unit.NormalPrice.SchemeId;
                    }
                    // The old normal discount and its scheme are kept, while the member discount
                    // is reset to 100 with no offer. When a normal discount below 100 exists, the
                    // member discount stacks only if the unit allows double discount. Without a
                    // normal discount, the member discount always applies. For example, normal 90
                    // without double discount gives Discount 90; with double discount and member
                    // 95 it gives 85.5.
                    orderDishInfo.DiscountSchemeId = oldOrderDish.DiscountSchemeId;
                    orderDishInfo.NormalDiscount = oldOrderDish.NormalDiscount;
                    orderDishInfo.MemberDiscount = 100m;
                    orderDishInfo.MemberCouponOfferId = 0;
                    if (orderDishInfo.NormalDiscount < 100m)
                    {
                        if (unit.IsDoubleDiscount)
                        {
                            orderDishInfo.MemberDiscount = orderDish.MemberDiscount;
                            orderDishInfo.MemberCouponOfferId = unit.MemberDiscountSchemeId;
                        }
                    }
                    else
                    {
                        orderDishInfo.MemberDiscount = orderDish.MemberDiscount;
                        orderDishInfo.MemberCouponOfferId = unit.MemberDiscountSchemeId;
                    }

                    orderDishInfo.Discount = orderDishInfo.MemberDiscount * orderDishInfo.NormalDiscount / 100m;
                    // Without a member card the member offer id is cleared, but the member
                    // discount worked out above stays.
                    if (memberCard == null)
                    {
                        orderDishInfo.MemberCouponOfferId = 0;
                    }
                    
                    if (orderDishInfo.PriceType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType.Special)
                    {
                        if (!BusinessService.Instance.CheckSpecialDishNum(orderDishInfo, query.OrderId))
                        {
                            // The snapshot is copied back into the cart line, so a rejected unit
                            // change leaves the cart as it was.
                            ObjectCopyUtil.CopyFrom(oldOrderDish, orderDishInfo);
                            return new
                            {
                                State = 2,
                                List = (List<OrderDishViewModel>)null
                            };
                        }
                    }
                }
                // Cookings are rebuilt from the request on every branch, and then
                // CalculateDishInfoAmount recomputes the line amounts with the new prices and
                // cooking price.
                orderDishInfo.DishRequestList = new List<OrderDishRequestMappingInfo>();

                cookings = query.ToArgmentCookings();
                SetOrderDishCooking(orderDishInfo, cookings);
                orderDishInfo.CookingPrice = orderDishInfo.ActualCookingPrice = orderDishInfo.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum);
                OrderBiz.Instance.CalculateDishInfoAmount(orderDishInfo);
                return new
                {
                    State = 1,
                    List = new List<OrderDishViewModel> { orderDishInfo }
                };
            }
            return new
            {
                State = 1,
                List = new List<OrderDishViewModel>()
            };
        }
    }
}
