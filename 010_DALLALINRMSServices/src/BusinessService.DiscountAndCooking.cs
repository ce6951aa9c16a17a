/*
 * Applies whole-order discounts and edits the cooking requests on ordered dishes. ApplyDiscount
 * loads the orders and their dishes. For a rate discount it first lets CalNoPaymentDiscount raise
 * the percentage to offset payments already made by non-discountable payment types. It then
 * trial-applies the discount to check the operator's rights, and only on success applies it,
 * persists it and writes a log per order. AddDishCooking and ClearDishCooking change the dishes
 * held in UserOrderDishDataBiz.Instance.OrderData in place, recompute cooking prices and amounts,
 * roll child request costs up into the package parent dish, and touch that data's last-update
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Dish;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 通用交易功能接口处理模块    
    /// </summary>
    public partial class BusinessService : BaseService
    {
        #region 折扣

        #region 整单折扣
        /// <summary>
        /// 整单打折
        /// </summary>
        /// <param name="orderIds">整单ID</param>
        /// <param name="discount">折扣</param>
        /// <param name="isRateDiscount">是否比例计折</param>
        /// <param name="author">折扣操作人</param>
        /// <returns></returns>
        public CheckUserRightResultDTO ApplyDiscount(List<long> orderIds, int discount, bool isRateDiscount, int author,int reasonId)
        {
            // If none of the given orders can be found, the operation fails with a
            // BusinessException saying the order status has changed.
            List<DiningOrderInfo> diningOrder = OrderBiz.Instance.FindDiningOrderByIds(orderIds);
            if (diningOrder == null || diningOrder.Count == 0)
            {
                throw new BusinessException("商品或订单状态发生变化，操作失败！");
            }
            List<OrderDishViewModel> dishes = this.GetOrderDishes(orderIds);
            // The untouched copy is taken before any discount is applied, so that
            // BatchUpdateDishDiscount can compare the old dish values with the discounted ones.
            List<OrderDishViewModel> oldDishes = ObjectCopyUtil.DeepClone(dishes);
            if (dishes == null || dishes.Count == 0)
            {
                // An order with no dishes has nothing to discount, so success is returned without
                // a rights check, any persistence or a log.
                return new CheckUserRightResultDTO() { flag = true };
            }

            OrderDishDiscountType discountType = isRateDiscount ? OrderDishDiscountType.RatedHybirdDiscount : OrderDishDiscountType.Manual;
            // Only the first order's payments are used to adjust a rate discount, even when
            // several orders are passed.
            if (isRateDiscount)
                this.CalNoPaymentDiscount(ref discount, orderIds[0], dishes);
            // Trial run: its result is used only for the rights check below, and the real discount
            // is applied separately once the check passes.
            List<OrderDishViewModel> orderDishes = OrderBiz.Instance.TryApplyDiscount(dishes, discount, discountType, isRateDiscount);
            orderDishes.ForEach(o => OrderBiz.Instance.CalculateDishInfoAmount(o));
            //权限验证
            CheckUserRightResultDTO result = OrderBiz.Instance.CheckDishDiscountRole(new List<OrderDishViewModel>(), orderDishes, author);
            // When the check fails, the result is returned with flag false and nothing is applied,
            // persisted or logged.
            if (result.flag)
            {
                OrderBiz.Instance.ApplyDiscount(ref dishes, discount, discountType, isRateDiscount, false);
                dishes.ForEach(o => OrderBiz.Instance.CalculateDishInfoAmount(o));
                this.BatchUpdateDishDiscount(author, reasonId, oldDishes, dishes, 0, orderIds);
                // Every order's log entry carries the same comma-joined list of all the orders'
                // table names.
                string tableNames = string.Join(",", diningOrder.Select(t => TableBiz.Instance.GetDiningTableNameById(t.DiningTableId)));
                foreach (var item in diningOrder)
                {
                    OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.PaymentDiscount, new OperationLogViewModelNew()
                    {
                        BillId = item.ConsumptionId,
                        BillSerial = item.SerialNumber,
                        OperationDetail = "桌台:" + tableNames + "," + (isRateDiscount ? "比例" : "整单") + "折扣:" + discount.ToString() + "%",
                    });
                }
            }
            return result;

        }
        #endregion

        #region 比例折扣

        /// <summary>
        /// 根据无打折付款方式计算折扣
        /// </summary>
        /// <param name="discount">折扣值</param>
        /// <param name="orderId">订单ID</param>
        /// <param name="dishes">菜品信息</param>
        private void CalNoPaymentDiscount(ref int discount, long orderId, List<OrderDishViewModel> dishes)
        {
            // The configured non-discountable payment type ids are a comma-separated string, and
            // empty entries are dropped. If none are configured, the discount is left unchanged.
            List<string> paymentIds = new SystemKeyValueCollect().NoDiscountPaymentIds().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            if (paymentIds.Count > 0)
            {
                decimal noDiscountTotel = 0;
                DiningOrderInfo order = OrderBiz.Instance.GetOrder(orderId);
                // A missing order or a null ConsumptionId leaves the total at zero, so the
                // discount is not adjusted.
                if (order?.ConsumptionId != null)
                {
                    List<ConsumptionPaymentInfo> payments = ConsumptionPaymentBiz.Instance.GetByConsumptionId(order.ConsumptionId, false);
                    foreach (var payment in payments)
                    {
                        // Ids are matched as strings against the configured list.
                        if (paymentIds.Contains(payment.PaymentTypeId.ToString()))
                        {
                            noDiscountTotel += payment.PaymentMoney;
                        }
                    }
                }
                if (noDiscountTotel > 0)
                {
                    decimal totalDishAmount = 0;
                    decimal discountAmount = 0;
                    // Trial-applies the current discount to find which dishes it actually reduces.
                    List<OrderDishViewModel> orderDishes = OrderBiz.Instance.TryApplyDiscount(dishes, discount, OrderDishDiscountType.RatedHybirdDiscount, true);
                    orderDishes.ForEach(o =>
                    {
                        // Package child dishes are skipped, so amounts are counted only at the
                        // dish or package level.
                        if (o.IsPackageDishChild)
                            return;
                        OrderBiz.Instance.CalculateDishInfoAmount(o);
                        // Only dishes left with a discount below 100 count. Sale amount plus
                        // discount amount gives each dish's pre-discount amount.
                        if (o.NormalDiscount < 100)
                        {
                            totalDishAmount += (o.DishSaleAmount + o.NormalDiscountAmount);
                            discountAmount += o.NormalDiscountAmount;
                        }
                    });
                    // When no dish is actually discounted, the discount becomes 100, meaning no
                    // discount.
                    if (totalDishAmount <= 0)
                    {
                        discount = 100;
                        return;
                    }
                    // The discount is raised by the discount lost on non-discountable payments as
                    // a share of the discountable total, then brought to zero decimal places. For
                    // example, discount 80, non-discountable payments 50 and discountable total
                    // 200 give 50 − 40 = 10, then 10 / 200 × 100 = 5, so the discount becomes 85.
                    discount = (int)CommonUtil.ToFixed(discount + (((noDiscountTotel - noDiscountTotel * discount / 100) / totalDishAmount) * 100), 0);
                    if (discount > 100)
                    {
                        discount = 100;
                    }
                }
            }
        }
        #endregion

        #endregion

        #region 菜品做法

        /// <summary>
        /// 保存做法
        /// </summary>
        /// <param name="dishIds">菜品Id</param>
        /// <param name="practices">做法</param>
        /// <param name="isAdded">是否保存/删除</param>
        /// <param name="num">做法数量</param>
        /// <returns>更新后的菜品数据</returns>
        public List<OrderDishViewModel> AddDishCooking(List<long> dishIds, RequestInfo practices, bool isAdded, decimal num, long mappingId = 0)
        {
            UserOrderDishDataBiz.OrderDishData orderData = UserOrderDishDataBiz.Instance.OrderData;
            // Missing order data, an empty dish list, no ids or no request all return an empty
            // list, and the last-update time is not touched.
            if (orderData == null || orderData.Dishes.Count == 0 || dishIds == null
                || dishIds.Count == 0 || practices == null)
            {
                return new List<OrderDishViewModel>();
            }
            List<OrderDishViewModel> orderDishes = new List<OrderDishViewModel>();
            dishIds.ForEach(o =>
            {
                // Ids not found among the current order dishes are skipped silently.
                OrderDishViewModel dish = orderData.Dishes.Find(t => t.OrderDishId == o);
                if (dish != null)
                {
                    if (isAdded)
                    {
                        // A RequestId of 0 marks a free-form request. It is always appended, even
                        // when it repeats, and gets a random positive MappingId so that it can
                        // later be removed on its own.
                        if (practices.RequestId == 0)
                        {
                            dish.DishRequestList.Add(new OrderDishRequestMappingInfo()
                            {
                                RequestId = practices.RequestId,
                                RequestName = practices.RequestName,
                                RequestNum = num,
                                RequestNumOriginal = num,
                                RequestPrice = practices.RequestPrice,
                                MappingId = Math.Abs(Guid.NewGuid().GetHashCode())
                            });
                        }
                        else if (!dish.DishRequestList.Exists(t => t.RequestId == practices.RequestId))
                        {
                            // A catalog request is added only once per dish. Adding it a second
                            // time does nothing.
                            OrderDishRequestMappingInfo temp = new OrderDishRequestMappingInfo
                            {
                                RequestId = practices.RequestId,
                                RequestName = practices.RequestName,
                                RequestNum = num,
                                RequestNumOriginal = num,
                                RequestPrice = practices.RequestPrice,
                                DishNumMultiple = practices.IsRequestNumWithDish == 1 ? num : 0
                            };
                            // When the request scales with the dish, RequestNum becomes the
                            // multiple times the dish quantity. For example, num 2 with DishNum 3
                            // gives 6.
                            if (temp.DishNumMultiple > 0)
                            {
                                temp.RequestNum = temp.DishNumMultiple * dish.DishNum;
                            }
                            dish.DishRequestList.Add(temp);
                        }
                    }
                    else if (practices.RequestId == 0 && mappingId != 0)
                    {
                        // A free-form request is removed by its MappingId alone.
                        dish.DishRequestList.RemoveAll(l => mappingId == l.MappingId);
                    }
                    else
                    {
                        // Removes every entry with that RequestId. With RequestId 0 and no
                        // mappingId, this removes all free-form requests.
                        dish.DishRequestList.RemoveAll(l => practices.RequestId == l.RequestId);
                    }
                    // The cooking price is recomputed from all remaining requests. For example,
                    // two at 3 plus one at 5 gives 11.
                    dish.CookingPrice = dish.ActualCookingPrice = dish.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum);
                    OrderBiz.Instance.CalculateDishInfoAmount(dish);
                    OrderDishViewModel packageDish = null;
                    if (dish.IsPackageDishChild)
                    {
                        // The parent package dish is found through BelongOrderDishId. Its cooking
                        // price is the request cost summed over all of its child dishes.
                        packageDish = orderData.Dishes.Find(t => t.OrderDishId == dish.BelongOrderDishId);
                        if (packageDish != null)
                        {
                            List<OrderDishViewModel> packageDishes = OrderDishExtend.GetPackageChildDishes(orderData.Dishes, packageDish.OrderDishId);
                            packageDish.CookingPrice = packageDish.ActualCookingPrice = packageDishes.Sum(d => d.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum));
                            OrderBiz.Instance.CalculateDishInfoAmount(packageDish);
                            // The parent is listed before the child. If several children of one
                            // package are passed, the parent appears once for each of them.
                            orderDishes.Add(packageDish);
                        }
                    }
                    orderDishes.Add(dish);
                }
            });
            // The last-update time is refreshed once after all dishes are processed, even if none
            // matched.
            UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
            return orderDishes;
        }

        /// <summary>
        /// 计算金额
        /// </summary>
        /// <param name="info">info</param>
        /// <returns></returns>
        public OrderDishInfo CalculateDishInfoAmount(OrderDishInfo info)
        {
            // Recalculates the amounts on the passed object and returns that same instance.
            OrderBiz.Instance.CalculateDishInfoAmount(info);
            return info;
        }

        /// <summary>
        /// 清除菜品做法
        /// </summary>
        /// <param name="dishIds">菜品</param>
        /// <returns>更新后的菜品信息</returns>
        public List<OrderDishViewModel> ClearDishCooking(List<int> dishIds)
        {
            // Missing data, an empty dish list or no ids return an empty list without updating the
            // last-update time.
            UserOrderDishDataBiz.OrderDishData orderData = UserOrderDishDataBiz.Instance.OrderData;
            if (orderData == null || orderData.Dishes.Count == 0 || dishIds == null || dishIds.Count == 0)
            {
                return new List<OrderDishViewModel>();
            }
            List<OrderDishViewModel> orderDishes = new List<OrderDishViewModel>();
            dishIds.ForEach(o =>
            {
                OrderDishViewModel dish = orderData.Dishes.Find(t => t.OrderDishId == o);
                if (dish != null)
                {
                    dish.DishRequestList.Clear();
                    // Unlike AddDishCooking, the child dish is listed before its package parent
                    // here.
                    orderDishes.Add(dish);
                    dish.CookingPrice = dish.ActualCookingPrice = 0;
                    OrderBiz.Instance.CalculateDishInfoAmount(dish);
                    OrderDishViewModel packageDish = null;
                    if (dish.IsPackageDishChild)
                    {
                        packageDish = orderData.Dishes.Find(t => t.OrderDishId == dish.BelongOrderDishId);
                        if (packageDish != null)
                        {
                            // The cleared child now adds nothing, so the parent's cooking price is
                            // rebuilt from its remaining children's requests.
                            List<OrderDishViewModel> packageDishes = OrderDishExtend.GetPackageChildDishes(orderData.Dishes, packageDish.OrderDishId);
                            decimal cookingPrice = packageDishes.Sum(d => d.DishRequestList.Sum(t => t.RequestPrice * t.RequestNum));
                            packageDish.ActualCookingPrice = packageDish.CookingPrice = cookingPrice;
                            OrderBiz.Instance.CalculateDishInfoAmount(packageDish);
                            orderDishes.Add(packageDish);
                        }
                    }
                }
            });
            // The last-update time is refreshed once, whether or not any dish matched.
            UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
            return orderDishes;
        }

        #endregion
    }
}
