/*
 * Turns imported online orders into priced order-dish view models for a dining order.
 * FindOnlineOrderNumList fetches a page of online orders and seeds a SpecialOrderDishConfig from
 * dishes already on the dining order. FindOnlineOrderDishesPrice converts each online order's
 * dishes and hands them to FindOrderDishList. That method groups each main or normal dish with its
 * package children and flags the group as deleted, disabled or sold out through IsDelete,
 * IsDishDisable and IsSaleOut, in that order. Otherwise it copies prices, discounts and request
 * prices from current dish price data, with package add-on prices from
 * FindPackageMustAndNotMustDish and each dish's price unit from FindPackageDishPortionsList.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Services
{

    public class OnlineOrderService
    {
        /// <summary>
        /// Created by the static initializer; with the private constructor, Instance is the only
        /// way to reach the service.
        /// </summary>
        private static OnlineOrderService _instance = new OnlineOrderService();
        private OnlineOrderService()
        {

        }
        public static OnlineOrderService Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Returns one entry per processed dish, flagged entries included; a null or empty
        /// bookDishList yields an empty list. When dishSales is null the full sale-out list is
        /// loaded here, so a caller that passes a list, even an empty one, decides which sale-out
        /// records apply. specialConfig is changed by AddSpecialDish for each priced dish.
        /// </summary>
        public List<MenuOrderDishViewModel> FindOrderDishList(List<OrderDishViewModel> bookDishList, long diningOrderId, DateTime orderTime, MemberCardViewModel memberCard, int tableTypeId, int floorId, SpecialOrderDishConfig specialConfig, List<DishSaleOutInfo> dishSales = null)
        {
            List<MenuOrderDishViewModel> returnList = new List<MenuOrderDishViewModel>();
            if (bookDishList == null || bookDishList.Count == 0)
            {
                return returnList;
            }
            DishBiz.Instance.FindAllDishList();
            List<DishPriceModel> noSchemeDishViewList = DishBiz.Instance.FindDishViewList().Select(o => o.ToDishPriceModel()).ToList();
            // The scheme-priced list depends on order time, member card, table type and floor, and
            // is used only for the first dish of each group; the no-scheme list prices package
            // children.
            List<DishPriceModel> dishViewList = OrderBiz.Instance.FindDishPriceViewList(orderTime, memberCard, tableTypeId, floorId);
            List<DishSaleOutInfo> saleOutDishList = dishSales == null ? DishSaleOutBiz.Instance.FindSaleOutAllList() : dishSales;
            // Disabled dishes are taken from the priced list as those with IsEnable equal to 0.
            List<DishModel> disableDishList = dishViewList.Select(o => o.Dish).ToList().FindAll(o => o.IsEnable == 0);
            List<PackageView> packageDishList = DishPackageBiz.Instance.FindPackageList(null, true);
            List<RequestInfo> requestList = DishPracticeBiz.Instance.FindAllRequestList();
            List<DishPortionsInfo> portionsList = DishDealBiz.Instance.FindDishPortionsList();
            // Child dishes never start a group; they enter returnList only through their group
            // package main dish below, so a child whose main is not in bookDishList produces no
            // entry.
            bookDishList.FindAll(mainOrNormalDish => mainOrNormalDish.DishProperty != (int)DishPropertyType.ChildDish)
                .ForEach(mainOrNormalDish =>
                {
                    List<OrderDishViewModel> dishPackage = new List<OrderDishViewModel>();
                    dishPackage.Add(mainOrNormalDish);
                    if (mainOrNormalDish.DishProperty == (int)DishPropertyType.GroupPackageDish)
                    {
                        // Children are appended after the main in SortIndex order, keeping the
                        // main at index 0, which every check and the package price roll-up rely
                        // on.
                        OrderDishExtend.GetPackageChildDishes(bookDishList, mainOrNormalDish.OrderDishId).OrderBy(d => d.SortIndex).ToList().ForEach(d => dishPackage.Add(d));
                    }
                    List<Tuple<OrderDishViewModel, DishUnitModel>> tempTuple = FindPackageDishPortionsList(dishPackage, dishViewList, noSchemeDishViewList);
                    List<OrderDishViewModel> mustDish = null;
                    List<OrderDishViewModel> notMustDish = null;
                    Tuple<List<OrderDishViewModel>, List<OrderDishViewModel>> tuple = FindPackageMustAndNotMustDish(dishPackage, packageDishList);
                    if (tuple != null)
                    {
                        mustDish = tuple.Item1;
                        notMustDish = tuple.Item2;
                    }

                    // The first matching check flags every dish of the group. IsDelete must come
                    // first: it returns true whenever a multi-dish group has no must list, and the
                    // later checks index mustDish without a null test.
                    if (IsDelete(dishPackage, mustDish, tempTuple))
                    {
                        dishPackage.ForEach(s => returnList.Add(new MenuOrderDishViewModel(s) { IsDelete = true, IsDisable = false, IsSaleOut = false }));
                        return;
                    }
                    bool isDishDisable = IsDishDisable(dishPackage, mustDish, disableDishList);
                    if (isDishDisable)
                    {
                        dishPackage.ForEach(s => returnList.Add(new MenuOrderDishViewModel(s) { IsDelete = false, IsDisable = true, IsSaleOut = false }));
                        return;
                    }
                    bool isSaleOut = IsSaleOut(dishPackage, mustDish, saleOutDishList);
                    if (isSaleOut)
                    {
                        dishPackage.ForEach(s => returnList.Add(new MenuOrderDishViewModel(s) { IsDelete = false, IsDisable = false, IsSaleOut = true }));
                        return;
                    }

                    // Dishes reaching here are priced one by one; an optional (not-must) child
                    // that is missing, disabled or sold out is flagged alone and left out of
                    // package, while the rest of the group is still priced.
                    List<OrderDishViewModel> package = new List<OrderDishViewModel>();
                    dishPackage.ForEach(d =>
                    {
                        OrderDishViewModel orderDish = d;
                        Tuple<OrderDishViewModel, DishUnitModel> tTuple = tempTuple.Find(t => t.Item1.OrderDishId == d.OrderDishId);
                        if (notMustDish != null && notMustDish.Exists(n => n.OrderDishId == d.OrderDishId))
                        {
                            if (tTuple == null || tTuple.Item2 == null)
                            {
                                returnList.Add(new MenuOrderDishViewModel(d) { IsDelete = true, IsDisable = false, IsSaleOut = false });
                                return;
                            }
                            isDishDisable = IsDishDisable(new List<OrderDishViewModel> { d }, null, disableDishList);
                            if (isDishDisable)
                            {
                                returnList.Add(new MenuOrderDishViewModel(d) { IsDelete = false, IsDisable = true, IsSaleOut = false });
                                return;
                            }
                            isSaleOut = IsSaleOut(new List<OrderDishViewModel> { d }, null, saleOutDishList);
                            if (isSaleOut)
                            {
                                returnList.Add(new MenuOrderDishViewModel(d) { IsDelete = false, IsDisable = false, IsSaleOut = true });
                                return;
                            }
                        }
                        // Cooking dishes keep the prices they arrived with; only their discounts
                        // are refreshed from the unit.
                        if (d.TeaType != (int)OrderDishTeaType.Cooking)
                        {
                            orderDish.MemberPrice = tTuple.Item2.MemberPrice.CurrentPrice;
                            orderDish.SpecialPrice = tTuple.Item2.SpecialPrice.CurrentPrice;
                            orderDish.DishPriceOrg = tTuple.Item2.NormalPrice.CurrentPrice;       //标准价
                            orderDish.SalePrice = tTuple.Item2.CurrentPrice.CurrentPrice;        //当前售价，会修改
                            orderDish.MemberCouponOfferId = tTuple.Item2.MemberPrice.SchemeId;
                            orderDish.PriceType = (int)tTuple.Item2.PriceType;
                            orderDish.PriceOfferId = tTuple.Item2.CurrentPrice.SchemeId;
                        }
                        orderDish.NormalDiscount = tTuple.Item2.Discount;
                        orderDish.MemberDiscount = tTuple.Item2.MemberDiscount;
                        // Cooking dishes skip the block above, so this is where their PriceOfferId
                        // is taken from the unit when a member discount applies.
                        if(orderDish.MemberDiscount < 100)
                        {
                            orderDish.PriceOfferId = tTuple.Item2.CurrentPrice.SchemeId;
                        }
                        // Discounts are percentages where 100 means none, so they multiply: normal
                        // 90 and member 80 give 90 * 80 / 100 = 72.
                        orderDish.Discount = orderDish.NormalDiscount * orderDish.MemberDiscount / 100;
                        orderDish.DiscountType = (int)tTuple.Item2.DiscountType;
                        orderDish.DiscountSchemeId = tTuple.Item2.DiscountSchemeId;
                        orderDish.TeaType = d.TeaType;
                        orderDish.OnlineOrderDishId = (int)d.OrderDishId;
                        // OnlineOrderId is read from the incoming DiningOrderId before the end of
                        // the group loop overwrites DiningOrderId with the target diningOrderId,
                        // so this assignment must stay ahead of that.
                        orderDish.OnlineOrderId = (int)d.DiningOrderId;
                        // When the config rejects the dish, it is sold at the unit's normal price
                        // under the normal price scheme. When it accepts it but the dish cannot
                        // take a rate discount, the member discount is removed and the overall
                        // discount reset to 100, while NormalDiscount keeps its unit value.
                        if (!specialConfig.AddSpecialDish(orderDish))
                        {
                            orderDish.PriceOfferId = tTuple.Item2.NormalPrice.SchemeId;
                            orderDish.SalePrice = tTuple.Item2.NormalPrice.CurrentPrice;     //会变化的售价
                            orderDish.PriceType = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType.Normal;
                        }
                        else if (tTuple.Item2.MemberDiscount < 100 && !OrderBiz.Instance.CanDishRateDiscount(orderDish))
                        {
                            orderDish.MemberDiscount = 100;
                            orderDish.MemberCouponOfferId = 0;
                            orderDish.Discount = 100;
                            orderDish.DiscountType = DiscountType.Normal;
                        }

                        // Requests whose type no longer exists are collected and removed after the
                        // loop, since removing from DishRequestList inside its own ForEach would
                        // break the iteration. Manual requests keep their own name and price.
                        List<OrderDishRequestMappingInfo> requestRemoveList = new List<OrderDishRequestMappingInfo>();
                        orderDish.DishRequestList.ForEach(r =>
                        {
                            if (r.IsManual)
                            {
                                return;
                            }
                            RequestInfo request = requestList.Find(l => r.RequestId == l.RequestId);
                            if (request == null)
                            {
                                // 已经删除的做法类型，点关联的做法会显示在其它按钮类型中
                                requestRemoveList.Add(r);
                                return;
                            }
                            r.RequestPrice = request.RequestPrice;
                            r.RequestName = request.RequestName;
                        });
                        requestRemoveList.ForEach(r => 
                        {
                            orderDish.DishRequestList.Remove(r);
                        });
                        // Only requests not returned are charged: a request at 3 with RequestNum 2
                        // and ReturnRequestNum 1 adds 3.
                        orderDish.CookingPrice = orderDish.DishRequestList.Sum(r => r.RequestPrice * (r.RequestNum - r.ReturnRequestNum));
                        package.Add(orderDish);
                        returnList.Add(new MenuOrderDishViewModel(orderDish) { IsDelete = false, IsDisable = false, IsSaleOut = false });
                    });
                    // A group with more than one priced dish is a package: the main dish at index
                    // 0 takes the cooking fees of its unflagged non-cooking children, and their
                    // DishPriceAdd is added to each of its four prices. With such children adding
                    // 5 and 3, a sale price of 50 becomes 58.
                    if (package.Count > 1)
                    {
                        var mainChildDishList = returnList
                        .FindAll(t => t.OrderDish.BelongOrderDishId == package[0].OrderDishId && t.OrderDish.TeaType != (int)OrderDishTeaType.Cooking
                        && !t.IsSaleOut && !t.IsDelete && !t.IsDisable)
                        .Select(t => t.OrderDish);

                        //套餐主菜品汇总制作费、加价
                        package[0].CookingPrice = mainChildDishList.Sum(o => o.CookingPrice);
                        package[0].SalePrice += mainChildDishList.Sum(s => s.DishPriceAdd);
                        package[0].DishPriceOrg += mainChildDishList.Sum(s => s.DishPriceAdd);
                        package[0].MemberPrice += mainChildDishList.Sum(s => s.DishPriceAdd);
                        package[0].SpecialPrice += mainChildDishList.Sum(s => s.DishPriceAdd);

                        // Child prices are then worked out against the updated main, which is
                        // excluded by its OrderDishId. After this every priced dish of the group
                        // gets the target DiningOrderId; flagged dishes keep their own.
                        OrderBiz.Instance.CalculatePackageSubDishPrice(package[0], package.FindAll(o => o.OrderDishId != mainOrNormalDish.OrderDishId));
                    }

                    package.ForEach(p => p.DiningOrderId = diningOrderId);
                });

            // Portion names and amounts are filled for every returned entry, flagged ones
            // included; a portion id not in the portions list leaves the name unchanged.
            returnList.ForEach(t => 
            {
                DishPortionsInfo portions = portionsList.Find(p => p.DishPortionsId == t.OrderDish.DishPortionsId);
                if (portions != null)
                {
                    t.OrderDish.DishPortions = portions.DishPortionsName;
                }

                OrderBiz.Instance.CalculateDishInfoAmount(t.OrderDish);
            });

            return returnList;
        }

        /// <summary>
        /// Splits the group's children into those matching must items of the package definition and
        /// the rest, and sets their DishPriceAdd. Returns null when the group is empty or no
        /// package matches the first dish's id and portion, and a pair of nulls when the number of
        /// must children differs from the definition; FindOrderDishList treats both as having no
        /// must list.
        /// </summary>
        private Tuple<List<OrderDishViewModel>, List<OrderDishViewModel>> FindPackageMustAndNotMustDish(List<OrderDishViewModel> dishPackage, List<PackageView> packageList)
        {
            // 1、先找到对应的套餐
            if (dishPackage == null || dishPackage.Count < 1)
            {
                return null;
            }
            PackageView package = packageList.Find(p=>p.DefaultDishExtended.DishId == dishPackage[0].DishId && p.DefaultDishExtended.DishPortionsId == dishPackage[0].DishPortionsId);
            if (package == null)
            {
                return null;
            }
            // 2、取得选择套餐包含的菜品
            List<OrderDishViewModel> dishs = dishPackage.FindAll(o => o.BelongOrderDishId > 0 && o.TeaType != (int)OrderDishTeaType.Cooking);

            // 3、找到选择套餐中必须的菜品
            List<PackageDishView> packageMustList = package.PackageDishList.FindAll(p => p.PackageDish.IsMust == 1);
            // A child counts as must if it matches a must item directly by PackageDishId or
            // through one of that item's replacements; only non-cooking children with a
            // BelongOrderDishId above 0 are considered.
            List<OrderDishViewModel> mustList = dishs.FindAll(s => packageMustList.Exists(p => p.PackageDish.PackageDishId == s.PackageDishId || p.ReplacePackageDishList.Exists(r => r.ReplacePackageDish.PackageDishReplaceId == s.ReplacePackageDishId)));
            List<OrderDishViewModel> notMustList = dishs.FindAll(s => !mustList.Exists(m => m.OrderDishId == s.OrderDishId));
            // Example: a package defining 3 must items with only 2 matched children returns the
            // pair of nulls, and IsDelete then flags the whole group.
            if (mustList.Count != packageMustList.Count)
            {
                return new Tuple<List<OrderDishViewModel>, List<OrderDishViewModel>>(null, null);
            }

            // 4、对子菜处理 检查【价格变化】字段
            mustList.ForEach(m =>
            {

                // Must children chosen as a replacement are charged the replacement's
                // PriceChanging; others keep their DishPriceAdd.
                if (m.ReplacePackageDishId > 0)
                {
                    DishPackageReplaceInfo replace = package.DishPackageReplaceList.Find(r => r.PackageDishReplaceId == m.ReplacePackageDishId);
                    if (replace != null)
                    {
                        m.DishPriceAdd = replace.PriceChanging;
                    }
                }
            });


            // 5、根据可自选计算金额
            notMustList.ForEach(n =>
            {
                // Optional children pay the definition's SubDishPrice; for PackageCategory 2 it
                // scales with the child's quantity relative to the main's, so a child of 4 under a
                // main of 2 with SubDishPrice 5 adds 10.
                DishPackageInfo packageDish = package.DishPackageList.Find(p => p.PackageDishId == n.PackageDishId);
                if (packageDish != null)
                {
                    var scale = n.DishNum / dishPackage[0].DishNum;
                    if (package.Dish.PackageCategory == 2)
                    {
                        n.DishPriceAdd = packageDish.SubDishPrice * scale;
                    }
                    else
                    {
                        n.DishPriceAdd = packageDish.SubDishPrice;
                    }
                }
            });
            return new Tuple<List<OrderDishViewModel>, List<OrderDishViewModel>>(mustList, notMustList);
        }

        /// <summary>
        /// 获取点菜套餐的子菜品（必选或可选）对应的规格菜品
        /// </summary>
        private List<Tuple<OrderDishViewModel, DishUnitModel>> FindPackageDishPortionsList(List<OrderDishViewModel> dishPackage, List<DishPriceModel> dishViewList, List<DishPriceModel> noSchemeDishViewList)
        {
            // Pairs each dish of the group with its price unit, matched by dish id and then
            // portion id; the tuple keeps a null unit when either lookup fails, which IsDelete and
            // the optional-child check read as missing. The first dish is looked up in the
            // scheme-priced list, the rest in the no-scheme list.
            List<Tuple<OrderDishViewModel, DishUnitModel>> portionsList = new List<Tuple<OrderDishViewModel, DishUnitModel>>();
            OrderDishViewModel mainPackage = null;
            if (dishPackage != null && dishPackage.Count > 0)
            {
                mainPackage = dishPackage[0];
            }
            dishPackage.ForEach(b =>
            {
                List<DishPriceModel> dishCollection = noSchemeDishViewList;
                if (b != null && b == mainPackage)
                {
                    dishCollection = dishViewList;
                }
                DishPriceModel dishPriceViewModel = dishCollection.Find(d => d.Dish.DishId == b.DishId);
                if (dishPriceViewModel == null)
                {
                    portionsList.Add(new Tuple<OrderDishViewModel, DishUnitModel>(b, null));
                    return;
                }

                DishUnitModel portion = dishPriceViewModel.Units.Find(p => p.PortionsId == b.DishPortionsId);
                if (portion == null)
                {
                    portionsList.Add(new Tuple<OrderDishViewModel, DishUnitModel>(b, null));
                    return;
                }
                portionsList.Add(new Tuple<OrderDishViewModel, DishUnitModel>(b, portion));
            });
            return portionsList;
        }

        /// <summary>
        /// 方案找不到菜品，菜品删除后需要自动删除
        /// </summary>
        private bool IsDelete(List<OrderDishViewModel> dishPackage, List<OrderDishViewModel> mustDishList, List<Tuple<OrderDishViewModel,DishUnitModel>> dishPortionsList)
        {
            // The group is deleted when the first dish has no unit; a single dish with a unit
            // survives. A larger group also needs a must list and a unit for every must child.
            Tuple<OrderDishViewModel, DishUnitModel> tuple = dishPortionsList.Find(p => p.Item1.OrderDishId == dishPackage[0].OrderDishId);
            if (tuple == null || tuple.Item2 == null)
            {
                return true;
            }

            if (dishPackage.Count == 1)
            {
                return false;
            }

            if (mustDishList == null)
            {
                return true;
            }
            for (int i = 0; i < mustDishList.Count; i++)
            {
                tuple = dishPortionsList.Find(p => p.Item1.OrderDishId == mustDishList[i].OrderDishId);
                if (tuple == null || tuple.Item2 == null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A first dish of Normal tea type is never treated as sold out. Otherwise a dish is sold
        /// out when a record marks it SaleOut, or SaleOutWithNum with Num below the ordered
        /// DishNum: Num 2 against DishNum 3 matches, Num 3 does not. For groups each must child is
        /// checked the same way, without a tea-type test; optional children are not checked here.
        /// </summary>
        private bool IsSaleOut(List<OrderDishViewModel> dishPackage, List<OrderDishViewModel> mustDishList, List<DishSaleOutInfo> saleOutList)
        {
            if (dishPackage[0].TeaType == (int)OrderDishTeaType.Normal)
            {
                return false;
            }

            if (saleOutList.Find(s => s.DishId == dishPackage[0].DishId
                && (s.SaleOutType == (int)DALLALIN.RMS.DTO.DishSaleOutType.SaleOut || (s.SaleOutType == (int)DALLALIN.RMS.DTO.DishSaleOutType.SaleOutWithNum && s.Num < dishPackage[0].DishNum))) != null)
            {
                return true;
            }

            if (dishPackage.Count == 1)
            {
                return false;
            }

            for (int i = 0; i < mustDishList.Count; i++)
            {
                if (saleOutList.Find(s => s.DishId == mustDishList[i].DishId
                && (s.SaleOutType == (int)DALLALIN.RMS.DTO.DishSaleOutType.SaleOut || (s.SaleOutType == (int)DALLALIN.RMS.DTO.DishSaleOutType.SaleOutWithNum && s.Num < mustDishList[i].DishNum))) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 菜品已停用
        /// </summary>
        private bool IsDishDisable(List<OrderDishViewModel> dishPackage, List<OrderDishViewModel> mustDishList, List<DishModel> disableDishList)
        {
            // Matches by DishId only, so any portion of a disabled dish disables the group; for
            // groups, must children are checked as well.
            if (disableDishList.Find(s => s.DishId == dishPackage[0].DishId) != null)
            {
                return true;
            }

            if (dishPackage.Count == 1)
            {
                return false;
            }

            for (int i = 0; i < mustDishList.Count; i++)
            {
                if (disableDishList.Find(s => s.DishId == mustDishList[i].DishId) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prices each online order separately with FindOrderDishList and keeps the order and its
        /// priced dishes together in one result entry per order. When includeSaleout is false an
        /// empty sale-out list is passed, which stops FindOrderDishList from loading one, so no
        /// dish is flagged sold out.
        /// </summary>
        public List<MenuOrderViewModel> FindOnlineOrderDishesPrice(long diningOrderId, DateTime orderTime, MemberCardViewModel memberCard, int tableTypeId, int floorId, 
            SpecialOrderDishConfig specialConfig, List<OnlineOrderVModel> orders, bool includeSaleout=true)
        {
            List<MenuOrderViewModel> result = new List<MenuOrderViewModel>();
            List<DishSaleOutInfo> saleOutInfos = new List<DishSaleOutInfo>();
            if (includeSaleout)
            {
                saleOutInfos = DishSaleOutBiz.Instance.FindSaleOutAllList();
            }
            foreach(OnlineOrderVModel item in orders)
            {
                List<OrderDishViewModel> dishes = new List<OrderDishViewModel>();
                if (item.Dishes != null)
                {
                    foreach (DALLALIN.RMS.DTO.DataDTO.OrderDishView dishView in item.Dishes)
                    {
                        // A dish is taken when it has no positive TicketId, is not of Normal tea
                        // type, or is the only dish in the order with its DishId, TeaType and
                        // UnitId; a repeated normal ticketed dish is skipped entirely.
                        if (dishView.Dish.TicketId <= 0|| dishView.Dish.TeaType !=(int)OrderDishTeaType.Normal 
                            || item.Dishes.Count(o=>o.Dish.DishId == dishView.Dish.DishId && o.Dish.TeaType == dishView.Dish.TeaType && o.Dish.UnitId == dishView.Dish.UnitId)<=1)
                        {
                            OrderDishViewModel dish = new OrderDishViewModel();
                            if (dishView.Dish != null)
                            {
                                DishInfo dishInfo = DishBiz.Instance.GetDish((int)dishView.Dish.DishId);
                                dish = dishView.Dish.Convert(dishInfo);
                                if (dish != null)
                                {
                                    dishes.Add(dish);
                                }
                            }
                            if (dishView.DishRequestes != null)
                            {
                                dish.DishRequestList = dishView.DishRequestes.Select(s => s.ConvertToOnlineOrderDishRequestMappingModel()).ToList();
                            }
                            // Dishes waiting for call-up get the Called flag merged into their
                            // kitchen remark.
                            if (dishView.Dish.IsWaitCallUp == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes)
                            {
                                dish.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)dish.KitchenRemark, KitchenRemarkType.Called);
                            }
                        }
                    }
                }
                // Each order is priced with the result of ObjectCopyUtil.DeepClone on
                // specialConfig instead of the shared instance, because FindOrderDishList adds
                // every priced dish to the config it receives.
                List<MenuOrderDishViewModel> orderDish = this.FindOrderDishList(dishes, diningOrderId, orderTime, memberCard == null ? null : memberCard, tableTypeId, floorId,
                    ObjectCopyUtil.DeepClone(specialConfig), saleOutInfos);
                MenuOrderViewModel menuOrder = new MenuOrderViewModel()
                {
                    ImportOnlineOrder = item,
                    Order = item.Order,
                    OrderDishList = orderDish
                };
                result.Add(menuOrder);
            }
            return result;
        }

        /// <summary>
        /// Returns the priced orders of one page together with the proxy's RecordCount; a null
        /// reply gives an empty list and a count of 0.
        /// </summary>
        public Tuple<List<MenuOrderViewModel>, int> FindOnlineOrderNumList(long diningOrderId,DateTime orderTime, MemberCardViewModel memberCard, int tableTypeId, int floorId, string orderNum, int pageSize = 15, int pageIndex = 1)
        {
            List<MenuOrderViewModel> result = new List<MenuOrderViewModel>();
            PosOrderVModel posOrderView = ROMOnlineOrderProxy.Instance.GetOrders(orderNum, pageSize, pageIndex, 0, 2, 0);
            if (posOrderView == null)
            {
                return new Tuple<List<MenuOrderViewModel>, int>(new List<MenuOrderViewModel>(), 0); 
            }

            // The config starts out holding every dish already on the dining order, so
            // AddSpecialDish decisions for imported dishes are made with those present; the return
            // value is not needed while seeding.
            List<OrderDishViewModel> dishs = BusinessService.Instance.GetOrderDishes(diningOrderId, false);
            SpecialOrderDishConfig specialConfig = new SpecialOrderDishConfig();
            foreach (var dish in dishs)
            {
                specialConfig.AddSpecialDish(dish);
            }
            //统一设置是否包含沽清菜
            return new Tuple<List<MenuOrderViewModel>, int>(this.FindOnlineOrderDishesPrice(diningOrderId, orderTime, memberCard, tableTypeId, floorId, specialConfig, posOrderView.Orders, true),posOrderView.RecordCount);
        }

    }
}
