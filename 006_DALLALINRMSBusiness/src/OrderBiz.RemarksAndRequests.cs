/*
 * Part of the order business class. It spreads a package's prices across its sub-dishes and keeps
 * the kitchen-remark flags on order dishes up to date, both in the in-memory order and in the
 * database. It also loads an order's dishes together with their authorizers, request mappings and
 * cross-dish stage, reads and writes request-mapping rows, computes discount amounts, and turns
 * kitchen-remark flags into display text. The kitchen-remark methods are layered: the list
 * overloads end in the view-model overload, which merges flags through the two-enum method and
 * writes finished dishes in a single SQL batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.DTO.DataModel.ViewModels.KDS;
using DALLALIN.RMS.Business.Infrastructure;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 订单业务类.
    /// </summary>
    public partial class OrderBiz : BaseBiz
    {
        /// <summary>
        /// 创建唯一ID锁对象.
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 重新计算菜品金额(套餐).
        /// </summary>
        public List<OrderDishInfo> CalculatePackageSubDishPrice(OrderDishInfo mainDish, List<OrderDishInfo> listSubDishes)
        {
            // The input list's own elements are changed in place and the same list is returned. A
            // null list comes back as an empty list.
            listSubDishes = listSubDishes ?? new List<OrderDishInfo>();
            if (listSubDishes != null)
            {
                decimal sumMoney = 0.00M;
                // When every sub-dish has a zero original price, each one gets a price of 1, so
                // the split goes by quantity alone. This sets DishPriceOrg on the caller's
                // objects; the loop below overwrites it again.
                if (listSubDishes.Sum(o => o.DishPriceOrg) == decimal.Zero && listSubDishes.Count > 0)
                {
                    listSubDishes.ForEach(x => x.DishPriceOrg = decimal.One);
                }

                // sumMoney is the weight base: the sum of original price times quantity over all
                // sub-dishes.
                listSubDishes.ForEach(o => sumMoney += o.DishPriceOrg * o.DishNum);
                int counter = 0;
                decimal money = 0.00M;
                decimal orgPriceMoney = 0;
                decimal memberPriceMoney = 0M;
                decimal specialPriceMoney = 0M;
                // These are the main dish's totals for sale, original, member and special price.
                // Each one is split across the sub-dishes in proportion to that sub-dish's share
                // of sumMoney.
                decimal dishSaleAmount = mainDish.DishNum * mainDish.SalePrice;
                decimal dishOrgSaleAmount = mainDish.DishNum * mainDish.DishPriceOrg;
                decimal dishMemberAmount = mainDish.DishNum * mainDish.MemberPrice;
                decimal dishSpecialAmount = mainDish.DishNum * mainDish.SpecialPrice;
                // Dishes are handled by quantity, largest first, then by ascending
                // DishOrgSaleAmount. The last dish in this order gets whatever remains of each
                // total, so the rounded shares always add back to the main dish's amount. Example:
                // main dish 1 × 100, A priced 30 × 1, B priced 10 × 2, so sumMoney is 50. B comes
                // first and gets 10*2/50*100/2 = 20 per unit, leaving money at 40. A comes last
                // and gets (100-40)/1 = 60.
                listSubDishes.OrderByDescending(o => o.DishNum).ThenBy(o => o.DishOrgSaleAmount).ToList().ForEach(o =>
                {
                    ++counter;
                    decimal salePrice = 0.0M;

                    // The original price is saved before the loop overwrites o.DishPriceOrg. Every
                    // later share for this dish must use the pre-split weight.
                    decimal priceOrg1 = o.DishPriceOrg;
                    if (sumMoney == decimal.Zero)
                    {
                        salePrice = dishSaleAmount / listSubDishes.Sum(l => l.DishNum);
                    }
                    else if (counter == listSubDishes.Count)
                    {
                        // The last dish takes the remainder of the sale total and divides it per
                        // unit. This absorbs the rounding left over from the earlier ToFixed
                        // shares.
                        salePrice = dishSaleAmount - money;
                        salePrice /= o.DishNum;
                    }
                    else
                    {
                        // This is the proportional share of the sale total, converted to a unit
                        // price and rounded. money collects the rounded line amounts so the last
                        // dish can take the remainder.
                        salePrice = (priceOrg1 * o.DishNum / sumMoney * dishSaleAmount / o.DishNum).ToFixed();
                        money += salePrice * o.DishNum;
                    }

                    o.SalePrice = salePrice;

                    // Each sub-dish inherits the main dish's price type and discount settings, so
                    // its amounts are worked out under the same pricing.
                    o.PriceType = mainDish.PriceType;
                    o.Discount = mainDish.Discount;
                    o.DiscountType = mainDish.DiscountType;
                    o.MemberDiscount = mainDish.MemberDiscount;
                    o.DiscountSchemeId = mainDish.DiscountSchemeId;

                    // A zero original price on the main dish makes every sub-dish's original price
                    // zero. Otherwise the same proportional-plus-remainder split is applied to the
                    // original-price total.
                    if (sumMoney == decimal.Zero || mainDish.DishPriceOrg == decimal.Zero)
                    {
                        o.DishPriceOrg = decimal.Zero;
                    }
                    else if (counter == listSubDishes.Count)
                    {
                        o.DishPriceOrg = dishOrgSaleAmount - orgPriceMoney;
                        o.DishPriceOrg = (o.DishPriceOrg / o.DishNum).ToFixed();
                        // Rounding can leave the remainder below zero, so the last dish's original
                        // price is clamped at zero.
                        if (o.DishPriceOrg < decimal.Zero)
                        {
                            o.DishPriceOrg = decimal.Zero;
                        }
                    }
                    else
                    {
                        // Here the line share is rounded first, then the unit price, and
                        // orgPriceMoney collects the rounded unit price times quantity. The
                        // remainder for the last dish therefore matches what was actually
                        // assigned.
                        o.DishPriceOrg = (priceOrg1 * o.DishNum / sumMoney * dishOrgSaleAmount).ToFixed();
                        o.DishPriceOrg = (o.DishPriceOrg / o.DishNum).ToFixed();
                        orgPriceMoney += (o.DishPriceOrg * o.DishNum).ToFixed();
                    }
                    
                    // Member price follows the same pattern, and stays zero when the main dish has
                    // no member price. Unlike the original price, its remainder is not clamped.
                    if (sumMoney == decimal.Zero || mainDish.MemberPrice == decimal.Zero)
                    {
                        o.MemberPrice = decimal.Zero;
                    }
                    else if (counter == listSubDishes.Count)
                    {
                        o.MemberPrice = dishMemberAmount - memberPriceMoney;
                        o.MemberPrice = (o.MemberPrice / o.DishNum).ToFixed();
                    }
                    else
                    {
                        o.MemberPrice = (priceOrg1 * o.DishNum / sumMoney * dishMemberAmount).ToFixed();
                        o.MemberPrice = (o.MemberPrice / o.DishNum).ToFixed();
                        memberPriceMoney += (o.MemberPrice * o.DishNum).ToFixed();
                    }

                    // Special price is split the same way as member price.
                    if (sumMoney == decimal.Zero || mainDish.SpecialPrice == decimal.Zero)
                    {
                        o.SpecialPrice = decimal.Zero;
                    }
                    else if (counter == listSubDishes.Count)
                    {
                        o.SpecialPrice = dishSpecialAmount - specialPriceMoney;
                        o.SpecialPrice = (o.SpecialPrice / o.DishNum).ToFixed();
                    }
                    else
                    {
                        o.SpecialPrice = (priceOrg1 * o.DishNum / sumMoney * dishSpecialAmount).ToFixed();
                        o.SpecialPrice = (o.SpecialPrice / o.DishNum).ToFixed();
                        specialPriceMoney += (o.SpecialPrice * o.DishNum).ToFixed();
                    }

                    // The sub-dish's amounts are recalculated from its new prices. For view
                    // models, the changed field list this returns is stored on the model.
                    var changedFields = this.CalculateDishInfoAmount(o);
                    if (o is OrderDishViewModel view)
                    {
                        view.updateFileds = changedFields;
                    }
                });
            }

            return listSubDishes;
        }

        /// <summary>
        /// Merges one remark flag into a dish's existing flags. None clears everything and returns
        /// 0. A flag already present leaves the value unchanged; otherwise the flag is OR-ed in.
        /// Example: a dish that is already Called, given UrgentQuickDish, ends up with both bits
        /// set.
        /// </summary>
        public int UpdateOrderDishKitchenRemark(KitchenRemarkType orderDishKitchenRemark, KitchenRemarkType type)
        {
            if (type == KitchenRemarkType.None)
            {
                return (int)type;
            }

            if ((orderDishKitchenRemark & type) == type)
            {
                return (int)orderDishKitchenRemark;
            }

            return (int)(orderDishKitchenRemark | type);
        }

        /// <summary>
        /// 更新订单菜品已叫已催标记
        /// 系统提供4种状态，没有标志，已催，已叫，已催已叫
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public void UpdateOrderDishKitchenRemark(List<OrderDishInfo> orderDishList, KitchenRemarkType type)
        {
            // Each dish is converted to a view model and passed to the view-model overload. A null
            // list becomes an empty one, and the overload returns without doing anything.
            List<OrderDishViewModel> orderDishViewList = new List<OrderDishViewModel>();
            if (orderDishList != null)
            {
                orderDishList.ForEach(o => { orderDishViewList.Add(ConvertToOrderDishViewModel(o)); });
            }

            UpdateOrderDishKitchenRemark(orderDishViewList, type);
        }

        /// <summary>
        /// 更新订单菜品已叫已催标记
        /// 系统提供4种状态，没有标志，已催，已叫，已催已叫
        /// </summary>
        public void UpdateOrderDishKitchenRemark(List<OrderDishViewModel> orderDishViewList, KitchenRemarkType type)
        {
            if (orderDishViewList == null || orderDishViewList.Count == 0)
            {
                return;
            }

            // Dishes not yet ordered are not written to the database. Their flag is instead
            // mirrored onto the matching dishes (by OrderDishId) in the current in-memory order,
            // when one is loaded.
            List<OrderDishViewModel> takeDishList = orderDishViewList.FindAll(o => !o.IsDoneOrder);
            if (takeDishList.Count > 0 && UserOrderDishDataBiz.Instance.OrderData != null)
            {
                List<OrderDishViewModel> exitList = UserOrderDishDataBiz.Instance.OrderData.Dishes.Join(takeDishList, s => s.OrderDishId, t => t.OrderDishId, (s, t) => s).ToList();
                exitList.ForEach(o => { o.KitchenRemark = UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, type); });
            }

            StringBuilder sb = new StringBuilder();
            // Every dish in the list gets its flag merged. Only dishes already ordered get an
            // UPDATE statement, and all statements are gathered into one batch.
            orderDishViewList.ForEach(o =>
            {
                o.KitchenRemark = UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, type);
                if (o.IsDoneOrder)
                {
                    sb.AppendLine($"UPDATE `order_dish` SET `kitchen_remark` = {o.KitchenRemark} WHERE `order_dish_id` = '{o.OrderDishId}';");
                }
            });

            // Calling up a dish records a take for all listed dish IDs, ordered or not, in both
            // the cross-dish and the KDS cross-dish logic. This happens before the SQL batch runs.
            if (type == KitchenRemarkType.Called)
            {
                //出单时会判断是否存在最近提取已经创建的提取任务，类型可能是出品\传菜，所以统一调用一次记录起来，如果还存在，记录，如果未存在，则后续插入类型。
                CrossDishBiz.Instance.TakeOrderDish(orderDishViewList.Select(o => o.OrderDishId).ToList());
                KdsCrossDishBiz.Instance.TakeOrderDish(orderDishViewList.Select(o => o.OrderDishId).ToList());
            }

            // The database is touched only when at least one ordered dish produced a statement.
            if (sb.Length > 0)
            {
                DataManager.IData.ExecuteNonQuery(sb.ToString());
            }
        }

        /// <summary>
        /// 查询订单下所有子订单.
        /// </summary>
        public List<OrderDishInfo> FindRelationOrderDishList(long orderId ,bool isIncludeDelete=false)
        {
            // FindRelationOrders supplies the orders related to orderId, and each one's dishes are
            // loaded separately.
            var orders = FindRelationOrders(orderId);
            var orderDishList = new List<OrderDishInfo>();
            // The order dishes of each related order are gathered into one list. Deleted ones are
            // included only when isIncludeDelete is set.
            orders.ForEach(o => {          
                orderDishList.AddRange(GetOrderDishByOrderId(o.OrderId,isIncludeDelete));
            });
            return orderDishList;
        }

        public List<OrderDishViewModel> GetOrderDishesByOrderId(long orderId, DateTime bizDateTime)
        {
            var result = new List<OrderDishViewModel>();
            // An orderId of zero or less returns an empty list without querying.
            if (orderId > 0)
            {
                var orderDishes = Instance.GetOrderDishByOrderId(orderId, bizDateTime, false);
                if (orderDishes.Count > 0)
                {
                    //----增加查询用户授权信息
                    var operations = Instance.FindOperationAuthorizersByOrderId(orderId, bizDateTime);
                    var cookies = Instance.FindOrderDishRequestsByOrderId(orderId, bizDateTime);
                    orderDishes.ForEach(o =>
                    {
                        OrderDishViewModel model = Instance.ConvertToOrderDishViewModel(o);
                        var oita = operations.FindAll(t => o.OrderDishId == t.OrderDishId);
                        model.OperationAuthorizers = oita ?? new List<OrderDishOperationAuthorizerInfo>();
                        model.DishRequestList = cookies.FindAll(t => t.OrderDishId == o.OrderDishId);

                        // Loaded dishes are marked as already ordered, and their current quantity
                        // is saved as DishNumOriginal. Later changes can then be compared with it.
                        model.IsDoneOrder = true;
                        model.DishNumOriginal = model.DishNum;
                        result.Add(model);
                    });

                    // When KDS is enabled it takes priority and the plain cross-dish branch is
                    // skipped. KDS looks up every dish that is not a main package and not a return
                    // record; the cross-dish branch also requires Undone status.
                    if (KdsCrossDishBiz.EnabledKds)
                    {
                        var mainNotReturnDishIds = result.Where(t => !t.IsMainPackage && t.ReturnOrderDishId == 0).Select(t => t.OrderDishId).ToList();
                        if (mainNotReturnDishIds.Count > 0)
                        {
                            //查询记录表中的最近一条提取记录。
                            List<KdsOrderDishCrossStageViewModel> dishCrossStageList = KdsCrossDishBiz.Instance.GetOrderDishesCrossStage(mainNotReturnDishIds);
                            if (dishCrossStageList != null)
                            {
                                foreach (OrderDishViewModel dish in result)
                                {
                                    KdsOrderDishCrossStageViewModel crossStage = dishCrossStageList.Find(x => x.OrderDishId == dish.OrderDishId);
                                    // A stage of None, or no record, leaves CrossCurrentScene and
                                    // CrossMode as they were. Only the KDS branch sets CrossMode.
                                    if (crossStage != null && crossStage.CrossStage != CrossDishFlowStatus.None)
                                    {
                                        dish.CrossCurrentScene = (int)crossStage.CrossStage;

                                        dish.CrossMode = crossStage.CrossMode;
                                    }
                                }
                            }
                        }
                    }
                    else if (CrossDishBiz.EnabledCrossDish)
                    {
                        var mainNotReturnDishIds = result.Where(t => !t.IsMainPackage && t.ReturnOrderDishId == 0 && t.OrderDishStatus == (int)OrderDishStatusType.Undone).Select(t => t.OrderDishId).ToList();
                        if (mainNotReturnDishIds.Count > 0)
                        {
                            //查询记录表中的最近一条提取记录。
                            var dishCrossStageList = CrossDishBiz.Instance.GetOrderDishesCrossStage(mainNotReturnDishIds);
                            if (dishCrossStageList != null)
                            {
                                foreach (OrderDishViewModel dish in result)
                                {
                                    // The cross-dish lookup is a dictionary keyed by OrderDishId,
                                    // so the key is checked before it is indexed.
                                    if (dishCrossStageList.ContainsKey(dish.OrderDishId) && dishCrossStageList[dish.OrderDishId] != CrossDishFlowStatus.None)
                                    {
                                        dish.CrossCurrentScene = (int)dishCrossStageList[dish.OrderDishId];
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        public List<OrderDishViewModel> GetOrderDishesByOrderId(long orderId)
        {
            // This overload delegates with DateTime.MinValue as the business date. How that date
            // is treated is decided by the callee.
            return GetOrderDishesByOrderId(orderId, DateTime.MinValue);
        }

        /// <summary>
        /// 查询订单菜品的加菜备注授权信息
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public List<OrderDishRequestMappingInfo> FindOrderDishRequestsByOrderId(long orderId, DateTime bizDate)
        {
            string sql = string.Empty;

            // The current business date reads the live tables; any other date reads the history
            // tables. Both queries keep only rows whose dish and mapping status_code is 1.
            if (BusinessSettingBiz.IsCurBizDate(bizDate))
            {
                sql = @"SELECT oa.* 
FROM order_dish_request_mapping oa 
INNER JOIN order_dish od ON oa.`order_dish_id` = od.`order_dish_id`
WHERE od.`dining_order_id` = @orderId AND od.`status_code` = 1 AND oa.status_code=1 ";
            }
            else
            {
                sql = @"SELECT oa.* 
FROM order_dish_request_mapping_history oa 
INNER JOIN order_dish_history od ON oa.`order_dish_id` = od.`order_dish_id`
WHERE od.`dining_order_id` = @orderId AND od.`status_code` = 1 AND oa.status_code=1 ";
            }
           
            ParameterCollection ps = new ParameterCollection()
            {
                { "@orderId", orderId }
            };
            var dt = DataManager.IData.ExecuteDataTable(sql, ps, false);
            return this.GetRepository<OrderDishRequestMappingInfo>().ListModel(dt);
        }

        /// <summary>
        /// This overload always reads the live tables, whatever the business date.
        /// </summary>
        public List<OrderDishRequestMappingInfo> FindOrderDishRequestsByOrderId(long orderId)
        {
            string sql = @"SELECT oa.* 
FROM order_dish_request_mapping oa 
INNER JOIN order_dish od ON oa.`order_dish_id` = od.`order_dish_id`
WHERE od.`dining_order_id` = @orderId AND od.`status_code` = 1 AND oa.status_code=1 ";
            ParameterCollection ps = new ParameterCollection()
            {
                { "@orderId", orderId }
            };
            var dt = DataManager.IData.ExecuteDataTable(sql, ps, false);
            return this.GetRepository<OrderDishRequestMappingInfo>().ListModel(dt);
        }

        /// <summary>
        /// Returns only the mappings for one order dish whose status_code is 1.
        /// </summary>
        public List<OrderDishRequestMappingInfo> GetOrderDishRequestMappingsByOrderDishId(long orderDishId)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("order_dish_id", orderDishId));
            conditions.Add(new Condition("status_code", 1));
            return this.GetRepository<OrderDishRequestMappingInfo>().ListModel(conditions);
        }

        /// <summary>
        /// 获取订单菜品加菜备注记录
        /// </summary>
        /// <param name="orderDishIds"></param>
        public List<OrderDishRequestMappingInfo> GetOrderDishRequestMappingsByOrderDishIds(List<long> orderDishIds)
        {
            ConditionCollection conditions = new ConditionCollection();
            // The IDs are joined with commas into a single In condition, and only rows with
            // status_code 1 are returned.
            conditions.Add(new Condition("order_dish_id", string.Join(",", orderDishIds), OperationType.In));
            conditions.Add(new Condition("status_code", 1));
            return this.GetRepository<OrderDishRequestMappingInfo>().ListModel(conditions);
        }

        /// <summary>
        /// 更新订单菜品加菜备注关系
        /// </summary>
        /// <param name="mappings"></param>
        public void UpdateOrderDishRequestMapping(List<OrderDishRequestMappingInfo> mappings)
        {
            this.GetRepository<OrderDishRequestMappingInfo>().Update(mappings);
        }

        public void UpdateOrderDishRequestMapping(OrderDishRequestMappingInfo mapping)
        {
            this.GetRepository<OrderDishRequestMappingInfo>().Update(mapping);
        }

        /// <summary>
        /// 添加订单菜品加菜备注授权关系
        /// </summary>
        /// <param name="mappings"></param>
        public void CreateOrderDishRequestMapping(List<OrderDishRequestMappingInfo> mappings)
        {
            this.GetRepository<OrderDishRequestMappingInfo>().Create(mappings, true);
        }

        public void CreateOrderDishRequestMapping(OrderDishRequestMappingInfo mapping)
        {
            this.GetRepository<OrderDishRequestMappingInfo>().Create(mapping);
        }

        /// <summary>
        /// 获取某订单的优惠总金额
        /// </summary>
        public decimal GetOrderDiscountAmount(long orderId)
        {
            // The discount amounts of all the order's dishes are added together. The false
            // argument is the same flag FindRelationOrderDishList passes as isIncludeDelete. A
            // null or empty dish list gives 0.
            decimal discountAmount = 0;
            var orderDishes = this.GetOrderDishByOrderId(orderId, false);
            if (orderDishes != null && orderDishes.Count > 0)
            {
                discountAmount = 0;
                orderDishes.ForEach(dish => discountAmount += this.CalculateDiscountAmount(dish));
            }
            else
            {
                discountAmount = 0;
            }

            return discountAmount;
        }

        /// <summary>
        /// 计算菜品优惠金额
        /// </summary>
        public decimal CalculateDiscountAmount(OrderDishInfo info)
        {
            // Free dishes, return records and dishes with no remaining quantity after returns have
            // no discount.
            if (info == null)
            {
                return 0.00M;
            }

            if (info.IsFreeDish != 0)
            {
                return 0.00M;
            }

            if (info.ReturnOrderDishId > 0)
            {
                return 0.00M;
            }

            if (info.DishNum - info.DishReturnCount <= 0)
            {
                return 0.00M;
            }

            // Discount is a percentage where 100 means full price, and the discount is the part
            // given up. Property 2 discounts only the cooking price, property 5 only the sale
            // amount, and any other value both. Example: sale 50, cooking 10, discount 80 gives
            // (60*20)/100 = 12.
            if (info.DishProperty == 2)
            {
                return (info.CookingPrice * (100 - info.Discount)) / 100;
            }

            if (info.DishProperty == 5)
            {
                return (info.DishSaleAmount * (100 - info.Discount)) / 100;
            }

            return ((info.DishSaleAmount + info.CookingPrice) * (100 - info.Discount)) / 100;
        }

        public string GetKitchenRemarkType(KitchenRemarkType type)
        {
            // The texts for Called and UrgentQuickDish come from configured descriptions prefixed
            // with 已. Other values use fixed text or the enum's description.
            string orderCalled = $"已{ROMConfig.TakeCalledDescption}";
            string orderUrge = $"已{ROMConfig.WaitCallUpDescption}";

            List<string> types = new List<string>();
            // A value that exactly matches a defined enum member returns one text. A combined
            // value that is not defined is split into its flags, and their texts are joined with a
            // full-width comma.
            if (Enum.IsDefined(typeof(KitchenRemarkType), type))
            {
                if (type == KitchenRemarkType.Called)
                {
                    return orderCalled;
                }

                if (type == KitchenRemarkType.UrgentQuickDish)
                {
                    return orderUrge;
                }

                return type.GetDescription();
            }
            else 
            {
                if (((int)type & (int)KitchenRemarkType.Called) == (int)KitchenRemarkType.Called)
                {
                    types.Add(orderCalled);
                }

                if (((int)type & (int)KitchenRemarkType.UrgentQuickDish) == (int)KitchenRemarkType.UrgentQuickDish)
                {
                    types.Add(orderUrge);
                }

                if (((int)type & (int)KitchenRemarkType.QuickDish) == (int)KitchenRemarkType.QuickDish)
                {
                    types.Add("已催菜");
                }

                if (((int)type & (int)KitchenRemarkType.QuickDish) == (int)KitchenRemarkType.QuickDish)
                {
                    types.Add("已加急");
                }

                // A combined value with none of the checked flags set falls through and returns an
                // empty string.
                if (types.Count > 0)
                {
                    return string.Join("，", types);
                }
            }

            return string.Empty;
        }
    }
}
