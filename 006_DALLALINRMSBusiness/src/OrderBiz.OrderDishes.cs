/*
 * Reads, writes and prices the dishes of dining orders, and looks up order log rows. Reads build a
 * ConditionCollection of column filters and pass it to the OrderDishInfo repository. For a past
 * business date they use the OrderDishHistoryInfo repository instead and copy each row into an
 * OrderDishInfo, so callers always get one type. UpdateOrderDish and AddOrderDish run EncodAmount
 * on each entity first, which rewrites its amount fields in place when Consts.EncodeAmt is set,
 * and then save through the repository. Pricing helpers compute a weighed dish amount with
 * optional rounding up from the dish configuration. Discount helpers discount each non-child dish
 * and then copy a package dish's discount fields onto its children.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 订单业务类
    /// </summary>
    public partial class OrderBiz : BaseBiz
    {
        /// <summary>
        /// 按照订单号获取订单菜品
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="isIncludeDelete"></param>
        /// <returns></returns>
        public List<OrderDishInfo> GetOrderDishByOrderId(long orderId, bool isIncludeDelete = false)
        {
            // Passes DateTime.MinValue as the business date, so which table is read depends on how
            // BusinessSettingBiz.IsCurBizDate judges that value.
            return this.GetOrderDishByOrderId(orderId, DateTime.MinValue, isIncludeDelete);
        }

        /// <summary>
        /// 按照订单号获取订单菜品
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public List<OrderDishViewModel> GetOrderDishViewsByOrderId(long orderId)
        {
            // Ids below 1 return an empty list without touching the repository.
            if (orderId < 1)
            {
                return new List<OrderDishViewModel>();
            }

            // Uses the default isIncludeDelete of false, so only rows with status_code 1 are
            // converted to view models.
            var dishes = this.GetOrderDishByOrderId(orderId);
            return this.ConvertDishInfoToOrderDishViewModel(dishes);
        }

        /// <summary>
        /// 按照订单号获取订单菜品
        /// </summary>
        /// <param name="orderId">订单号id</param>
        /// <param name="isIncludeDelete">是否查询已删除菜品</param>
        /// <returns></returns>
        public List<OrderDishInfo> GetOrderDishByOrderId(long orderId, DateTime bizDate, bool isIncludeDelete = false)
        {
            ConditionCollection condition = new ConditionCollection();
            // Rows are matched on dining_order_id; unless isIncludeDelete is true, only rows with
            // status_code 1 are kept.
            condition.Add(new Condition("dining_order_id", orderId));
            if (!isIncludeDelete)
            {
                condition.Add(new Condition("status_code", 1));
            }

            // Both branches below sort by sort_index ascending, so live and history reads return
            // dishes in the same order.
            OrderByCollection orderByCollection = new OrderByCollection();
            orderByCollection.Add(new Evt.Framework.Common.OrderBy
            {
                FieldName = "sort_index",
                SortType = SortTypeEnum.ASCENDING
            });

            // When bizDate is the current business date the live dish table is read; otherwise the
            // same filter and order are run against the history repository.
            if (BusinessSettingBiz.IsCurBizDate(bizDate))
            {
                return this.GetRepository<OrderDishInfo>().ListModel(condition, null, orderByCollection);
            }
            else
            {
                List<OrderDishInfo> existHistoryList = new List<OrderDishInfo>();
                // Each history row is copied into an OrderDishInfo through
                // ObjectCopyUtil.CopyFrom, so both branches return the same type.
                this.GetRepository<OrderDishHistoryInfo>().ListModel(condition, null, orderByCollection)
                    .ForEach(o =>
                    {
                        OrderDishInfo dish = new OrderDishInfo();
                        dish = ObjectCopyUtil.CopyFrom<OrderDishHistoryInfo, OrderDishInfo>(o);
                        existHistoryList.Add(dish);
                    });
                return existHistoryList;
            }
        }

        /// <summary>
        /// Unlike the bizDate overload, this reads history rows with no status_code filter and no
        /// ordering, so deleted rows are included and the order is whatever the repository returns.
        /// </summary>
        public List<OrderDishInfo> GetOrderDishHistoryByOrderId(long orderId)
        {
            ConditionCollection condition = new ConditionCollection();
            condition.Add(new Condition("dining_order_id", orderId));

            List<OrderDishInfo> result = new List<OrderDishInfo>();

            this.GetRepository<OrderDishHistoryInfo>().ListModel(condition)
                .ForEach(o =>
                {
                    OrderDishInfo dish = new OrderDishInfo();
                    dish = ObjectCopyUtil.CopyFrom<OrderDishHistoryInfo, OrderDishInfo>(o);
                    result.Add(dish);
                });

            return result;
        }

        /// <summary>
        /// 获取菜品数
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <returns></returns>
        public int GetDishCount(long diningOrderId)
        {
            // Non-positive ids return 0 without a query.
            if (diningOrderId <= 0)
            {
                return 0;
            }
            ConditionCollection condition = new ConditionCollection();
            // Only dining_order_id is filtered, so the count includes rows of every status_code.
            condition.Add(new Condition("dining_order_id", diningOrderId));
            return this.GetRepository<OrderDishInfo>().Count(condition);
        }

        /// <summary>
        /// 按照套餐主菜号获取子菜列表
        /// </summary>
        /// <returns></returns>
        public List<OrderDishInfo> GetPackageChildDishByPackageDishId(long belongOrderDishId)
        {
            ConditionCollection condition = new ConditionCollection();
            // Child rows are linked to their package row through belong_order_dish_id; no status
            // filter is applied.
            condition.Add(new Condition("belong_order_dish_id", belongOrderDishId));
            return this.GetRepository<OrderDishInfo>().ListModel(condition);
        }

        /// <summary>
        /// 修改订单菜品
        /// </summary>
        /// <param name="entity">订单菜品</param>
        public void UpdateOrderDish(OrderDishInfo dish)
        {
            // A null field list means the whole row is updated, as the overload below describes.
            this.UpdateOrderDish(dish, null);
        }

        /// <summary>
        /// 转移订单数据到新订单
        /// </summary>
        /// <param name="oldOrderId"></param>
        /// <param name="newOrderId"></param>
        public void TransferOrderDataToOrder(long oldOrderId, long newOrderId)
        {
            // Moves dishes first, then timers. Each step loads all rows whose dining_order_id
            // equals oldOrderId, rewrites the id in memory and saves the list back.
            var condition = new ConditionCollection();
            condition.Add(new Condition("dining_order_id", oldOrderId));
            List<OrderDishInfo> dishList = this.GetRepository<OrderDishInfo>().ListModel(condition);
            dishList.ForEach(
                o =>
                {
                    o.DiningOrderId = newOrderId;
                });
            // Unlike UpdateOrderDish, this save does not run EncodAmount, so amount fields are
            // written back as they were loaded.
            this.GetRepository<OrderDishInfo>().Update(dishList);

            // A fresh condition is built for the timer table with the same old order id.
            condition = new ConditionCollection();
            condition.Add(new Condition("dining_order_id", oldOrderId));
            List<DiningOrderTimerInfo> diningOrderTimers = this.GetRepository<DiningOrderTimerInfo>().ListModel(condition);
            diningOrderTimers.ForEach(
                o =>
                {
                    o.DiningOrderId = newOrderId;
                });
            this.GetRepository<DiningOrderTimerInfo>().Update(diningOrderTimers);
        }

        /// <summary>
        /// 修改订单菜品
        /// </summary>
        /// <param name="entity">订单菜品</param>
        /// <param name="fileds">修改字段集合以英文逗号分隔,为空修改整条数据</param>
        public void UpdateOrderDish(OrderDishInfo entity, string fileds)
        {
            // EncodAmount rewrites the amount fields of the caller's object itself, so after this
            // call the entity holds the transformed values, and passing the same object again
            // transforms them again.
            EncodAmount(entity);
            // fileds is a comma-separated field list; null or empty updates the whole row, as the
            // parameter doc states.
            this.GetRepository<OrderDishInfo>().Update(new List<OrderDishInfo>() { entity }, fileds);
        }

        /// <summary>
        /// 修改订单菜品
        /// </summary>
        /// <param name="entitys">订单菜品集合</param>
        public void UpdateOrderDish(List<OrderDishInfo> entities)
        {
            this.UpdateOrderDish(entities, null);
        }

        /// <summary>
        /// 修改订单菜品
        /// </summary>
        /// <param name="entitys">订单菜品集合</param>
        /// <param name="fileds">修改字段集合以英文逗号分隔,为空修改整条数据</param>
        public void UpdateOrderDish(List<OrderDishInfo> entities, string fileds)
        {
            // Every entity is transformed in place before the single batch update.
            foreach (var item in entities)
            {
                EncodAmount(item);
            }
            this.GetRepository<OrderDishInfo>().Update(entities, fileds);
        }

        /// <summary>
        /// When Consts.EncodeAmt is true, each of the nine order amount fields is replaced by
        /// emmmmm.tommmme applied to its current value; when it is false the order is left
        /// untouched.
        /// </summary>
        public static void EncodAmount(DiningOrderInfo order)
        {
            if (Consts.EncodeAmt)
            {
                order.DiscountAmount = emmmmm.tommmme(order.DiscountAmount);
                order.DishOrgSaleAmount = emmmmm.tommmme(order.DishOrgSaleAmount);
                order.DishSaleAmount = emmmmm.tommmme(order.DishSaleAmount);
                order.MemberPreferentialAmount = emmmmm.tommmme(order.MemberPreferentialAmount);
                order.PresentAmount = emmmmm.tommmme(order.PresentAmount);
                order.SpecialPreferentialAmount = emmmmm.tommmme(order.SpecialPreferentialAmount);
                order.NeedPayAmount = emmmmm.tommmme(order.NeedPayAmount);
                order.ConsumptionAmount = emmmmm.tommmme(order.ConsumptionAmount);
                order.PreferentialAmount = emmmmm.tommmme(order.PreferentialAmount);
            }
        }

        /// <summary>
        /// Same rule for a dish: when Consts.EncodeAmt is true, each listed price and amount field,
        /// from AfterDiscountAmount through SalePrice, is replaced by emmmmm.tommmme applied to its
        /// current value.
        /// </summary>
        public static void EncodAmount(OrderDishInfo dish)
        {
            if (Consts.EncodeAmt)
            {
                dish.AfterDiscountAmount = emmmmm.tommmme(dish.AfterDiscountAmount);
                dish.ActualCookingPrice = emmmmm.tommmme(dish.ActualCookingPrice);
                dish.AfterDiscountPrice = emmmmm.tommmme(dish.AfterDiscountPrice);
                dish.BargainedPreferentialAmount = emmmmm.tommmme(dish.BargainedPreferentialAmount);
                dish.CookingPrice = emmmmm.tommmme(dish.CookingPrice);
                dish.DiscountAmount = emmmmm.tommmme(dish.DiscountAmount);
                dish.DishOrgSaleAmount = emmmmm.tommmme(dish.DishOrgSaleAmount);
                dish.DishPrice = emmmmm.tommmme(dish.DishPrice);
                dish.DishPriceOrg = emmmmm.tommmme(dish.DishPriceOrg);
                var saleAmount = emmmmm.tommmme(dish.DishSaleAmount);
                dish.DishSaleAmount = saleAmount;
                dish.MemberAmount = emmmmm.tommmme(dish.MemberAmount);
                dish.MemberDiscountAmount = emmmmm.tommmme(dish.MemberDiscountAmount);
                dish.MemberPreferentialAmount = emmmmm.tommmme(dish.MemberPreferentialAmount);
                dish.MemberPrice = emmmmm.tommmme(dish.MemberPrice);
                dish.NormalDiscountAmount = emmmmm.tommmme(dish.NormalDiscountAmount);
                dish.PresentAmount = emmmmm.tommmme(dish.PresentAmount);
                dish.SpecialAmount = emmmmm.tommmme(dish.SpecialAmount);
                dish.SpecialPreferentialAmount = emmmmm.tommmme(dish.SpecialPreferentialAmount);
                dish.SpecialPrice = emmmmm.tommmme(dish.SpecialPrice);
                dish.ActualIncome = emmmmm.tommmme(dish.ActualIncome);
                dish.FalseIncome = emmmmm.tommmme(dish.FalseIncome);
                dish.SalePrice = emmmmm.tommmme(dish.SalePrice);
            }
        }

        /// <summary>
        /// 添加订单菜品
        /// </summary>
        /// <param name="entity">订单菜品</param>
        /// <returns>添加成功后返回订单菜品标识</returns>
        public long AddOrderDish(OrderDishInfo entity)
        {
            // The returned id is read from the entity after Create, so it is whatever Create
            // leaves in OrderDishId.
            EncodAmount(entity);
            this.GetRepository<OrderDishInfo>().Create(entity);
            return entity.OrderDishId;
        }

        /// <summary>
        /// 添加订单菜品集合
        /// </summary>
        /// <param name="entity">订单菜品集合</param>
        public void AddOrderDish(List<OrderDishInfo> entities)
        {
            // Each item is transformed in place before the batch create.
            foreach (var item in entities)
            {
                EncodAmount(item);
            }
            this.GetRepository<OrderDishInfo>().Create(entities, true);
        }

        /// <summary>
        /// 查询退菜菜品
        /// </summary>
        /// <param name="orderDishId">退菜菜品ID</param>
        /// <returns></returns>
        public List<OrderDishInfo> FindReturnDishByOrderDishId(long orderDishId)
        {
            // Finds live rows (status_code 1) whose return_order_dish_id points at the given dish.
            ConditionCollection col = new ConditionCollection();
            col.Add(new Condition("return_order_dish_id", orderDishId));
            col.Add(new Condition("status_code", 1));
            return this.GetRepository<OrderDishInfo>().ListModel(col);
        }

        #region 订单菜品

        /// <summary>
        /// 获取订单菜品
        /// </summary>
        /// <param name="orderDishId">订单菜品标识</param>
        /// <returns></returns>
        public OrderDishInfo GetOrderDish(long orderDishId)
        {
            // Looks up by primary key through GetModel; what a missing id yields depends on the
            // repository.
            return this.GetRepository<OrderDishInfo>().GetModel(orderDishId);
        }

        /// <summary>
        /// 查找菜品
        /// </summary>
        /// <param name="strCollect">排序参数</param>
        /// <returns></returns>
        public List<OrderDishInfo> FindOrderDish(string strCollect)
        {
            // Keeps live dishes only and excludes dish_property 5. strCollect goes straight to
            // ListModel's second argument, the slot the other reads fill with null.
            ConditionCollection col = new ConditionCollection();
            col.Add(new Condition("status_code", 1));
            col.Add(new Condition("dish_property", 5, OperationType.NotEqual));
            return this.GetRepository<OrderDishInfo>().ListModel(col, strCollect);
        }

        #endregion 订单菜品

        #region 订单记录

        /// <summary>
        /// 获取订单记录列表
        /// </summary>
        /// <param name="orderIds">多个订单ID</param>
        /// <returns></returns>
        public List<DiningOrderLogInfo> GetDiningOrderLogList(List<long> orderIds)
        {
            ConditionCollection condition = new ConditionCollection();
            condition.Add(new Condition("status_code", 1));
            // The ids are joined into one comma-separated string and matched against order_id with
            // OperationType.In, limited to status_code 1.
            condition.Add(new Condition("order_id", String.Join<long>(",", orderIds), OperationType.In));

            return this.GetRepository<DiningOrderLogInfo>().ListModel(condition);
        }

        /// <summary>
        /// 获取订单记录列表
        /// </summary>
        /// <param name="orderIds">多个订单ID</param>
        /// <returns></returns>
        public List<DiningOrderLogInfo> GetDiningOrderHistoryLogList(List<long> orderIds)
        {
            ConditionCollection condition = new ConditionCollection();
            condition.Add(new Condition("status_code", 1));
            // Uses the same filter as GetDiningOrderLogList but runs it on the history log table,
            // then copies each row into a DiningOrderLogInfo.
            condition.Add(new Condition("order_id", String.Join<long>(",", orderIds), OperationType.In));
            var list = this.GetRepository<DiningOrderLogHistoryInfo>().ListModel(condition);
            List<DiningOrderLogInfo> rs = new List<DiningOrderLogInfo>();
            foreach (var item in list)
            {
                rs.Add(ObjectCopyUtil.CopyFrom<DiningOrderLogHistoryInfo, DiningOrderLogInfo>(item));
            }
            return rs;
        }

        /// <summary>
        /// 获取订单记录列表
        /// </summary>
        /// <param name="logIds">多个订单记录ID</param>
        /// <returns></returns>
        public List<DiningOrderLogInfo> GetDiningOrderLogListByIds(List<long> logIds)
        {
            ConditionCollection condition = new ConditionCollection();
            condition.Add(new Condition("status_code", 1));
            // Matches on the log's own id rather than on the order id.
            condition.Add(new Condition("dining_order_log_id", String.Join<long>(",", logIds), OperationType.In));

            return this.GetRepository<DiningOrderLogInfo>().ListModel(condition);
        }

        /// <summary>
        /// 获取订单菜品列表
        /// </summary>
        /// <param name="diningOrderLogIds">多个订单记录ID</param>
        /// <returns></returns>
        public List<OrderDishInfo> GetOrderDishByDiningOrderLog(List<long> diningOrderLogIds)
        {
            ConditionCollection condition = new ConditionCollection();
            condition.Add(new Condition("status_code", 1));
            // Returns live dishes tied to any of the given log ids.
            condition.Add(new Condition("dining_order_log_id", String.Join<long>(",", diningOrderLogIds), OperationType.In));

            return this.GetRepository<OrderDishInfo>().ListModel(condition);
        }

        #endregion 订单记录

        /// <summary>
        /// 计算菜品金额(单价乘份量),称重菜品按设置抹零
        /// </summary>
        /// <param name="isConfirmWeightDish">是否时称重菜品</param>
        /// <param name="price">单位价格</param>
        /// <param name="num">份量</param>
        /// <param name="needSmallAmount">是否需要抹数</param>
        /// <returns></returns>
        public decimal CalculateOrderDishAmount(bool isConfirmWeightDish, decimal price, decimal num, bool needSmallAmount)
        {
            // The amount is built from the absolute quantity, so rounding always works upward on a
            // non-negative number; the sign of num is restored at the end. Example: price 12.34
            // and num 1.5 give 18.51.
            var rs = price * Math.Abs(num);

            // Rounding is considered only when both flags are true and ENABLED_DISH_SMALL_AMOUNT
            // is "1" in the dish configuration.
            if (needSmallAmount && isConfirmWeightDish)
            {
                OrderDishConfigKeyValueCollect config = new OrderDishConfigKeyValueCollect();
                if (config["ENABLED_DISH_SMALL_AMOUNT"].Equals("1"))
                {
                    // ToInt is given 2 as its fallback. Type 3 rounds up to 0.1, type 1 rounds up
                    // to 10, and 2 or any other value rounds up to a whole unit.
                    int selectedOption = config["DISH_SMALL_AMOUNT_TYPE"].ToInt(2);

                    switch (selectedOption)
                    {
                        case 3:
                            // For 18.51, 185.1 rounds up to 186, giving 18.6.
                            rs = Math.Ceiling(rs / 0.1m) * 0.1m;
                            break;

                        case 1:
                            // For 18.51, 1.851 rounds up to 2, giving 20.
                            rs = Math.Ceiling(rs / 10) * 10;
                            break;

                        default:
                            // For 18.51 this gives 19.
                            rs = Math.Ceiling(rs / 1) * 1;
                            break;
                    }
                }
            }

            // A negative num flips the rounded value back, so num -1.5 with type 1 yields -20; the
            // result then goes through ToFixed(2).
            return (rs * (num < 0 ? -1 : 1)).ToFixed(2);
        }

        /// <summary>
        /// Chooses the rounding rule for a dish from configuration. The caller may pass a config
        /// collection to reuse; otherwise a new one is built.
        /// </summary>
        public WeightDishRoundRule GetOrderDishWeightRoundRule(IOrderDishData data, OrderDishConfigKeyValueCollect cnf = null)
        {
            // Dishes with IsConfirmWeight equal to 1 or DishProperty 2 get no rounding rule,
            // whatever the configuration says.
            if (data.IsConfirmWeight == 1 || data.DishProperty == 2)
            {
                return WeightDishRoundRule.None;
            }

            if (cnf == null)
            {
                cnf = new OrderDishConfigKeyValueCollect();
            }

            if (cnf["ENABLED_DISH_SMALL_AMOUNT"].Equals("1"))
            {
                // The configured type number is cast straight to WeightDishRoundRule with 0 as the
                // ToInt fallback, unlike the fallback of 2 in CalculateOrderDishAmount.
                return (WeightDishRoundRule)cnf["DISH_SMALL_AMOUNT_TYPE"].ToInt(0);
            }
            else
            {
                return WeightDishRoundRule.None;
            }
        }

        public List<string> CalculateDishInfoAmount(OrderDishInfo info)
        {
            // Hands the dish, its rounding rule and the dining config flag
            // CookingNotUseCanRateDiscount to DishPriceLogicBiz, and returns that call's string
            // list unchanged.
            return DishPriceLogicBiz.CalculateIOrderDishDataAmount(info, this.GetOrderDishWeightRoundRule(info), BusinessSettingBiz.Instance.GetDiningConfig().CookingNotUseCanRateDiscount);
        }

        public List<string> CalculateDishInfoAmount(OrderDishInfo info, OrderDishConfigKeyValueCollect dishConfig)
        {
            // Same as above but reuses the caller's dish config, so a loop over many dishes need
            // not build a config collection for each dish.
            return DishPriceLogicBiz.CalculateIOrderDishDataAmount(info, this.GetOrderDishWeightRoundRule(info, dishConfig), BusinessSettingBiz.Instance.GetDiningConfig().CookingNotUseCanRateDiscount);
        }

        /// <summary>
        /// Builds a new list on each call, so callers may change it freely. It holds snake_case
        /// column names followed by PascalCase names.
        /// </summary>
        public List<string> GetDishInfoAmountField()
        {
            return new List<string>
            {
                "dish_price",
                "after_discount_price",
                "actual_cooking_price",
                "dish_org_sale_amount",
                "dish_sale_amount",
                "special_preferential_amount",
                "member_preferential_amount",
                "normal_discount_amount",
                "member_discount_amount",
                "special_amount",
                "member_amount",
                "after_discount_amount",
                "discount_amount",
                "present_amount",
                "push_money",
                "bargained_preferential_amount",
                "other_preferential_amount",

                "DiscountSchemeId",
                "SalePrice",
                "DishPriceOrg",
                "PriceType",
                "Discount",
                "DiscountType",
                "MemberDiscount",
                "NormalDiscount",
                "MemberCouponOfferId",
                "PriceOfferId",
                "MemberPrice",
                "SpecialPrice"
            };
        }

        /// <summary>
        /// Free dishes (IsFreeDish 1) count as 0; otherwise CookingPrice is scaled by Discount as a
        /// percentage, e.g. 10 at Discount 85 gives 8.5, then passed to CommonUtil.ToFixed with 2.
        /// </summary>
        private decimal CalculateActualCookingtPrice(OrderDishInfo info)
        {
            var cookingPrice = info.CookingPrice;
            if (info.IsFreeDish == 1)
            {
                cookingPrice = 0;
            }
            cookingPrice = cookingPrice * info.Discount / 100;
            return CommonUtil.ToFixed(cookingPrice, 2);
        }

        /// <summary>
        ///  查询退菜菜品(括号内菜品)
        /// </summary>
        /// <param name="returnOrderDishId">退菜菜品ID</param>
        /// <returns></returns>
        public List<OrderDishInfo> FindReturnOrderDishList(long returnOrderDishId)
        {
            // Same filter as FindReturnDishByOrderDishId, with the conditions added in the other
            // order.
            ConditionCollection col = new ConditionCollection();
            col.Add(new Condition("status_code", 1));
            col.Add(new Condition("return_order_dish_id", returnOrderDishId));
            return this.GetRepository<OrderDishInfo>().ListModel(col);
        }

        /// <summary>
        /// 批量设置折扣
        /// </summary>
        /// <param name="dishList"></param>
        /// <param name="discount"></param>
        public void ApplyDiscount(ref List<OrderDishViewModel> dishList, int discount, OrderDishDiscountType discountType, bool isRateDiscount, bool forceNotAllowDoubleDiscount = false)
        {
            // A null list or a discount outside 0 to 100 returns early and leaves every dish
            // unchanged.
            if (dishList == null)
            {
                return;
            }
            if (discount < 0 || discount > 100)
            {
                return;
            }
            // The first pass discounts every dish except package children (DishMultiChild). The
            // second pass must run after it, so that children copy the parent's final values.
            foreach (var dish in dishList)
            {
                if (dish.DishProperty != (int)DishProperty.DishMultiChild)
                {
                    this.ApplyDiscount(dish, discount, discountType, isRateDiscount, forceNotAllowDoubleDiscount);
                }
            }
            foreach (var model in dishList)
            {
                if (model.DishProperty == (int)DishProperty.Package)
                {
                    // Children are looked up within this same list through GetPackageChildDishes,
                    // so children absent from dishList are not updated; the null-conditional call
                    // covers a null result.
                    var childes = dishList.GetPackageChildDishes(model.OrderDishId);
                    childes?.ForEach(o =>
                    {
                        // Children take the parent's discount fields directly and are never passed
                        // through the per-dish ApplyDiscount themselves.
                        o.Discount = model.Discount;
                        o.NormalDiscount = model.NormalDiscount;
                        o.MemberDiscount = model.MemberDiscount;
                        o.DiscountType = model.DiscountType;
                        o.DiscountSchemeId = model.DiscountSchemeId;
                    });
                }
            }
        }

        /// <summary>
        /// 计算菜品折扣情况,返回结果不会保存,结果如果不满足条件可以丢弃
        /// </summary>
        /// <param name="dishList"></param>
        /// <param name="discount"></param>
        /// <param name="discountType"></param>
        /// <param name="isRateDiscount"></param>
        /// <returns></returns>
        public List<OrderDishViewModel> TryApplyDiscount(List<OrderDishViewModel> dishList, int discount, OrderDishDiscountType discountType, bool isRateDiscount)
        {
            // Returns a new empty list, not the input, for null input or a discount outside 0 to
            // 100.
            if (dishList == null)
            {
                return new List<OrderDishViewModel>();
            }
            if (discount < 0 || discount > 100)
            {
                return new List<OrderDishViewModel>();
            }
            // Works on a deep clone, so the caller's list and dishes keep their values.
            // forceNotAllowDoubleDiscount is always false on this path.
            var result = ObjectCopyUtil.DeepClone(dishList);
            foreach (var dish in result)
            {
                if (dish.DishProperty != (int)DishProperty.DishMultiChild)
                {
                    this.ApplyDiscount(dish, discount, discountType, isRateDiscount, false);
                }
            }
            foreach (var model in result)
            {
                if (model.DishProperty == (int)DishProperty.Package)
                {
                    // Children are found by BelongOrderDishId and DishMultiChild within the cloned
                    // list, in the same two-pass order as ApplyDiscount.
                    var childs = result.FindAll(o => o.BelongOrderDishId == model.OrderDishId && o.DishProperty == (int)DishProperty.DishMultiChild);
                    childs?.ForEach(o =>
                    {
                        o.Discount = model.Discount;
                        o.NormalDiscount = model.NormalDiscount;
                        o.MemberDiscount = model.MemberDiscount;
                        o.DiscountType = model.DiscountType;
                        o.DiscountSchemeId = model.DiscountSchemeId;
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 菜品折扣
        /// </summary>
        /// <param name="dishList"></param>
        /// <param name="discount"></param>
        /// <returns></returns>
        public void ApplyDiscount(ref OrderDishViewModel dish, int discount, OrderDishDiscountType discountType, bool isRateDiscount)
        {
            // Wraps the dish in a one-element list and calls the list overload, so its null and
            // range checks and its package pass apply; forceNotAllowDoubleDiscount takes its
            // default of false.
            List<OrderDishViewModel> dishList = new List<OrderDishViewModel>() { dish };
            this.ApplyDiscount(ref dishList, discount, discountType, isRateDiscount);
        }
    }
}
