/*
 * Marks an order dish and its package child dishes as free, and changes a dish's unit price.
 * GetFreeDishes checks the requested quantity against what is left on the row (ordered minus
 * returned). For an order that is still being freely edited, it changes the in-memory dish list
 * and returns null. Otherwise it builds five lists of rows and requests and returns them to the
 * caller. ChangeOrderDishPrice either writes the price through an order-aware overload and
 * recalculates package children, or edits the in-memory dish and records an authorizer entry. Both
 * methods have OrderBiz recompute amounts after they change prices or discounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Booking;

// 业务服务
namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        #region 点赠菜
        /// <summary>
        /// Returns null when the dish's order is not yet done. Otherwise the tuple holds, in this
        /// order: original rows to update, rows made free in place, new free rows, requests whose
        /// count was reduced, and requests to delete.
        /// </summary>
        public Tuple<List<OrderDishViewModel>, List<OrderDishViewModel>, List<OrderDishViewModel>, List<OrderDishRequestMappingInfo>, List<OrderDishRequestMappingInfo>> GetFreeDishes(long orderDishId, long orderId, decimal freeNum, IsFreeDishType freeType, List<OrderDishViewModel> listDishes)
        {

            // A zero or negative id throws an ArgumentException with no message, before the list
            // is searched.
            if (orderDishId <= 0)
            {
                throw new ArgumentException();
            }

            // The dish is looked up only in the caller's listDishes, not reloaded, so every later
            // change applies to those same objects.
            var dish = listDishes.Find(o => o.OrderDishId == orderDishId);

            // A row that is already free in any way (IsFreeDish not 0) is rejected as if it did
            // not exist.
            if (dish == null || dish.IsFreeDish != 0)
            {
                throw new BusinessException("订单商品不存在！");
            }

            // Only a non-default free type is blocked on rows whose DishProperty is 2; GetRemark
            // supplies the operation name in the message.
            if (freeType != default(IsFreeDishType) && dish.DishProperty == 2)
            {
                throw new BusinessException(string.Format("套餐子商品不能{0}！", freeType.GetRemark()));
            }

            // Fails when nothing is left on the row or when the row has a ReturnOrderDishId set.
            if (dish.DishNum - dish.DishReturnCount == 0 || dish.ReturnOrderDishId > 0)
            {
                throw new BusinessException("1090017");
            }

            // Example: DishNum 3, DishReturnCount 1, freeNum 2.5 passes; freeNum 2.5 with one more
            // return throws. The limit is trimmed for display, so 2.50 shows as "2.5".
            if (dish.DishNum - dish.DishReturnCount < freeNum)
            {
                throw new BusinessException(string.Format("商品【{1}】可{2}数量最多为:{0}！", (dish.DishNum - dish.DishReturnCount).ToString().TrimEnd('0').TrimEnd('.'), dish.DishName, freeType.GetRemark()));
            }

            if (dish.DishNum - dish.DishReturnCount == 0 || dish.ReturnOrderDishId > 0)
            {
                throw new BusinessException("1090017");
            }

            // The check above rules out freeNum above the remainder, so this is true only when
            // freeNum equals it. Example: 3 ordered, 1 returned, freeNum 2 → all free.
            var isAllFree = dish.DishNum - dish.DishReturnCount <= freeNum;

            // Package children of this row; the list may be empty for a plain dish.
            var subList = OrderDishExtend.GetPackageChildDishes(listDishes, dish.OrderDishId);

            // Decides, on the done-order all-free path, whether rows can be flipped in place or
            // must be split.
            var hasReturnDish = dish.DishReturnCount > 0;

            // Used only by SetDishAllFree.
            var isReSettleByOrderId = ConsumptionBiz.Instance.IsReSettleByOrderId(dish.DiningOrderId);


            //自由点菜，直接更新集合返回
            if (!dish.IsDoneOrder)
            {
                //全部赠送取消套餐子菜

                if (isAllFree)
                {
                    // The whole remainder becomes free on the existing rows. Changes land on the
                    // objects in listDishes, and this branch returns nothing.
                    SetDishAllFree(dish, subList, freeType, isReSettleByOrderId);

                    // The parent is put first so the authorizer cleanup below also covers it.
                    subList.Insert(0, dish);

                    //点菜授权表特殊处理
                    subList.ForEach(o => o.OperationAuthorizers.RemoveAll(t => t.OperationType == 1 || t.OperationType == 3));
                }
                else
                {
                    //部分赠送，返回需要赠送的份数

                    var retList = CreateFreeDish(freeNum, dish, subList, freeType);

                    // New rows for the partly free quantity start with no requests and lose
                    // authorizer entries of types 1 and 3 before being added to the order.
                    retList.ForEach(o =>
                    {
                        o.DishRequestList = new List<OrderDishRequestMappingInfo>();

                        o.OperationAuthorizers.RemoveAll(t => t.OperationType == 1 || t.OperationType == 3);

                    });

                    AddDishToOrderData(orderId, retList, false, true);
                }

                // Callers must treat null as "list already updated".
                return null;
            }
            //浏览版订单操作


            var posUpdateFreeDishes = new List<OrderDishViewModel>();//需要修改的已赠送菜

            // Original rows (parent and children) whose quantities or prices change.
            var posUpdateDoneDishes = new List<OrderDishViewModel>(); //需要修改的已结账菜

            // New free rows; all of them get the free pricing reset further down.
            var posCreateDishes = new List<OrderDishViewModel>(); //需要赠送的菜

            // Requests whose RequestNum is cut down to the returned count.
            var posUpdateRequests = new List<OrderDishRequestMappingInfo>();

            // Requests detached from the original rows.
            var posDeleteReqeusts = new List<OrderDishRequestMappingInfo>();


            if (isAllFree)
            {
                //做法全返
                if (!hasReturnDish)
                {
                    // Nothing was returned, so the existing parent and children become free in
                    // place; the free pricing for them is reset further down.
                    SetDishAllFree(dish, subList, freeType, isReSettleByOrderId);

                    posUpdateFreeDishes.Add(dish);

                    subList.ForEach(o =>
                    {
                        posUpdateFreeDishes.Add(o);
                    });
                }
                //有退菜
                else
                {
                    // Some quantity was returned, so new free rows carry the unreturned part while
                    // the originals keep only the returned part.
                    var retList = CreateFreeDish(freeNum, dish, subList, freeType);

                    decimal packageActualCookingPrice = 0.0m;

                    decimal packageCookingPrice = 0.0m;

                    retList.ForEach(o =>
                    {
                        if (o.DishRequestList != null)
                        {
                            // On each new row, fully returned requests are dropped and the rest
                            // keep only their unreturned count. Example: RequestNum 3,
                            // ReturnRequestNum 1 → RequestNum 2, ReturnRequestNum 0.
                            o.DishRequestList.RemoveAll(r => r.RequestNum == r.ReturnRequestNum);

                            o.DishRequestList.ForEach(r =>
                              {
                                  r.RequestNum = r.RequestNum - r.ReturnRequestNum;
                                  r.ReturnRequestNum = 0;

                              });

                            // Cooking price is rebuilt from the remaining requests. Example: 2 × 5
                            // = 10.
                            o.ActualCookingPrice = o.CookingPrice = o.DishRequestList.Sum(r => r.RequestNum * r.RequestPrice);

                            packageActualCookingPrice += o.ActualCookingPrice;
                            packageCookingPrice += o.CookingPrice;
                        }
                    });

                    // The first returned row gets the cooking prices of every row summed, its own
                    // included. An empty retList would throw here.
                    retList[0].ActualCookingPrice = packageActualCookingPrice;
                    retList[0].CookingPrice = packageCookingPrice;

                    retList.ForEach(o =>
                    {
                        posCreateDishes.Add(o);
                    });


                    var list = new List<OrderDishViewModel>() { dish };

                    list.AddRange(subList);


                    // Processes the original parent and its children.
                    list.ForEach(o =>
                    {
                        if (o.DishRequestList != null)
                        {
                            // Requests with nothing returned belong wholly to the free copy, so
                            // they are detached from the original row.
                            var taijiaos = o.DishRequestList.FindAll(t => t.ReturnRequestNum == 0);

                            posDeleteReqeusts.AddRange(taijiaos);

                            taijiaos.ForEach(t => o.DishRequestList.Remove(t));

                            o.DishRequestList.ForEach(r =>
                            {
                                // A partly returned request keeps only its returned count on the
                                // original row. Example: RequestNum 3, ReturnRequestNum 1 → 1.
                                if (r.RequestNum > r.ReturnRequestNum && r.ReturnRequestNum > 0)
                                {
                                    r.RequestNum = r.ReturnRequestNum;
                                    posUpdateRequests.Add(r);
                                }

                                if (r.ReturnRequestNum == 0)
                                {
                                    posDeleteReqeusts.Add(r);
                                }
                            });
                        }

                        // The original row's cooking price now counts only returned requests; its
                        // actual cooking price is set to zero.
                        o.CookingPrice = o.DishRequestList == null ? 0.0m : o.DishRequestList.FindAll(t => t.ReturnRequestNum > 0).Sum(r => r.RequestNum * r.RequestPrice);

                        o.ActualCookingPrice = 0.0m;

                        posUpdateDoneDishes.Add(o);
                    });
                }
            }
            else
            {
                //部分赠送
                var retList = CreateFreeDish(freeNum, dish, subList, freeType); //部分赠送，返回需要赠送的分数

                // Partly free in a done order: new rows keep the original creator and carry no
                // requests. This method does not change the original rows beyond queuing them for
                // update.
                retList.ForEach(o =>
                {
                    o.CreatedBy = dish.CreatedBy;

                    o.DishRequestList = new List<OrderDishRequestMappingInfo>();

                    posCreateDishes.Add(o);

                });

                var list = new List<OrderDishViewModel>() { dish };

                list.AddRange(subList);

                list.ForEach(o =>
                {
                    posUpdateDoneDishes.Add(o);
                });
            }

            // Every new free row gets the free type, all discounts set to 100 and no discount
            // scheme. Its sale price goes back to DishPriceOrg, then its amounts are recalculated.
            posCreateDishes.ForEach(o =>
            {
                o.IsFreeDish = (int)freeType;
                o.Discount = 100;
                o.NormalDiscount = 100;
                o.MemberDiscount = 100;
                o.DiscountSchemeId = 0;
                o.SalePrice = o.DishPriceOrg;
                o.PriceType = 0;
                o.DiscountType = 0;

                // Rows without a creator get the current staff id.
                if (o.CreatedBy == 0)
                {
                    o.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                }

                o.CreatedOn = RMSDateTime.Now;

                o.StatusCode = 1;

                OrderBiz.Instance.CalculateDishInfoAmount(o);
            });

            // Rows freed in place get the same price reset, but their creation fields are left
            // alone.
            posUpdateFreeDishes.ForEach(o =>
            {
                o.IsFreeDish = (int)freeType;
                o.Discount = 100;
                o.NormalDiscount = 100;
                o.MemberDiscount = 100;
                o.DiscountSchemeId = 0;
                o.SalePrice = o.DishPriceOrg;
                o.PriceType = 0;
                o.DiscountType = 0;

                OrderBiz.Instance.CalculateDishInfoAmount(o);
            });

            return new Tuple<List<OrderDishViewModel>, List<OrderDishViewModel>, List<OrderDishViewModel>, List<OrderDishRequestMappingInfo>, List<OrderDishRequestMappingInfo>>(posUpdateDoneDishes, posUpdateFreeDishes, posCreateDishes, posUpdateRequests, posDeleteReqeusts);
        }
        #endregion

        #region 菜品改价

        /// <summary>
        /// 修改点菜单价
        /// </summary>
        /// <returns>套餐菜，如果更新子菜</returns>
        public List<OrderDishViewModel> ChangeOrderDishPrice(long orderId, long orderDishId, decimal price, int reasonId, string reasonText, int author, OrderDishPriceType priceType)
        {
            // Only special and member prices are handled; any other type returns null without any
            // change.
            if (priceType != OrderDishPriceType.Special && priceType != OrderDishPriceType.Member)
            {
                return null;
            }

            // Dishes are reloaded here instead of taken from the caller.
            var allDishes = GetOrderDishes(orderId, false);

            var dish = allDishes.Find(o => o.OrderDishId == orderDishId);

            if (dish == null)
            {
                return null;
            }
            DiningOrderInfo order = null;
            // The order is checked only for a positive orderId. Otherwise order stays null and is
            // passed on as null.
            if (orderId > 0)
            {
                order = OrderBiz.Instance.GetOrder(dish.DiningOrderId);

                // Only orders whose OrderStatus is 1 or 2 can be repriced.
                if (order == null || order.StatusCode == 0 || order.OrderId != orderId || (order.OrderStatus != 1 && order.OrderStatus != 2))
                {
                    throw new BusinessException("订单发生变化，改价失败!");
                }
            }

            // A member price is refused on rows with IsFreeDish 1 or 3, and on fully returned
            // rows.
            if (priceType == OrderDishPriceType.Member)
            {
                if (dish.IsFreeDish == 1)
                {
                    throw new BusinessException("已赠送，砍价失败!");
                }
                if (dish.IsFreeDish == 3)
                {
                    throw new BusinessException("已使用优惠券，砍价失败!");
                }
                if (dish.DishNum <= dish.DishReturnCount)
                {
                    throw new BusinessException("商品已退完，砍价失败!");
                }
            }

            if (dish.IsPackageDishChild)
            {
                throw new BusinessException("套餐子商品不允许修改单价!");
            }
            if (dish.ReturnOrderDishId > 0)
            {
                throw new BusinessException("已退商品不允许修改单价!");
            }

            // The returned list always starts with the dish, then any package children.
            var list = new List<OrderDishViewModel>() { dish };

            var subList = new List<OrderDishInfo>();

            // Captured before any change so the authorizer record can store the before and after
            // values.
            decimal oldPrice = dish.SalePrice;

            if (dish.IsDoneOrder)
            {
                // A done order is persisted through the overload. Dishes are then reloaded so the
                // children are read after the update.
                OrderDishInfo updateDish = ChangeOrderDishPrice(order, dish, price, reasonId, author, priceType);

                allDishes = GetOrderDishes(orderId, false);

                var fileds = new List<string>();

                if (dish.IsMainPackage)
                {
                    var childDishes = OrderDishExtend.GetPackageChildDishes(allDishes, dish.OrderDishId);

                    // Children are recalculated from a copy of the updated parent row.
                    var posendeDish = ObjectCopyUtil.CopyFrom<OrderDishInfo, OrderDishViewModel>(updateDish);

                    childDishes = OrderBiz.Instance.CalculatePackageSubDishPrice(posendeDish, childDishes);

                    list.AddRange(childDishes);

                    childDishes.ForEach(o => subList.Add(o));

                    // Collects the names of every field any child reports as changed, without
                    // duplicates, and adds them to the fixed update field list.
                    childDishes.ForEach(o =>
                    {
                        foreach (var file in o.updateFileds)
                        {
                            if (!fileds.Contains(file))
                                fileds.Add(file);
                        }
                    });


                    OrderBiz.Instance.UpdateOrderDish(subList, "SpecialPrice,MemberPrice,DiscountSchemeId,sale_price,price_type,discount,dish_price_org,member_discount,normal_discount,discount_type," + string.Join(",", fileds));

                    #region 赠菜处理
                    // Free package rows (Present, GroupPackageDish) whose package id is this dish
                    // also get their children recalculated. subList keeps growing, so each update
                    // call also resends rows from earlier passes.
                    foreach (var freeDish in allDishes.FindAll(t => t.IsFreeDish == (int)IsFreeDishType.Present && t.DishProperty == (int)DishPropertyType.GroupPackageDish && OrderDishExtend.GetPackageId(t) == dish.OrderDishId))
                    {
                        childDishes = OrderDishExtend.GetPackageChildDishes(allDishes, freeDish.OrderDishId);

                        posendeDish = ObjectCopyUtil.CopyFrom<OrderDishInfo, OrderDishViewModel>(freeDish);

                        childDishes = OrderBiz.Instance.CalculatePackageSubDishPrice(posendeDish, childDishes);

                        childDishes.ForEach(o => subList.Add(o));

                        OrderBiz.Instance.UpdateOrderDish(subList, "SpecialPrice,MemberPrice,DiscountSchemeId,sale_price,price_type,discount,dish_price_org,member_discount,normal_discount,discount_type," + string.Join(",", fileds));
                    }
                    #endregion
                }

                // Children of the free package rows are not included in the returned list.
                return list;
            }

            dish.PriceType = (int)priceType;
            if (priceType == OrderDishPriceType.Special)
            {
                // A special price replaces the original, sale, member and special prices. A member
                // price replaces only SalePrice.
                dish.DishPriceOrg = dish.SalePrice = dish.MemberPrice = dish.SpecialPrice = price;
            }
            else
            {
                dish.SalePrice = price;
            }

            if (dish.IsMainPackage)
            {
                var childDishes = OrderDishExtend.GetPackageChildDishes(allDishes, dish.OrderDishId);

                childDishes = OrderBiz.Instance.CalculatePackageSubDishPrice(dish, childDishes);

                // Each child's should-pay and member prices are updated using its own changed
                // flags.
                childDishes.ForEach(o => { o.UpdateShouldActPrice(o.IsChangedActPrice); o.UpdateShouldMemberPrice(o.IsChangedMemberPrice); });

                list.AddRange(childDishes);
            }

            // Discounts are cleared before amounts are recalculated, so a special price is charged
            // undiscounted.
            if (priceType == OrderDishPriceType.Special)
            {
                dish.Discount = 100;
                dish.MemberDiscount = 100;
                dish.NormalDiscount = 100;
                dish.DiscountType = 0;
                dish.DiscountSchemeId = 0;
            }

            OrderBiz.Instance.CalculateDishInfoAmount(dish);

            if (priceType == OrderDishPriceType.Special)
            {
                // Removing any earlier entry of the same type first leaves one authorizer record
                // per price type.
                dish.OperationAuthorizers.RemoveAll(t => t.OperationType == (int)DALLALIN.RMS.DTO.OperationAuthoredType.ChangePrice);
                dish.OperationAuthorizers.Add(OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.ChangePrice, price, author, reasonId: reasonId, itemId: dish.OrderDishId, operationAfterValue: price, operationBeforeValue: oldPrice));
            }
            else
            {
                dish.OperationAuthorizers.RemoveAll(t => t.OperationType == (int)DALLALIN.RMS.DTO.OperationAuthoredType.IndependentChangePrice);
                dish.OperationAuthorizers.Add(OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.IndependentChangePrice, price, author, reasonId: reasonId, itemId: dish.OrderDishId, operationAfterValue: price, operationBeforeValue: oldPrice));
            }

            UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();

            return list;
        }
        #endregion

    }


}
